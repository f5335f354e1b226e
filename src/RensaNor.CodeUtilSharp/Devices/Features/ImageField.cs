namespace RensaNor.CodeUtilSharp.Devices.Features;

/// <summary>
/// Image field size
/// </summary>
public enum ImageField
{
    /// <summary>
    /// The high density
    /// </summary>
    HighDensity = 0,

    /// <summary>
    /// The wide field
    /// </summary>
    WideField = 1,

    /// <summary>
    /// The entire image
    /// </summary>
    EntireImage = 2
}
