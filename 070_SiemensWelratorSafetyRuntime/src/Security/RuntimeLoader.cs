/*
 * Holds the global assembly name list that FailsafeLibraryService passes to an assembly iterator
 * once, when it is first attached.
 */
namespace Siemens.Welrator.Safety.Runtime.Security
{
    internal static class RuntimeLoader
    {
        public static string[] AssembliesGlobal = new string[]
        {
            "Siemens.Simatic.Safety.Tia.dll",
            "Siemens.Simatic.Safety.Runtime.dll",
            "Siemens.Simatic.Safety.Security.dll",
            "Siemens.Simatic.Safety.Online.dll",
            "Siemens.Simatic.Safety.Compiler.dll",
        };

    }
}
