using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

/// <summary>
/// Build info gleaned from the current build from properties accessed using MSBuild.
/// Use these constants as templates for the source code that you generate from your
/// own T4 template when customizing the ThisAssembly type.
/// </summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.4.255.64262")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
	/// <summary>
	/// The metadata value of the AssemblyConfiguration assembly attribute.
	/// </summary>
	internal const string AssemblyConfiguration = @"Release";

	/// <summary>
	/// The metadata value of the AssemblyFileVersion assembly attribute.
	/// </summary>
	internal const string AssemblyFileVersion = @"0.0.3.10076";

	/// <summary>
	/// The metadata value of the AssemblyInformationalVersion assembly attribute.
	/// </summary>
	internal const string AssemblyInformationalVersion = "0.0.3+5c272da8d6";

	/// <summary>
	/// The name of the assembly.
	/// </summary>
	internal const string AssemblyName = "Siemens.Welrator.Safety.FPlugin.Types";

	/// <summary>
	/// The metadata value of the AssemblyTitle assembly attribute.
	/// </summary>
	internal const string AssemblyTitle = "Siemens.Welrator.Safety.FPlugin.Types";

	/// <summary>
	/// The metadata value of the AssemblyVersion assembly attribute.
	/// </summary>
	internal const string AssemblyVersion = @"0.0.0.0";

	/// <summary>
	/// The Git commit ID of the source on which this assembly was built.
	/// </summary>
	internal const string GitCommitId = @"5c272da8d6fff638190f5e5d4fa3b94693b2aa09";

	/// <summary>
	/// The UTC date of the Git commit ID of the source on which this assembly was built.
	/// </summary>
	internal static readonly System.DateTime GitCommitDate = new System.DateTime(637844329400000000L, System.DateTimeKind.Utc);

	/// <summary>
	/// A value indicating whether this is a prerelease build of this assembly.
	/// </summary>
	internal const bool IsPrerelease = false;

	/// <summary>
	/// A value indicating whether this is a public release build of this assembly.
	/// </summary>
	internal const bool IsPublicRelease = true;

	/// <summary>
	/// The metadata value of the RootNamespace property defined in the project.
	/// </summary>
	internal const string RootNamespace = @"Siemens.Welrator.Safety.FPlugin.Types";
}
