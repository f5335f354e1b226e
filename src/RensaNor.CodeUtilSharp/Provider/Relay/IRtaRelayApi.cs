/*
 * Declares the relay device's HTTP API as a Refit interface, with endpoints to stop the device,
 * validate and save a firmware manifest, upload firmware, begin, abort or read the error of an
 * update, read state, toggle identify and upload UI customizations. Firmware progress arrives as a
 * server-sent event stream, which the one implemented member turns into an observable of typed
 * progress records.
 */
namespace RensaNor.CodeUtilSharp.Provider.Relay;

using System;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using RensaNor.CodeUtilSharp.Devices;
using RensaNor.CodeUtilSharp.Devices.Features;
using Refit;
using ReactiveUI;

interface IRtaRelayApi
{
	[Post("/api/stop")]
	Task<IApiResponse> StopAsync(CancellationToken cancellationToken = default);

	/// <summary>
	/// Returning IApiResponse means a non-success status does not throw, so the caller checks the
	/// status and content itself.
	/// </summary>
	[Headers("Accept: application/json")]
	[Post("/api/fw/manifest/validate_and_save")]
	Task<IApiResponse<ParsedManifestResponse>> ValidateAndSaveManifestAsync([Body(true)] Stream body, CancellationToken cancellationToken = default);

	/// <summary>
	/// Returns the raw event-stream body; ProgressStream is the parsed view of it.
	/// </summary>
	[Headers("Accept: text/event-stream")]
	[Get("/api/fw/progress")]
	internal Task<Stream> ProgressInternalAsync(CancellationToken cancellationToken = default);

	[Post("/api/fw/write")]
	Task WriteFirmwareFileAsync([Body(true)] Stream body, CancellationToken cancellationToken = default);

	[Post("/api/fw/begin")]
	Task BeginUpdateAsync(CancellationToken cancellationToken = default);

	/// <summary>
	/// With a plain result type, Refit throws on a non-success status instead of returning a
	/// response object.
	/// </summary>
	[Headers("Accept: application/json")]
	[Get("/api/fw/update_error")]
	Task<ErrorResponse> GetLastErrorAsync(CancellationToken cancellationToken = default);

	[Headers("Accept: application/json")]
	[Get("/api/state")]
	Task<IApiResponse<StateResponse>> GetStateAsync(CancellationToken cancellationToken = default);

	[Post("/api/fw/write/abort")]
	Task AbortUpdateAsync(CancellationToken cancellationToken = default);

	/// <summary>
	/// The enable flag is fixed in the route, so identify is switched on and off by two separate
	/// calls.
	/// </summary>
	[Post("/api/identify?enable=1")]
	Task StartIdentifyAsync(CancellationToken cancellationToken = default);

	[Post("/api/identify?enable=0")]
	Task StopIdentifyAsync(CancellationToken cancellationToken = default);

	/// <summary>
	/// The customizationType value fills the query string; Body(true) buffers the serialized
	/// content before sending.
	/// </summary>
	[Headers("Accept: application/json")]
	[Post("/api/config/ui?customizations={customizationType}")]
	Task SetUiConfigAsync(CustomizationType customizationType, [Body(true)] WebContentStyles body, CancellationToken cancellationToken = default);

	[Headers("Accept: image/x-icon")]
	[Post("/api/favicon?customizations={customizationType}")]
	Task SetFaviconAsync(CustomizationType customizationType, [Body(true)] Stream body, CancellationToken cancellationToken = default);

	[Headers("Accept: image/png")]
	[Post("/api/logo?customizations={customizationType}")]
	Task SetLogoAsync(CustomizationType customizationType, [Body(true)] Stream body, CancellationToken cancellationToken = default);

	/// <summary>
	/// Each event's Data is deserialized as JSON; a payload of null is dropped, and malformed JSON
	/// surfaces as the observable's error.
	/// </summary>
	public IObservable<RelayFirmwareInstallProgress> ProgressStream()
	{
		return SseEventStream.Create(ProgressInternalAsync)
			.Select(p => JsonSerializer.Deserialize<RelayFirmwareInstallProgress>(p.Data))
			.WhereNotNull();
	}
}
