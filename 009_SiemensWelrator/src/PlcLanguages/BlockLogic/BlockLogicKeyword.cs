/*
 * Key strings for the property adapters, each name prefixed by the adapter group that uses it;
 * lookups and switches match on the value, so changing one changes which adapter a name reaches.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Names of the property adapters of blocks, data types and compile units, as the adapter
    /// dictionaries look them up and the adapters switch on them.
    /// </summary>
    internal static class BlockLogicKeyword
    {
        /// <summary>
        /// Every value here differs from the rest; if two were equal, a switch naming both would
        /// not compile and one dictionary could not hold both.
        /// </summary>
        public const string ICOMMON_STRING_XML_SOURCE = "XMLSource";
        public const string ICOMMON_STRING_LANGUAGE_TYPE = "LanguageType";
        public const string ICOMPILUINIT_STRING_INDEX = "Index";
        public const string ICOMPILUINIT_STRING_ADDITIONALINFO = "AdditionalInformation";
        public const string ICOMPILUINIT_STRING_NUMERIC_LANGUAGE = "NumericLanguage";
        public const string IPLCHEADER_STRING_EOM_XML_SOURCE = "EomXmlSource";
        public const string IPLCHEADER_STRING_EOM_XML_INTERFACE = "EomXmlInterface";
        public const string IPLCHEADER_STRING_HEADER_VERSION = "HeaderVersion";
        public const string IPLCHEADER_STRING_HEADER_FAMILY = "HeaderFamily";
        public const string IPLCHEADER_STRING_HEADER_AUTHOR = "HeaderAuthor";
        public const string IPLCHEADER_STRING_HEADER_NAME = "HeaderName";
        public const string IPLCHEADER_STRING_INTERFACE_MODIFIED = "InterfaceModified";
        public const string IPLCHEADER_STRING_LOAD_RELEVANT_MODIFIED = "LoadRelevantModified";
        public const string ITIMESTAMP_STRING_ABSOLUTENAME = "AbsoluteName";
        /// <summary>
        /// "Modified" differs from InterfaceModified and LoadRelevantModified only by its prefix,
        /// so only an exact match tells them apart.
        /// </summary>
        public const string ITIMESTAMP_STRING_MODIFIED = "Modified";
        public const string ISRCREF_STRING_XML_INTERFACE = "XMLInterface";
        public const string IDATATYPEINFO_STRING_NUMBER = "Number";
    }
}
