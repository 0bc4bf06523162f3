using System;
using System.Xml;
using System.Xml.XPath;

using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer
{
    /// <summary>
    /// A special importer for datatypes.
    /// </summary>
    internal class DatatypeOfficialImporter : OfficialImporterBase
    {
        #region constructors
        /// <summary>
        /// initializes an instance of DataTypeOfficialImporter
        /// </summary>
        /// <param name="view">the interface view object of the corresponding block</param>
        /// <param name="reader">the XmlReader to read the block from</param>
        /// <param name="importOptions">The import options <see cref="BlockInterfaceImportOptions"/>. Can be safely omitted.</param>
        public DatatypeOfficialImporter(IMemberStructuralView view, XmlReader reader, BlockInterfaceImportOptions importOptions) :
            base(view, reader, importOptions)
        { }
        #endregion constructors

        /// <summary>
        /// Imports the given section.
        /// </summary>
        /// <param name="section">the section node</param>
        /// <param name="memberList">list of members</param>
        /// <param name="createMember">Specifies whether the members should be created</param>
        protected override void ImportSection(IMemberContainer section, XPathNodeIterator memberList, bool createMember)
        {
            // Section "None" contains the members that belong to the datatype; all other sections must not occur
            if (object.Equals(section, View) && !this.IsInstanceDB)
            {
                // For a datatype that is not an instance DB, the members are imported straight
                // into the view. Any other section goes to the base rules.
                ImportChildren(section, memberList, createMember);
            }
            else
            {
                base.ImportSection(section, memberList, createMember);
            }
        }

        /// <summary>
        /// Reads the offset attributes and any annotations related to the specified node.
        /// </summary>
        /// <param name="node">The node which is processed.</param>
        /// <param name="member">The interface member</param>
        protected override void ProcessOffsets(XPathNavigator node, IMember member)
        {
            // TCom and volatile offsets are read before the struct annotations.
            ProcessOffsetsTComVolatile(node, member);
            ProcessStructAnnotations(node, member);
        }

        protected override void ProcessRemanence(XPathNavigator node, IMember member, bool createdMember)
        {
            // A missing or empty Remanence attribute means the member gets the default remanence
            // instead of a value from the file.
            string remanence = node.ParseStringAttribute("Remanence");
            if (!string.IsNullOrEmpty(remanence))
            {
                ImportRemanence(remanence, member, createdMember);
            }
            else
            {
                SetDefaultRemanence(member);
            }
        }
    }
}
