namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    /// <summary>
    ///  Enum specifies the allowed file types.
    /// </summary>
    internal enum SourceFileType
    {
        /// <summary>
        /// Undefined is the last value.
        /// </summary>
        BRIVOBEX,
        STL,
        UDT,
        DB,
        BRIVOBEX_CLASS,
        Undefined
    }
}
