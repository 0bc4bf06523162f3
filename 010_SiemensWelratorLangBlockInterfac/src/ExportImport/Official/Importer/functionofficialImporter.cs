using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

using Siemens.Automation.Basics;
using Siemens.SIMATIC.PLCLanguages.BlockInterface.ExportImport.Common.Services.BlockInterfaceImporter.A31x.Common.Importer;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.BlockProperty;
using Siemens.Welrator.Lang.Utilities.Common;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer
{
    /// <summary>
    /// A special importer for Funktionen.
    /// </summary>
    internal class FunctionOfficialImporter : OfficialImporterBase
    {
        #region constructors
        /// <summary>
        /// Initializes an instance of a FunctionOfficialImporter
        /// </summary>
        /// <param name="view">the interface view object of the corresponding block</param>
        /// <param name="reader">the XmlReader to read the block from</param>
        /// <param name="importOptions">The import options <see cref="BlockInterfaceImportOptions"/>. Can be safely omitted.</param>
        public FunctionOfficialImporter(IMemberStructuralView view, XmlReader reader,
            BlockInterfaceImportOptions importOptions = BlockInterfaceImportOptions.None) :
            base(view, reader, importOptions)
        { }
        #endregion constructors

        /// <summary>
        /// Imports the given section; the return section is processed separately.
        /// </summary>
        /// <param name="section">the section node</param>
        /// <param name="memberList">list of members</param>
        /// <param name="createMember">Specifies whether the members should be created</param>
        protected override void ImportSection(IMemberContainer section, XPathNodeIterator memberList, bool createMember)
        {
            // The return section is handled separately only when it has member nodes. An empty
            // return section uses the base handling.
            if (section.Name == "Return" && memberList.Count > 0)
            {
                // A function has only one return member; to be sure, we take the first member from the memberList.
                XPathNavigator returnMemberNode = memberList.Cast<XPathNavigator>().First();

                // This assumes the return section already holds its member. Only the first child
                // is used, matching the first node from the file.
                IMember returnMember = ((IList<IMember>)section.Children)[0];

                ProcessReturnMember(returnMemberNode, returnMember);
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
            // Functions read slot numbers first and also read FB-type annotations, which the other
            // importers here do not.
            ProcessSlotNumberAnnotation(node, member);
            ProcessOffsetsTComVolatile(node, member);
            ProcessFBTAnnotations(node, member);
            ProcessStructAnnotations(node, member);
        }

        /// <summary>
        /// Sets the reman flag according to the attributes and annotations within the node.
        /// </summary>
        /// <param name="node">The node which is processed.</param>
        /// <param name="member">The interface member</param>
        /// <param name="createdMember">A flag telling if the member was created.</param>
        protected override void ProcessRemanence(XPathNavigator node, IMember member, bool createdMember)
        {
            // A missing or empty Remanence attribute means the default remanence is applied.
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

        /// <summary>
        /// Processes the return member.
        /// </summary>
        /// <param name="returnMemberNode">The return member node.</param>
        /// <param name="returnMember">The return member.</param>
        protected virtual void ProcessReturnMember(XPathNavigator returnMemberNode, IMember returnMember)
        {
            // Import data type
            ImportDataType(returnMemberNode, returnMember);

            // Process attribute list (HmiAccessible HmiVisible SetPoint is not allowed)
            XPathNavigator attributeList = returnMemberNode.GetAttributeList();
            // The return member may not carry HmiAccessible, HmiVisible or SetPoint. Any of these
            // makes the import fail recoverably.
            CheckAttributeListOfReturnMember(attributeList, returnMember);

            // Reads the attributes of the member.
            this.ProcessComments(returnMemberNode, returnMember);

            // Reads the sub-members of the member.
            ImportChildrenOfReturnMember(returnMemberNode, returnMember);
        }

        /// <summary>
        /// Imports the data type of the given member.
        /// </summary>
        /// <param name="returnMemberNode">The return member node.</param>
        /// <param name="returnMember">The return member.</param>
        protected void ImportDataType(XPathNavigator returnMemberNode, IMember returnMember)
        {
            // The type name is assigned before the sub-members are imported, so the external-type
            // check below sees the new type.
            string dataType = returnMemberNode.ParseStringAttribute("Datatype");
            returnMember.TypeName = dataType;
        }

        /// <summary>
        /// Checks attribute list of return member.
        /// </summary>
        /// <param name="attributeList">The attribute list.</param>
        /// <param name="returnMember">The return member.</param>
        /// <exception cref="RecoverableOpennessXmlException">Throws an exception when attributeList is not null and contains one of the attributes
        /// HmiAccessible, HmiVisible, SetPoint.
        /// </exception>
        protected void CheckAttributeListOfReturnMember(XPathNavigator attributeList, IMember returnMember)
        {
            // A missing attribute list is accepted, because then there is nothing to reject.
            if (attributeList != null && attributeList.HasAnyAttributeListEntries(
                "HmiAccessible", "HmiVisible", "SetPoint"))
            {
                throw new RecoverableOpennessXmlException(
                    ExceptionBaseMessage,
                    XmlExportImport.CreateExceptionLocation(returnMember),
                    GetOpennessString("MsgInvalidAttributeOnReturnMember")
                    );
            }
        }

        /// <summary>
        /// Imports the children of return member.
        /// </summary>
        /// <param name="returnMemberNode">The return member node.</param>
        /// <param name="returnMember">The return member.</param>
        protected void ImportChildrenOfReturnMember(XPathNavigator returnMemberNode, IMember returnMember)
        {
            // Sub-members are only created when the return type is not external. For external
            // types the existing members are matched instead.
            var memberNodes = returnMemberNode.Select("SPL:Member", OpennessXmlHandling.Instance);

            // Processes each sub-member of the member by calling the ImportMember method recursively.
            ImportChildren(returnMember, memberNodes, !returnMember.TypeData.IsExternalType);
        }
    }
}
