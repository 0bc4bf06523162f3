namespace Siemens.Welrator.Lang.CodeGenPlus
{
    /// <summary>
    /// The symbol information node, as its users build and read it: where a symbol stands, and the count and offset
    /// of its references and of its values.
    /// </summary>
    public class SymbolInformationNode
    {
        public SymbolInformationNode(uint symbolOffset, uint refCount, uint refOffset, uint valuesCount, uint valuesOffset)
        {
            SymbolOffset = symbolOffset;
            RefCount = refCount;
            RefOffset = refOffset;
            ValuesCount = valuesCount;
            ValuesOffset = valuesOffset;
        }

        public uint SymbolOffset { get; }

        public uint RefCount { get; }

        public uint RefOffset { get; }

        public uint ValuesCount { get; }

        public uint ValuesOffset { get; }
    }
}
