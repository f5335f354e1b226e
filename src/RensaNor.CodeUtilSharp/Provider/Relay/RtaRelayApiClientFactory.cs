using Microsoft.Extensions.DependencyInjection;
using Refit;

namespace RensaNor.CodeUtilSharp.Provider.Relay;

/// <summary>
/// Gives the Refit client of a relay at the given address, on an HttpClient from the factory.
/// </summary>
internal sealed class RtaRelayApiClientFactory(IHttpClientFactory httpClientFactory) : IRtaRelayApiClientFactory
{
    public IRtaRelayApi CreateClient(Uri address)
    {
        var client = httpClientFactory.CreateClient(nameof(IRtaRelayApi));
        client.BaseAddress = address;
        return RestService.For<IRtaRelayApi>(client);
    }
}

public static class RefitServiceCollectionExtensions
{
    /// <summary>
    /// Registers what the device manager needs to reach relay devices.
    /// </summary>
    public static IServiceCollection ConfigureRefitClients(this IServiceCollection services)
    {
        services.AddHttpClient(nameof(IRtaRelayApi));
        return services.AddSingleton<IRtaRelayApiClientFactory, RtaRelayApiClientFactory>();
    }
}
