namespace Siemens.Welrator.Lang.Blocks.Importer.DOLInternal
{
    /// <summary>
    /// A mutable struct: changes to a copy, such as a list element read by value, do not reach the
    /// stored value.
    /// </summary>
    public struct DocumentPragma
    {
        public string AttributeName { get; set; }

        public string AttributeValue { get; set; }

        public int LineNumber { get; set; }

        public string ContentString { get; set; }

        public bool IsValid { get; set; }

        
        public DocumentPragma(string attributeName, string attributeValue, int lineNumber, string contentString, bool isValid)
        {
            AttributeName = attributeName;
            AttributeValue = attributeValue;
            LineNumber = lineNumber;
            ContentString = contentString;
            IsValid = isValid;
        }
    }
}
