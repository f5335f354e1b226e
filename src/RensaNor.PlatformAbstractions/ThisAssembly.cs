using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.139.59561")]
internal static class ThisAssembly {
    /// <summary>The version of this assembly.</summary>
    internal const string AssemblyVersion = "2.9.0.0";
    /// <summary>The informational version for the current assembly.</summary>
    internal const string AssemblyInformationalVersion = "2.9.89+64389fb203";

    /// <summary>The name of this assembly.</summary>
    internal const string AssemblyName = "RensaNor.PlatformAbstractions";
    /// <summary>The display title of this assembly.</summary>
    internal const string AssemblyTitle = "RensaNor.PlatformAbstractions";

    /// <summary>The build configuration ('Debug' or 'Release')</summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>The file version for the current assembly.</summary>
    internal const string AssemblyFileVersion = "2.9.89.25656";
    /// <summary>The Git commit ID from which this assembly was built.</summary>
    internal const string GitCommitId = "64389fb20381bf2d1a2682c9aae45ce6590bc75b";
    /// <summary>The date of the Git commit from which this assembly was built.</summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638805086750000000L, System.DateTimeKind.Utc);
    /// <summary>A value indicating whether the release was made from a public repository.</summary>
    internal const bool IsPublicRelease = true;

    /// <summary>A value indicating whether the release is a prerelease.</summary>
    internal const bool IsPrerelease = false;

    /// <summary>The root namespace of all public APIs in this project.</summary>
    internal const string RootNamespace = "RensaNor.PlatformAbstractions";
}
