#pragma warning disable
using global::System;

/// <summary>
/// Values here are fixed when the build runs, so editing them by hand only lasts until the next
/// build writes the file again. Each member is a compile-time constant, except the commit time,
/// which is a static readonly DateTime because DateTime cannot be a const. The informational
/// version is the file version's first three parts joined to a short commit id by a plus sign.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.139.59561")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly {
    /// <summary>
    /// The version of the assembly as defined by MSBuild at build time.
    /// </summary>
    internal const string AssemblyVersion = @"2.9.0.0";
    /// <summary>
    /// The version of the assembly's file as defined by MSBuild at build time.
    /// </summary>
    internal const string AssemblyFileVersion = @"2.9.89.25656";
    /// <summary>
    /// The version of the assembly's version information as defined by MSBuild at build time.
    /// </summary>
    internal const string AssemblyInformationalVersion = @"2.9.89+64389fb203";
    /// <summary>
    /// The title of the assembly as defined by MSBuild at build time.
    /// </summary>
    internal const string AssemblyTitle = @"RensaNor.CodeUtilSharp";
    /// <summary>
    /// The configuration of the assembly as used during build.
    /// </summary>
    internal const string AssemblyConfiguration = @"Release";
    /// <summary>
    /// The name of the assembly as defined by MSBuild at build time.
    /// </summary>
    internal const string AssemblyName = @"RensaNor.CodeUtilSharp";
    /// <summary>
    /// The default namespace of the project as defined by MSBuild at build time.
    /// </summary>
    internal const string RootNamespace = @"RensaNor.CodeUtilSharp";
    /// <summary>
    /// The git commit ID of the current source code revision.
    /// </summary>
    internal const string GitCommitId = @"64389fb20381bf2d1a2682c9aae45ce6590bc75b";
    /// <summary>
    /// The <see cref="DateTime"/> of the HEAD git commit.
    /// </summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638805086750000000, DateTimeKind.Utc);
    /// <summary>
    /// A value indicating whether the release is publicly released.
    /// </summary>
    internal const bool IsPublicRelease = true;
    /// <summary>
    /// A value indicating whether the release version was built with a pre-release suffix.
    /// </summary>
    internal const bool IsPrerelease = false;
}
