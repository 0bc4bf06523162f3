namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Indicates double or not.
    /// </summary>
    enum WidthOpns
    {
        /// <summary>
        /// None is value 0 and thus the default for an unset width.
        /// </summary>
        None,
        Bit,
        Byte,
        Word,
        Offset,
        Double,
        Pointer,
        Long,
        Any,
        Block,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        UNDEF = 10,
    }
}
