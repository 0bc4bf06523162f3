namespace Siemens.Welrator.HwConfiguration.Basics.Loader
{
    /// <summary>
    /// Files are loaded in array order, so a later assembly may depend on an earlier one being
    /// loaded.
    /// </summary>
    internal static class HwcnBlLoader
    {
        /// <summary>
        /// Returns a list of assemblies that need to be loaded in the load method of HwcnBL dll.
        /// Sequence for the assemblies is important. Do not change it.
        /// </summary>
        internal static readonly string[] AssemblySet = { "Siemens.Simatic.Hwcn.Basics.dll",
                                                "Siemens.Simatic.Hwcn.BusinessLogic.dll",
                                                "Siemens.Simatic.Hwcn.XddBusinessLogic.dll"};

    }
}
