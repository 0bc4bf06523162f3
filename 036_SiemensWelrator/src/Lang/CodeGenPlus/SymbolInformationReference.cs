namespace Siemens.Welrator.Lang.CodeGenPlus
{
    /// <summary>
    /// The symbol information reference, as its users build and read it: the node (parameter) a text refers to,
    /// where its name is inserted and how long the replaced text is.
    /// </summary>
    public class SymbolInformationReference
    {
        public SymbolInformationReference(int referenceType, uint referencedNode, uint insertPosition, uint replaceLength)
        {
            ReferenceType = referenceType;
            ReferencedNode = referencedNode;
            InsertPosition = insertPosition;
            ReplaceLength = replaceLength;
        }

        public int ReferenceType { get; }

        public uint ReferencedNode { get; }

        public uint InsertPosition { get; }

        public uint ReplaceLength { get; }

        /// <summary>Where the written list of references starts (in bytes), kept on its first entry.</summary>
        public int OwnOffset { get; set; }
    }
}
