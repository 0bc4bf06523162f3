/*
 * Lists six assembly file names, given with the .dll extension and no path, in a single static
 * array field shared by all callers.
 */
namespace Siemens.Welrator.Safety.Tia.Security
{
    internal static class TiaLoader
    {
        public static string[] AssembliesGlobal =
        {
            "Siemens.Simatic.Safety.Tia.dll",
            "Siemens.Automation.Basics.dll",
            "Siemens.Simatic.Hwcn.FHwcn.dll",
            "Siemens.Simatic.Hwcn.FHwcn.FIOExtension.dll",
            "Siemens.Simatic.Safety.Interface.dll",
            "Siemens.Simatic.Safety.ReleaseCompanion.dll"
        };
    }
}
