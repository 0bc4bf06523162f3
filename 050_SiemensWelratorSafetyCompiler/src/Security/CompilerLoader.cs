namespace Siemens.Welrator.Safety.Compiler.Security
{
	/// <summary>
	/// Helper class to store all assemblies which need to be loaded before within the compiler assembly
	/// </summary>
	internal static class CompilerLoader
	{
		/// <summary>
		/// Holds names of assemblies which are needed to load.
		/// </summary>
		public static string[] AssembliesGlobal = new string[]
		{
			"Siemens.Simatic.Lang.MC7Codegenerator.dll",
			"Siemens.Simatic.Lang.BlockLogic.dll",
			"Siemens.Simatic.Safety.Tia.dll",
			"Siemens.Simatic.Safety.Compiler.dll",
			"Siemens.Simatic.Safety.Convert.dll",
			"Siemens.Simatic.Safety.UI.dll"
		};

		/// <summary>
		/// Holds names of optional assemblies.
		/// </summary>
		public static string[] AssembliesOptional = new string[]
		{
			"Siemens.Simatic.Safety.Utilities.dll",
			"Siemens.MC.Sinumerik.Common.Safety.dll"
		};
	}
}
