namespace RensaNor.CodeUtilSharp.Devices.Features;

/// <summary>
/// Enum of supported barcode and signature image formats.
/// </summary>
public enum ImageFormat
{
    /// <summary>
    /// Raw
    /// </summary>
    Raw = 1,

    /// <summary>
    /// PGM raw
    /// </summary>
    Pgm = 2,

    /// <summary>
    /// JPEG
    /// </summary>
    Jpeg = 3,

    /// <summary>
    /// Bitmap
    /// </summary>
    Bmp = 4
}
