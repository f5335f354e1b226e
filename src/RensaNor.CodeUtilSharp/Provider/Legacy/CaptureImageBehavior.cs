/*
 * Creates image-capture features for a device, and both feature classes run one shared capture
 * sequence. The sequence sends setup commands for the image format, the JPEG quality and, when
 * given, the image field. It then subscribes to the device's image data stream before sending the
 * trigger command, and waits for the chunk that marks a finished image. Progress is reported as 0
 * at the start, then each device value from 1 to 100, then 100 at the end.
 */
using System;
using System.IO;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using RensaNor.CodeUtilSharp.Devices.Features;
using Microsoft.Extensions.Logging;
using System.Reactive.Threading.Tasks;

namespace RensaNor.CodeUtilSharp.Provider.Legacy;

static class CaptureImageBehavior
{
    /// <summary>
    /// Only the dual-field feature lets callers choose an image field.
    /// </summary>
    public static IDeviceFeature Create(CodeUtil2Device device, ILogger logger, bool isDualField)
    {
        if (!isDualField)
            return new CaptureSingleFieldBehavior(device, logger);
        return new CaptureDualFieldBehavior(device, logger);
    }

    private static async Task<Stream> CaptureImageInternalAsync(CodeUtil2Device device, ILogger logger, IProgress<int>? progress, int compressionLevel, ImageField? imageField, ImageFormat imageFormat, CancellationToken cancellationToken = default)
    {
        // Both 0 and 100 are allowed. A value such as 101 throws before any command is sent, even
        // when the format is not JPEG.
        if (compressionLevel < 0 || compressionLevel > 100)
            throw new ArgumentOutOfRangeException(nameof(compressionLevel), "Compression level must be between 0 and 100");

        // send progress 0 at the beginning
        progress?.Report(0);

        await device.SendCommandAsync("CMCPPPM1", cancellationToken);
        // Pgm maps to 2, Jpeg to 3, Bmp to 4, and any other format to 1.
        await device.SendCommandAsync($"ENIMPET{imageFormat switch { ImageFormat.Pgm => 2, ImageFormat.Jpeg => 3, ImageFormat.Bmp => 4, _ => 1 }}",
            cancellationToken);

        // The compression level is sent only for JPEG, though every format validates it.
        if (imageFormat == ImageFormat.Jpeg)
            await device.SendCommandAsync($"ENIMPJQ{compressionLevel}", cancellationToken);

        if (imageField.HasValue)
        {
            var f = imageField.Value;
            // HighDensity maps to 0, WideField to 1, and any other field to 2.
            await device.SendCommandAsync($"CDTPPPF{f switch { ImageField.HighDensity => 0, ImageField.WideField => 1, _ => 2 }}",
                cancellationToken);
        }

        // subscribe [now] to get all the image data while it's being received
        var imageResultsTask = device.ReceivedImageDataStream
            .Do(x =>
            {
                logger.LogInformation("Received image progress {Progress}", x.Progress);
                // A progress of -1 marks the completed image and is filtered for below, so 0 and
                // -1 are never reported here.
                var p = x.Progress;
                if (p > 0 && p <= 100)
                    progress?.Report(p);
            })
            .Where(x => x.Progress == -1)
            .FirstAsync()
            .ToTask(cancellationToken);

        // submit ready!
        await device.SendCommandAsync("CDTPXEV1", cancellationToken);

        // wait for image data received event from above
        var data = await imageResultsTask;

        logger.LogInformation("Received image header: {Header}", data.XmlHeader);

        // completed
        progress?.Report(100);

        // The stream wraps the received bytes and starts at position 0.
        return new MemoryStream(data.ImageData);
    }

    /// <summary>
    /// Passes the caller's field, so the field command is always sent.
    /// </summary>
    private sealed class CaptureDualFieldBehavior : ICanCaptureDualFieldImage
    {
        private readonly CodeUtil2Device _device;
        private readonly ILogger _logger;

        public CaptureDualFieldBehavior(CodeUtil2Device device, ILogger logger)
        {
            _device = device;
            _logger = logger;
        }

        public Task<Stream> CaptureImageAsync(IProgress<int>? progress, int compressionLevel, ImageField imageField, ImageFormat imageFormat, CancellationToken cancellationToken = default)
        {
            return CaptureImageInternalAsync(_device, _logger, progress, compressionLevel, imageField, imageFormat, cancellationToken);
        }
    }

    /// <summary>
    /// Passes null for the field, so no field command is sent.
    /// </summary>
    private sealed class CaptureSingleFieldBehavior : ICanCaptureImage
    {
        private readonly CodeUtil2Device _device;
        private readonly ILogger _logger;

        public CaptureSingleFieldBehavior(CodeUtil2Device device, ILogger logger)
        {
            _device = device;
            _logger = logger;
        }

        public Task<Stream> CaptureImageAsync(IProgress<int>? progress, int compressionLevel, ImageFormat imageFormat, CancellationToken cancellationToken = default)
        {
            return CaptureImageInternalAsync(_device, _logger, progress, compressionLevel, null, imageFormat, cancellationToken);
        }
    }
}
