namespace Siemens.Welrator.PlcLanguages.Toolbox.Tia.Binding
{
    /// <summary>
    /// The levels of a controller's binding capability (IMDDPlusServiceDownload.BindingCapability). Binding needs a
    /// positive level (see SimaticPlusBlockCompilerBase.CheckBindingCapability), so 0 is a controller without it.
    /// </summary>
    public static class BindingOptions
    {
        public const int Unsupported = 0;

        /// <summary>The same level, as the online block's upload names it.</summary>
        public const int NoBinding = Unsupported;
    }
}
