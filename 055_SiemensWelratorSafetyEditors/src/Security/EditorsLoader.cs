/*
 * Holds two static lists of assembly file names, one global and one optional. The class has no
 * methods, so any use of these names reads the arrays directly.
 */
namespace Siemens.Welrator.Safety.Editors.Security
{
    internal static class EditorsLoader
    {
        #region Fields
        public static string[] AssembliesGlobal =
        {
            "Siemens.Simatic.Safety.Editors.dll",
            "Siemens.Simatic.Safety.Compiler.dll",
            "Siemens.Simatic.Safety.Convert.dll",
            "Siemens.Simatic.Safety.Security.Meta.dll"
        };

        public static string[] AssembliesOptional =
        {
            "Siemens.Simatic.Safety.FPlugin.dll"
        };
        #endregion
    }
}
