/*
 * Keeps the file names of seven safety library assemblies together in one public static string
 * array.
 */
namespace Siemens.Welrator.Safety.Online.Security
{
	static class OnlineLoader
	{
		public static string[] AssembliesGlobal = new string[] { "Siemens.Simatic.Safety.Interface.dll", "Siemens.Simatic.Safety.Model.dll", "Siemens.Simatic.Safety.Online.dll", "Siemens.Simatic.Safety.Common.dll", "Siemens.Simatic.Safety.Core.dll", "Siemens.Simatic.Safety.Editors.dll", "Siemens.Simatic.Safety.Facade.dll" };
	}
}
