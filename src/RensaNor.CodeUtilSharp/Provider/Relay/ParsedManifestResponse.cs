namespace RensaNor.CodeUtilSharp.Provider.Relay;

/// <summary>
/// Body of POST /api/fw/manifest/validate_and_save: the files of the update package, in upload order.
/// </summary>
public sealed class ParsedManifestResponse
{
    public List<string> Filenames { get; init; } = [];
}
