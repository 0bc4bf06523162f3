/*
 * Holds two public static lists of assembly file names: five in AssembliesGlobal and two in
 * AssembliesOptional.
 */
namespace Siemens.Welrator.Safety.Facade.Security
{
	internal static class FacadeLoader
	{
		/// <summary>
		/// The declared size 5 must match the number of initializers, or the code does not compile.
		/// </summary>
		public static string[] AssembliesGlobal = new string[5]
		{
			"Siemens.Welrator.Safety.Facade.dll",
			"Siemens.Welrator.Safety.Printing.dll",
			"Siemens.Welrator.Safety.Security.Meta.dll",
			"Siemens.Welrator.Safety.Core.dll",
			"Siemens.Welrator.Safety.Runtime.dll"
		};

		public static string[] AssembliesOptional = new string[2]
		{
			"Siemens.Welrator.Safety.FPlugin.dll",
			"Siemens.Welrator.Safety.Utilities.dll"
		};
	}
}
