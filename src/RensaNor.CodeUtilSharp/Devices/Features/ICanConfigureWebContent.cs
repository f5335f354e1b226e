using RensaNor.CodeUtilSharp.Provider.Relay;

namespace RensaNor.CodeUtilSharp.Devices.Features;

/// <summary>
/// Content setters take a CustomizationType so one device can hold several separately targeted
/// configurations.
/// </summary>
public interface ICanConfigureWebContent : IDeviceFeature {
  /// <summary>
  /// Configures the current UI settings information
  /// </summary>
  /// <param name="type"> type of content that is targeted for this configuration pushdown </param>
  /// <param name="content"></param>
  /// <param name="cancellationToken"> cancellation for background tasks </param>
  /// <returns></returns>
  Task SetUiConfigAsync( CustomizationType type, WebContentStyles content, CancellationToken cancellationToken = default );

  /// <summary>
  /// Configures the current Favicon image information
  /// <para> https://web.dev/add-manifest/ </para>
  /// <para> Recommended to use 512x512 images as a minimum size </para>
  /// <para> Should treat input as a stream, with header information similar to a file </para>
  /// <para> header contains the MIME type, i.e. application/json? image/png? </para>
  /// <para> Recommended to be an ICO, SVG, or PNG image type </para>
  /// </summary>
  /// <param name="type"> type of content that is targeted for this configuration pushdown </param>
  /// <param name="content"></param>
  /// <param name="cancellationToken"> cancellation for background tasks </param>
  /// <returns></returns>
  Task SetFaviconAsync( CustomizationType type, Stream content, CancellationToken cancellationToken = default );

  /// <summary>
  /// Configures the current Logo image information
  /// <para> Should treat input as a stream, with header information similar to a file </para>
  /// <para> header contains the MIME type, i.e. application/json? image/png? </para>
  /// </summary>
  /// <param name="type"> type of content that is targeted for this configuration pushdown </param>
  /// <param name="content"></param>
  /// <param name="cancellationToken"> cancellation for background tasks </param>
  /// <returns></returns>
  Task SetLogoAsync( CustomizationType type, Stream content, CancellationToken cancellationToken = default );
}
