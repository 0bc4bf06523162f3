namespace Siemens.TechTrace.Editor.Common.Constants
{
    /// <summary> Constants of all standard command parameter names.</summary>
    internal class CommandArgumentNames
    {
        /// <summary>
        /// Bytestream of record.
        /// </summary>
        public const string RecordBlob = "RecordBlob";
    }
} // end namespace
