using System.Xml;
using System.Xml.XPath;

using Siemens.Automation.Basics;
using Siemens.Eng.PLC.PLCLanguage;
using Siemens.SIMATIC.PLCLanguages.BlockInterface.ExportImport.Common.Services.BlockInterfaceImporter.A31x.Common.Importer;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.BlockProperty;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Utilities.Common;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer
{
    /// <summary>
    /// A special importer for Arraybausteine
    /// </summary>
    internal class ArrayDBOfficialImporter : OfficialImporterBase
    {
        #region constructors
        /// <summary>
        /// Initializes an instance of ArrayDBOfficialImporter
        /// </summary>
        /// <param name="view">the interface view object of the corresponding block</param>
        /// <param name="reader">the XmlReader to read the block from</param>
        /// <param name="importOptions">The import options <see cref="BlockInterfaceImportOptions"/>. Can be safely omitted.</param>
        public ArrayDBOfficialImporter(IMemberStructuralView view, XmlReader reader, BlockInterfaceImportOptions importOptions) :
            base(view, reader, importOptions)
        { }
        #endregion constructors

        /// <summary>
        /// Imports the structure information from the xml file to the interface.
        /// </summary>
        protected override void ImportStructure()
        {
            // An array DB has exactly one section, named "None", and all members are imported from
            // it.
            XPathNavigator sectionNone = this.GetSectionNone();
            ImportMembers(sectionNone);
        }

        /// <summary>
        /// Gets the xml node of the section "None"
        /// </summary>
        /// <returns></returns>
        protected XPathNavigator GetSectionNone()
        {
            // Exactly one Section child is required and it must be named "None". Anything else is
            // reported as a recoverable error.
            if (!CheckValidChilds(Navigator, "/SPL:Sections/SPL:Section", 1, "None"))
            {
                throw new RecoverableOpennessXmlException(
                    ExceptionBaseMessage,
                    XmlExportImport.CreateExceptionLocation(View),
                    GetOpennessString("MsgInvalidAttribute", "Section/Name")
                    );
            }

            return Navigator.SelectSingleNodeOrThrow("/SPL:Sections/SPL:Section[@Name=\"None\"]");
        }

        /// <summary>
        /// Gets the member THIS of the array and normalizes it
        /// </summary>
        /// <returns>THIS Member</returns>
        protected IMember GetNormalizedThisMember()
        {
            // The THIS interface member is already there.
            IMember thisMember = View.Children["THIS"];

            /*
             * Old export files do not contain an entry for member, so we cannot know if we have an export file that
             * is from an old version of TIA (a version that allows to change the default accessibility of THIS).
             * If the member is changeable, it is safe to set both properties to true,
             * as we should be able to set the properties on old export files (because they cannot change the properties.
             * If we have a new import file (it should contain an entry for THIS), the import file settings are preferred,
             * since setting those properties later won't have any effect.
             */
            if (thisMember.IsChangeable(MemberProperty.HmiAccessible))
            {
                // The HMI flags are only forced where they can be changed. The import file's own
                // THIS entry is applied afterwards and can still override them.
                thisMember.IsHmiAccessible = true;
            }
            if (thisMember.IsChangeable(MemberProperty.HmiVisible))
            {
                thisMember.IsHmiVisible = true;
            }
            if (thisMember.IsChangeable(MemberProperty.HmiReadonly))
            {
                thisMember.IsHmiReadonly = false;
            }

            return thisMember;
        }

        protected virtual void ImportMembers(XPathNavigator sectionNode)
        {
            // The section must hold exactly one member, named like the block. That single member
            // describes the array element THIS.
            if (!CheckValidChilds(sectionNode, "SPL:Member", 1, View.Name))
            {
                throw new RecoverableOpennessXmlException(
                    ExceptionBaseMessage,
                    XmlExportImport.CreateExceptionLocation(View),
                    GetOpennessString("MsgInvalidAttribute", "Member/Name")
                    );
            }

            XPathNavigator memberNode = sectionNode.SelectSingleNodeOrThrow("SPL:Member");
            // THIS is normalized before the import, so values read from the file override the
            // defaults set here.
            IMember thisMember = GetNormalizedThisMember();

            // The member node is imported onto the existing THIS, with creation disabled, under
            // THIS's parent.
            ImportMember(memberNode, thisMember.Parent, false, thisMember);
        }   // End of ImportMembers
    }
}
