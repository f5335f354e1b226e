namespace RensaNor.CodeUtilSharp.Devices.Features;

/// <summary>
/// UI configuration of a device's web content: style entries by name, posted as one JSON object.
/// </summary>
public sealed class WebContentStyles : Dictionary<string, string>
{
}
