using System;
using System.Xml.XPath;

using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.ExportImport.Decorator;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.Exceptions;
using Siemens.Welrator.Lang.Toolbox.UDT;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.Lang.Types.Services;
using Siemens.Welrator.Lang.Utilities.Common;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Toolbox = Siemens.Welrator.Lang.Toolbox;
using XmlExportImport = Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter.Project
{
    /// <summary>
    /// An special exporter for shared DB's that is used to write the content
    /// of the shared DB into an XML file in the openness format.
    /// </summary>
    sealed class SharedDataBlockProjectExporter : SharedDataBlockOfficialExporter
    {
        #region Constructor
        /// <summary>
        /// Create an SharedDataBlockExporter
        /// </summary>
        /// <param name="blockDeclaration">
        /// The declaration object from which data should be exported.
        /// </param>
        /// <param name="exportInfo">
        /// A <see cref="XmlExportInfo"/> object containig necessary information about the export process.
        /// </param>
        public SharedDataBlockProjectExporter(IDeclaration blockDeclaration, XmlExportInfo exportInfo) :
            base(blockDeclaration, exportInfo, OfficialXmlDialect.UIV17)
        {
        }
        #endregion

        /// <summary>
        /// Writes the global attribute list of the This InterfaceSection.
        /// </summary>
        protected override void WriteGlobalAttributeList()
        {
            // Size information is written before the blob information, so the global attribute
            // list always lists the sizes first.
            WriteGlobalSizeInformation();
            WriteGeneratedBlobInformation();
        }

        /// <summary>
        /// Writes the global size information to the xml file.
        /// </summary>
        void WriteGlobalSizeInformation()
        {
            // Without a block layout there are no sizes to report, so the global attribute list
            // gets no size attributes at all.
            IBlockLayout blockLayout = this._BlockInterfaceStructureView.BlockMemoryLayout.Block;
            if (blockLayout == null) { return; }

            int classicSize = blockLayout.ClassicAreaSize;
            int volitileSize = blockLayout.VolatileAreaSize;
            int retainSize = blockLayout.RetainAreaSize;

            // The three area sizes are written as integer attributes in the fixed order classic,
            // volatile, retain.
            WriteIntegerAttribute("ClassicSize", classicSize.ToString(), true, true);
            WriteIntegerAttribute("VolatileSize", volitileSize.ToString(), true, true);
            WriteIntegerAttribute("RetainSize", retainSize.ToString(), true, true);
        }

        #region BaseWriteMembrerMethods
        /// <summary>
        /// Checks if the given member can be omitted on export.
        /// </summary>
        /// <param name="member">The member to check.</param>
        /// <param name="exportOptions">Additional export options.</param>
        /// <returns>Flag, indicating if the member can be omitted.</returns>
        protected override bool MemberCanBeOmitted(IMember member, AldeDorExportOptions exportOptions)
        {
            // Every member of a shared DB is exported, so the project format keeps the full member
            // list even where the base exporter could omit some.
            return false;
        }
        #endregion

        #region Export Methods
        /// <summary>
        /// This method exports the Datatype name to a XNode.
        /// </summary>
        /// <param name="member">The member of the interface.</param>
        protected override void WriteChildren_Datatype(IMember member)
        {
            // The data type is written by a project-format member exporter, so type names follow
            // the same dialect as the rest of this file.
            DataTypeMemberProjectExporter DtE = new DataTypeMemberProjectExporter(member, this.ExportInfo);
            DtE.Export();
        }
        #endregion

        #region Attribute lists

        /// <summary>
        /// This method checks whether we can write accessibility attributes on this member.
        /// </summary>
        protected override bool CanWriteAccessibility(IMember member)
        {
            // Accessibility attributes are written for every member of a shared DB without any
            // filtering.
            return true;
        }

        /// <summary>
        /// Writes the member related elements of the attribute list.
        /// </summary>
        /// <param name="member">The member for which the attributes are obtained.</param>
        /// <param name="exportOptions">The export options.</param>
        protected override void WriteMemberAttributeListCore(IMember member, AldeDorExportOptions exportOptions)
        {
            // The internal and local IDs are written first, ahead of type info, offsets and flags,
            // so each member's attribute list has a stable order.
            WriteInternalId(member);
            WriteLocalId(member);

            WriteAdditionalTypeInfo(member);

            WriteOffsets(member);
            WriteHMIFlags(member, exportOptions);
            WriteUserFlags(member, exportOptions);

            // The set point is written last, after the HMI and user flags.
            WriteSetPoint(member, exportOptions);
        }

        /// <summary>
        /// This method writes the offsets of the given member.
        /// </summary>
        /// <param name="member">The member to write the offsets.</param>
        protected override void WriteOffsets(IMember member)
        {
            IMemoryLayout memberMemLayout = member.MemoryLayout;
            // Members with no computed offsets get no offset attributes at all, not zero values.
            if (!memberMemLayout.HasOffsets) { return; }

            IMemberLayout layout = memberMemLayout.Member;
            if (layout == null) { return; }

            // All five layout values come from the same member layout, so offset, padded size and
            // TCom values always describe one consistent layout.
            int relativeOffset = layout.Relative;
            int paddedSize = layout.PaddedSize;
            int elementBitSize = layout.ElementPaddedSize;
            int tComOffset = layout.TComOffset;
            int tComSize = layout.TComSize;

            WriteIntegerAttribute("Offset", relativeOffset.ToString(), true, true);
            WriteIntegerAttribute("PaddedSize", paddedSize.ToString(), true, true);
            WriteIntegerAttribute("ElementBitsize", elementBitSize.ToString(), true, true);
            WriteIntegerAttribute("TComOffset", tComOffset.ToString(), true, true);
            WriteIntegerAttribute("TComSize", tComSize.ToString(), true, true);
        }

        /// <summary>
        /// This method writes the user flags as xml attributes in the given node.
        /// </summary>
        /// <param name="member">The member of which the user flags are to be to added as attributes.</param>
        /// <param name="options">AldeDor export options. Readonly member info will not be written if flag is set not to.</param>
        protected override void WriteUserFlags(IMember member, AldeDorExportOptions options)
        {
            // for internal types (user defined data types, system data types SDT) the attributes userReadOnly,
            // userVisible and userDeletable are not exported.
            if (Utilities.InsideExternalType(member)) { return; }

            // The user flags are only written for members outside external types; members inside
            // an external type return above and get none.
            WriteBooleanAttribute("UserVisible", member.IsUserVisible, false, true);
            WriteBooleanAttribute("UserReadOnly", member.IsUserReadOnly, false, true);
            WriteBooleanAttribute("UserDeletable", member.IsUserDeletable, false, true);
        }
        #endregion
    }
}
