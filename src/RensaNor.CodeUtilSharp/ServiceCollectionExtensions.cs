/*
 * Registers device services in a dependency injection container and returns the same collection
 * for chaining. The device manager, ConfigureRefitClients and the ICodeUtil2 binding are added
 * together.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Refit;
using RensaNor.CodeUtilSharp.Provider.Relay;

namespace RensaNor.CodeUtilSharp;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddDeviceServices(this IServiceCollection services)
    {
        // Both factories resolve the concrete singleton, so the hosted service and IDeviceManager
        // are one instance, not two.
        return services.AddSingleton<RensaNor.CodeUtilSharp.Provider.Legacy.CodeUtil2DeviceManager>()
            .AddSingleton<Microsoft.Extensions.Hosting.IHostedService>(s => s.GetRequiredService<RensaNor.CodeUtilSharp.Provider.Legacy.CodeUtil2DeviceManager>())
            .AddSingleton<RensaNor.CodeUtilSharp.Devices.IDeviceManager>(s => s.GetRequiredService<RensaNor.CodeUtilSharp.Provider.Legacy.CodeUtil2DeviceManager>())
            .ConfigureRefitClients()
            .AddSingleton<RensaNor.CodeUtilSharp.Native.Legacy.ICodeUtil2, RensaNor.CodeUtilSharp.Native.Legacy.CodeUtil2>();
    }
    [Obsolete("Use AddDeviceServices instead")]
    public static IServiceCollection AddRelayDeviceServices(this IServiceCollection services)
    {
        // Forwards unchanged, so both names register the same services.
        return services.AddDeviceServices();
    }
}
