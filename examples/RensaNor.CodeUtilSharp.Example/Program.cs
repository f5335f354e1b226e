// Lists the barcode readers that the CodeUtil2 driver finds, opens the first one that captures images
// and saves a JPEG of what it sees to the file named by the first argument (default capture.jpg).
// Built here over the driver's stand-in (stubs/codeutil2), whose readers CODEUTIL2_DEVICES lists.
using System.Reactive.Linq;
using DynamicData;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using RensaNor.CodeUtilSharp;
using RensaNor.CodeUtilSharp.Devices;
using RensaNor.CodeUtilSharp.Devices.Features;
using RensaNor.PlatformAbstractions.Infrastructure;

var path = args.FirstOrDefault() ?? "capture.jpg";
using var host = new HostBuilder()
    .ConfigureServices(services => services.AddLogging()
        .AddSingleton<ISchedulerProvider, DefaultSchedulerProvider>()
        .AddDeviceServices())
    .Build();
await host.StartAsync();

var devices = await host.Services.GetRequiredService<IDeviceManager>().Devices.Connect().StartWithEmpty().ToCollection()
    .FirstAsync(found => found.Count > 0).Timeout(TimeSpan.FromSeconds(2), Observable.Return<IReadOnlyCollection<IDevice>>([]));
foreach (var device in devices)
    Console.WriteLine($"{device.DeviceId}: {device.CommunicationMode} {device.GetType().Name}");

var reader = devices.FirstOrDefault(d => d.GetFeatureImplementors().Any(f => f is ICanCaptureImage or ICanCaptureDualFieldImage));
if (reader is null)
{
    Console.WriteLine("No reader that captures images was found.");
    return 1;
}

await reader.OpenAsync(CancellationToken.None);
await using (var image = reader.GetFeatureImplementors().First(f => f is ICanCaptureImage or ICanCaptureDualFieldImage) switch
             {
                 ICanCaptureDualFieldImage dual => await dual.CaptureImageAsync(null, 20, ImageField.WideField, ImageFormat.Jpeg),
                 var single => await ((ICanCaptureImage)single).CaptureImageAsync(new Progress<int>(), 20, ImageFormat.Jpeg),
             })
await using (var file = File.Create(path))
    await image.CopyToAsync(file);
await reader.CloseAsync(CancellationToken.None);
Console.WriteLine($"Reader {reader.DeviceId} captured {new FileInfo(path).Length} bytes into {Path.GetFullPath(path)}");

await host.StopAsync();
return 0;
