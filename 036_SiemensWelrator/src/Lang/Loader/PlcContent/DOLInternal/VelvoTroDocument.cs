namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The velvo tro document, as its users build and read it.
    /// </summary>
    public class VelvoTroDocument
    {
        /// <summary>The number of the document in the PLC content.</summary>
        public uint Key { get; set; }

        public string DocumentName { get; set; }

        /// <summary>The unit of the document (null or empty for none).</summary>
        public string UnitName { get; set; }

        /// <summary>The path of the document's folder.</summary>
        public string Path { get; set; }

        /// <summary>The document's fingerprints.</summary>
        public IFingerprintInfoContainer FingerprintInfoContainer { get; set; }

        /// <summary>The library type information of the document (XML; null where it comes from no user library).</summary>
        public string UserLibraryTypeInfoBlob { get; set; }

        /// <summary>Whether the document is a type of a user library.</summary>
        public bool IsUserLibraryType => !string.IsNullOrEmpty(UserLibraryTypeInfoBlob);
    }
}
