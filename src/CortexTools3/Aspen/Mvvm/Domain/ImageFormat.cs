namespace Aspen.Mvvm.Domain
{
    /// <summary>
    /// File format of an image uploaded from a reader.
    /// </summary>
    public enum ImageFormat
    {
        JPEG,
        BITMAP,
        PNG,
    }
}
