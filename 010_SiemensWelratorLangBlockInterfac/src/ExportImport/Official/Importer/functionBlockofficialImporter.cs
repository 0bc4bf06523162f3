using System.Xml;
using System.Xml.XPath;

using Siemens.Automation.Basics;
using Siemens.SIMATIC.PLCLanguages.BlockInterface.ExportImport.Common.Services.BlockInterfaceImporter.A31x.Common.Importer;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.BlockProperty;
using Siemens.Welrator.Lang.Utilities.Common;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer
{
    /// <summary>
    /// A special importer for Functionbausteine.
    /// </summary>
    internal class FunctionBlockOfficialImporter : OfficialImporterBase
    {
        #region constructors
        /// <summary>
        /// Initializes an instance of a FunctionBlockOfficialImporter
        /// </summary>
        /// <param name="view">the interface view object of the corresponding block</param>
        /// <param name="reader">the XmlReader to read the block from</param>
        /// <param name="importOptions">The import options <see cref="BlockInterfaceImportOptions"/>. Can be safely omitted.</param>
        public FunctionBlockOfficialImporter(IMemberStructuralView view, XmlReader reader, BlockInterfaceImportOptions importOptions) :
            base(view, reader, importOptions)
        { }
        #endregion constructors

        /// <summary>
        /// Reads the offset attributes and any annotations related to the specified node.
        /// </summary>
        /// <param name="node">The node which is processed.</param>
        /// <param name="member">The interface member</param>
        protected override void ProcessOffsets(XPathNavigator node, IMember member)
        {
            // Unlike the datatype importer, function blocks also read slot numbers and
            // multi-instance offsets. Multi-instance offsets are read last.
            ProcessOffsetsTComVolatile(node, member);
            ProcessSlotNumberAnnotation(node, member);
            ProcessStructAnnotations(node, member);
            ProcessOffsetsMultiinstance(node, member);
        }

        /// <summary>
        /// Sets the reman flag according to the attributes and annotations within the node.
        /// </summary>
        /// <param name="node">The node which is processed.</param>
        /// <param name="member">The interface member</param>
        /// <param name="createdMember">A flag telling if the member was created.</param>
        protected override void ProcessRemanence(XPathNavigator node, IMember member, bool createdMember)
        {
            // When the Remanence attribute is absent or empty, the default remanence is applied.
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
