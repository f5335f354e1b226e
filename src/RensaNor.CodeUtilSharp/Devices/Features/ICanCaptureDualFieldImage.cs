namespace RensaNor.CodeUtilSharp.Devices.Features;

/// <summary>
/// This feature is available for Device implementations whose camera can capture either of two fields
/// </summary>
public interface ICanCaptureDualFieldImage : IDeviceFeature {

  /// <summary>
  /// CaptureImage captures an image of the given field using the device's camera
  /// </summary>
  /// <param name="progress"> progress to track the percent complete </param>
  /// <param name="compressionLevel"> can be 0 (uncompressed) to 100 (highest compression, least quality) </param>
  /// <param name="imageField"> field to capture </param>
  /// <param name="imageFormat"> requested image format </param>
  /// <param name="cancellationToken"></param>
  /// <returns> image data stream </returns>
  Task<Stream> CaptureImageAsync( IProgress<int>? progress, int compressionLevel, ImageField imageField,
                                  ImageFormat imageFormat, CancellationToken cancellationToken = default );
}
