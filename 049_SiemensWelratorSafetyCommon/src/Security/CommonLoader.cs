/*
 * Lists the file names, without paths, of six safety assemblies in the public static
 * AssembliesGlobal array; the class has no other members and no methods.
 */
using Siemens.Welrator.Safety.Interface.Editors;
using Siemens.Welrator.Safety.Interface.Editors.Debugger;
using Siemens.Welrator.Safety.Interface.Security.AssemblyLoading;

namespace Siemens.Welrator.Safety.Common.Security
{
    static class CommonLoader
    {
        public static string[] AssembliesGlobal =
        {
            "Siemens.Welrator.Safety.Common.dll",
            "Siemens.Welrator.Safety.Printing.dll",
            "Siemens.Welrator.Safety.Facade.dll",
            "Siemens.Welrator.Safety.Editors.dll",
            "Siemens.Welrator.Safety.UI.dll",
            "Siemens.Welrator.Safety.Online.dll"
        };
    }
}
