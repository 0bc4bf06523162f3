using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Welrator.Safety.ReleaseCompanion;

namespace Siemens.Welrator.Safety.Core.Security {
    /// <summary>
    /// These lists hold only file names. The global list has to cover every safety assembly that
    /// ships with the product, so that they all share one load context.
    /// </summary>
    internal static class CoreLoader {
        /// <summary>
        /// Those Safety assemblies that are delivered with the SDN Safety product. 
        /// They are installed as AService to ensure they are inside the same load context.
        /// </summary>
        public static string[] AssembliesGlobal = new string[] {
            "Siemens.Simatic.Safety.Model.dll",
            "Siemens.Simatic.Hwcn.FHwcn.dll",
            "Siemens.Simatic.Hwcn.FHwcn.FIOExtension.dll",
            "Siemens.Simatic.Safety.Core.dll",
            "Siemens.Simatic.Safety.Flx.dll",
            "Siemens.Simatic.Safety.Common.dll",
            "Siemens.Simatic.Safety.Security.dll",
            "Siemens.Simatic.Safety.Runtime.dll",
            "Siemens.Simatic.Safety.ReleaseCompanion.dll"
        };

        /// <summary>
        /// Those Safety assemblies that are optional and not delievered with SDN Safety product.
        /// </summary>
        public static string[] AssembliesOptional = new string[] {
            "Siemens.MC.Sinumerik.Common.Safety.dll"
        };
    }
}
