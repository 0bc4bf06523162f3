namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal
{
    /// <summary>
    /// Fixed sizes of the structures the code generation writes for the target.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Bytes of one symbol information node as the immediate long table gets it: SymbolOffset, RefCount,
        /// RefOffset, ValuesCount and ValuesOffset, four bytes each (see SymbolInformationIltSink.GetSymbolInfoNodeFromList).
        /// </summary>
        public const uint SymbolInformationStructLenCPUv3 = 20;
    }
}
