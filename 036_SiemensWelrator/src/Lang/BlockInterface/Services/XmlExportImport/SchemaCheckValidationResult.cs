namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    /// <summary>
    /// The outcome of checking XML data against its schema: whether it passed and, when it did not,
    /// the detailed message of what failed.
    /// </summary>
    public sealed class SchemaCheckValidationResult
    {
        public SchemaCheckValidationResult(bool success, string detailedMessage)
        {
            Success = success;
            DetailedMessage = detailedMessage;
        }

        public bool Success { get; }

        public string DetailedMessage { get; }
    }
}
