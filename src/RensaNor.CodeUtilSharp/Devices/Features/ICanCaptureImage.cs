namespace RensaNor.CodeUtilSharp.Devices.Features;

/// <summary>
/// This feature is available for Device implementations that have the ability to capture video as an image
/// </summary>
public interface ICanCaptureImage : IDeviceFeature {

  /// <summary>
  /// CaptureImage captures an image using the device's camera
  /// </summary>
  /// <param name="progress"> progress to track the percent complete </param>
  /// <param name="compressionLevel"> can be 0 (uncompressed) to 100 (highest compression, least quality);
  /// lossless compression does not support this and will ignore the request </param>
  /// <param name="imageFormat"> requested image format </param>
  /// <param name="cancellationToken"></param>
  /// <returns> image data stream </returns>
  Task<Stream> CaptureImageAsync( IProgress<int> progress, int compressionLevel, ImageFormat imageFormat,
                                  CancellationToken cancellationToken = default );
}
