using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    /// <summary>
    /// Virtual Members of an official Library are not part of the overall Export nor Import of official Libraries
    /// For some special use cases we do store the offcial library information to restore these later, e.g. for token import/export
    /// </summary>
    public class OfficialExportImportInfo : IOfficialExportImportInfo
    {
        /// <summary>
        /// Creates an OfficialExportImportInfo which stores all necessary information of an official member
        /// </summary>
        /// <param name="member">The member being part of an official library</param>
        /// <param name="elementName">The element name that should be exported</param>
        /// <param name="elementValue">The value of this element</param>
        public OfficialExportImportInfo(IMember member, string elementName, string elementValue)
        {
            // The member and the element name and value are kept together so that a later token
            // import can restore an official library member that the normal library export leaves
            // out.
            Member = member;
            ElementName = elementName;
            ElementValue = elementValue;
        }

        /// <summary>
        /// The values are set only in the constructor and no null check is made, so a caller may
        /// pass null for any of the three.
        /// </summary>
        public IMember Member { get; }
        public string ElementName { get; }
        public string ElementValue { get; }
    }
}
