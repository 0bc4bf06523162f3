using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Provides constants describing this assembly and the commit it was built from.
/// </summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.7.112.47971")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// Gets the git commit ID for this build.
    /// </summary>
	internal const string GitCommitId = "c0ff6fa164d2de948af26ff89d03b9718d4e0c37";

    /// <summary>
    /// Gets a version string suitable for display, such as in "About" boxes.
    /// </summary>
    internal const string AssemblyInformationalVersion = "3.17.5+c0ff6fa164";

    /// <summary>
    /// Gets the simple name of the assembly.
    /// </summary>
	internal const string AssemblyName = "Siemens.Welrator.Safety.F_AL.BL";

    /// <summary>
    /// The default namespace for new items added to the project.
    /// </summary>
	internal const string RootNamespace = "Siemens.Welrator.Safety.F_AL.BL";

    /// <summary>
    /// Gets the date/time this commit was authorered (UTC).
    /// </summary>
	internal static readonly System.DateTime GitCommitAuthorDate = new System.DateTime(638773874460000000L, System.DateTimeKind.Utc);

    /// <summary>
    /// Gets the date/time this commit was committed (UTC).
    /// </summary>
	internal static readonly System.DateTime GitCommitDate = new System.DateTime(638773874460000000L, System.DateTimeKind.Utc);

    /// <summary>
    /// Gets the title of the project.
    /// </summary>
	internal const string AssemblyTitle = "Siemens.Welrator.Safety.F_AL.BL";

    /// <summary>
    /// Gets the numeric version of the assembly.
    /// </summary>
    internal const string AssemblyVersion = "3.17.0.0";

    /// <summary>
    /// Gets the FileVersion string of the assembly.
    /// </summary>
    internal const string AssemblyFileVersion = "3.17.5.49407";

    /// <summary>
    /// Gets the build configuration.
    /// </summary>
	internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// Gets a value indicating whether this is a public release.
    /// </summary>
	internal const bool IsPublicRelease = true;

    /// <summary>
    /// Gets a value indicating whether this is a prerelease version.
    /// </summary>
	internal const bool IsPrerelease = false;
}
