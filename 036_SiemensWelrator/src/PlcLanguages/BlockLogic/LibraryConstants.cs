namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Constants for library types that are required in SPL.
    /// </summary>
    public static class LibraryConstants
    {
        /// <summary>
        /// Name of the block free partiion identifier of my custom library.
        /// </summary>
        public const string CustomerTypePartName = "CustomerTypePartName";
    }
}
