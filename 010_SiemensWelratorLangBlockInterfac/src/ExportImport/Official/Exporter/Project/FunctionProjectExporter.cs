/*
 * Writes a function's interface as XML in the IxsaLor11 dialect. The only global attribute is the
 * local stack size. Each member gets AT, ID and type information, offsets, user-defined attributes
 * and payload, with no HMI flags, user flags or set point data. Offsets are slot-based for Timer
 * access and bit-based otherwise. Nested datatype members are handed to
 * DataTypeMemberProjectExporter.
 */
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter.Project
{
    internal class FunctionProjectExporter : FunctionOfficialExporter
    {
        public FunctionProjectExporter(IDeclaration blockDeclaration, Services.XmlExportImport.XmlExportInfo exportInfo)
            : base(blockDeclaration, exportInfo, Services.XmlExportImport.OfficialXmlDialect.IxsaLor11)
        {
        }

        protected override void WriteGlobalAttributeList()
        {
            WriteGlobalSizeInformation();
        }

        // Called by the WriteGlobalAttributeList
        private void WriteGlobalSizeInformation()
        {
            // The sizes come from the local stack layout, not from a block layout. When that
            // layout is null, LStackBitsize is left out.
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.ILocalStackSizes localStackSizes = _BlockInterfaceStructureView.BlockMemoryLayout.LocalStack;
            if (localStackSizes == null)
                return; // Cannot export an FC!

            // The unpadded local stack size is written under the name LStackBitsize.
            int lStackSize = localStackSizes.LocalStackUnpaddedSize;
            WriteIntegerAttribute("LStackBitsize", lStackSize.ToString(), true, true);
        }

        /// <summary>
        /// Returning false means no member is skipped because of the export options.
        /// </summary>
        protected override bool MemberCanBeOmitted(IMember member, AldeDorExportOptions exportOptions)
        {
            return false;
        }

        protected override bool CanWriteAccessibility(IMember member)
        {
            // For a project exporter we always write the accessibility attributes.
            return true;
        }

        protected override void WriteChildren_Datatype(IMember member)
        {
            DataTypeMemberProjectExporter dtpe = new DataTypeMemberProjectExporter(member, ExportInfo);
            dtpe.Export();
        }

        /// <summary>
        /// The call order sets the order of attributes in the output. HMI flags, user flags and set
        /// point data are never written for function members.
        /// </summary>
        protected override void WriteMemberAttributeListCore(IMember member, AldeDorExportOptions exportOptions)
        {
            WriteATMember(member);
            WriteInternalId(member);
            WriteLocalId(member);
            WriteAdditionalTypeInfo(member);
            WriteOffsets(member);
            WriteUserDefinedAttributes(member);

            WritePayload(member);
        }

        // The Function interface does not  '#' have variables (@see CR219442), however
        // we need to write offsets since the temp field cannot mantain relative offsets when moving.
        protected override void WriteOffsets(IMember member)
        {
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemoryLayout memberLayout = member.MemoryLayout;
            if (!memberLayout.HasOffsets)
                return;

            // Only Timer access takes the slot path here, unlike the function block exporter,
            // which also sends Counter access there. A Counter member therefore gets the five
            // bit-offset attributes.
            if (member.ParameterAccess == Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess.Timer)
            {
                int slotNumber = 0;
                string slotType = string.Empty;

                // The slot information comes from the member layout.
                Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemberLayout mbrLayout = memberLayout.Member;
                // The member layout is read without a null check once HasOffsets is true.
                slotNumber = mbrLayout.SlotNumber;
                Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location location = mbrLayout.SlotType;
                slotType = location.ToString();

                WriteIntegerAttribute("SlotNumber", slotNumber.ToString(), true, true);
                WriteStringAttribute("SlotType", slotType, true, true);
            }
            else
            {
                // "regular" offsets - based on bit offsets
                int offset = 0;
                int paddedSize = 0;
                int elementBitsize = 0;
                int tcomOffset = 0;
                int tcomSize = 0;

                Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess access = member.ParameterAccess;
                // Only VariableRecord and Constant read their values from the member layout. Any
                // other access, such as ReadOnly, still writes all five attributes, each as "0".
                if (access == Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess.VariableRecord ||
                    access == Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess.Constant)
                {
                    Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemberLayout mbrLayout = memberLayout.Member;
                    offset = mbrLayout.Relative;
                    paddedSize = mbrLayout.PaddedSize;
                    elementBitsize = mbrLayout.ElementPaddedSize;
                    tcomOffset = mbrLayout.TComOffset;
                    tcomSize = mbrLayout.TComSize;
                }

                // These five attributes are written for every non-Timer member that has offsets,
                // even when every value is still 0.
                WriteIntegerAttribute("Offset", offset.ToString(), true, true);
                WriteIntegerAttribute("PaddedSize", paddedSize.ToString(), true, true);
                WriteIntegerAttribute("ElementBitsize", elementBitsize.ToString(), true, true);

                WriteIntegerAttribute("TComOffset", tcomOffset.ToString(), true, true);
                WriteIntegerAttribute("TComSize", tcomSize.ToString(), true, true);
            }
        }
    }
}
