/*
 * Wraps a started host along with what the tests need from it: the device list setting, the device
 * manager, direct CodeUtil2 calls, waits on the published device set, and opening a device of a
 * given type. Disposal stops the host and then disposes it.
 */
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Runtime.InteropServices;
using DynamicData;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using RensaNor.CodeUtilSharp.Devices;
using RensaNor.CodeUtilSharp.Native.Legacy;
using RensaNor.PlatformAbstractions.Infrastructure;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace RensaNor.CodeUtilSharp.Legacy.Tests;

/// <summary>
/// A Generic Host joined as a user of the library joins it, over the CodeUtil2 stand-in with the
/// readers listed in its setting.
/// </summary>
internal sealed class Readers(IHost host) : IAsyncDisposable
{
    // The stand-in reads the setting with getenv, which Environment.SetEnvironmentVariable does not reach.
    [DllImport("libc")]
    private static extern int setenv(string name, string value, int overwrite);

    /// <summary>
    /// An overwrite flag of 1 replaces any earlier list, so each call fully sets what the next
    /// discovery will see.
    /// </summary>
    public static void List(string devices) => setenv("CODEUTIL2_DEVICES", devices, 1);

    public static async Task<Readers> StartAsync(string devices)
    {
        // The list is set before the host starts, so the first discovery finds these readers.
        List(devices);
        var host = new HostBuilder()
            .ConfigureServices(services => services.AddLogging()
                .AddSingleton<ISchedulerProvider, DefaultSchedulerProvider>()
                .AddDeviceServices())
            .Build();
        await host.StartAsync();
        return new Readers(host);
    }

    public IDeviceManager Manager => host.Services.GetRequiredService<IDeviceManager>();

    public ICodeUtil2 CodeUtil2 => host.Services.GetRequiredService<ICodeUtil2>();

    /// <summary>
    /// StartWithEmpty emits an empty collection first, so a condition such as Count == 0 can hold
    /// before any change arrives. If the condition is not met within five seconds, the task fails
    /// with a TimeoutException.
    /// </summary>
    public Task<IReadOnlyCollection<IDevice>> WaitAsync(Func<IReadOnlyCollection<IDevice>, bool> until) =>
        Manager.Devices.Connect().StartWithEmpty().ToCollection()
            .FirstAsync(until).Timeout(TimeSpan.FromSeconds(5)).ToTask();

    public async Task<T> OpenAsync<T>() where T : IDevice
    {
        // Single throws if more than one device of type T is present.
        var device = (await WaitAsync(devices => devices.OfType<T>().Any())).OfType<T>().Single();
        await device.OpenAsync(CancellationToken.None);
        return device;
    }

    public async ValueTask DisposeAsync()
    {
        await host.StopAsync();
        host.Dispose();
    }
}

internal sealed class Recorder<T>(List<T> values) : IProgress<T>
{
    /// <summary>
    /// Reports are appended to the given list in call order, with no locking.
    /// </summary>
    public void Report(T value) => values.Add(value);
}
