/*
 * Writes a function block's interface as XML in the IxsaLor11 dialect. The global attributes are
 * the block's area sizes and local stack size. Each member then gets IDs, offsets, HMI and user
 * flags, user-defined attributes, payload and set point data. Offsets are either slot-based
 * (timers and counters) or bit-based, and the layout object used depends on the member's parameter
 * access. The base interface is written in its own "Base" section by turning its view element on
 * for the walk and off again afterwards. Multi-instance members are handed to
 * MultiInstanceProjectExporter, a subclass of this class, and datatype members go to
 * DataTypeMemberProjectExporter.
 */
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter.Project
{
    internal class FunctionBlockProjectExporter: FunctionBlockOfficialExporter
    {
        public FunctionBlockProjectExporter(IDeclaration blockDeclaration, Services.XmlExportImport.XmlExportInfo exportInfo)
            : base(blockDeclaration, exportInfo, Services.XmlExportImport.OfficialXmlDialect.IxsaLor11)
        {
        }

        protected override void WriteGlobalAttributeList()
        {
            WriteGlobalSizeInformation();
        }

        // Write out the base member BEFORE the rest of the members, with do not show the base interface anywhere else.
        protected override void ExportBase(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember @base)
        {
            // The base member is wrapped in a Section element named "Base", separate from the
            // other member sections.
            _XW.WriteStartElement("Section");
            _XW.WriteAttributeString("Name", "Base");
            // WalkLine runs while the base interface is switched visible, and
            // MakeBaseVisible(false) runs only if WalkLine returns normally. The view is shared,
            // so leaving it visible would change later walks over it.
            MakeBaseVisible(true);
            WalkLine(@base);
            MakeBaseVisible(false);
            _XW.WriteEndElement();
        }

        // In order to override the default XMLExportOptions for this export we will manuiplate
        // the views.
        //
        // IMPORTANT! The InterfaceView is a singleton for each FblType!!
        private void MakeBaseVisible(bool visible)
        {
            // Toggles only the DatatypeBaseInterface view element; other view elements keep their
            // state.
            _BlockInterfaceStructureView.SwitchViewElements(
                Siemens.Welrator.PlcLanguages.Public.BlockInterface.ViewElements.DatatypeBaseInterface, visible);
        }

        protected virtual void WriteGlobalSizeInformation()
        {
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IBlockLayout fbLayout = _BlockInterfaceStructureView.BlockMemoryLayout.Block;
            // A null block layout writes none of the four size attributes.
            if (fbLayout == null)
                return; // cannot export ATs.

            int classicSize = fbLayout.ClassicAreaSize;
            int volatileSize = fbLayout.VolatileAreaSize;
            int retainSize = fbLayout.RetainAreaSize;
            // LocalStackUnpaddedSize is written under the name LStackBitsize.
            int lStackSize = fbLayout.LocalStackUnpaddedSize;

            WriteIntegerAttribute("ClassicSize", classicSize.ToString(), true, true);
            WriteIntegerAttribute("VolatileSize", volatileSize.ToString(), true, true);
            WriteIntegerAttribute("RetainSize", retainSize.ToString(), true, true);
            WriteIntegerAttribute("LStackBitsize", lStackSize.ToString(), true, true);
        }
   
        /// <summary>
        /// Returning false means every member is exported regardless of the export options.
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

        protected override void WriteChildren_Multiinstance(IMember member)
        {
            // Each multi-instance member gets its own exporter built from that member's
            // declaration. That exporter writes the member's children as named sections and takes
            // its sizes from the member's MultiFB layout.
            MultiInstanceProjectExporter miExporter = new MultiInstanceProjectExporter(member, ExportInfo);
            miExporter.Export();
        }

        protected override void WriteChildren_Datatype(IMember member)
        {
            DataTypeMemberProjectExporter dtpe = new DataTypeMemberProjectExporter(member, ExportInfo);
            dtpe.Export();
        }

        /// <summary>
        /// The call order sets the order of attributes in the output. This class adds WriteATMember
        /// at the front and user-defined attributes after the user flags.
        /// </summary>
        protected override void WriteMemberAttributeListCore(IMember member, AldeDorExportOptions exportOptions)
        {
            WriteATMember(member);
            WriteInternalId(member);
            WriteLocalId(member);
            WriteAdditionalTypeInfo(member);
            WriteOffsets(member);
            WriteHMIFlags(member, exportOptions);

            WriteUserFlags(member, exportOptions);
            WriteUserDefinedAttributes(member);

            WritePayload(member);

            WriteSetPoint(member, exportOptions);
        }

        protected override void WriteOffsets(IMember member)
        {
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemoryLayout memberLayout = member.MemoryLayout;
            // Members without offsets get neither slot nor offset attributes.
            if (!memberLayout.HasOffsets)
                return;

            Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess access = member.ParameterAccess;
            // Only Timer and Counter access take the slot path and write SlotNumber and SlotType.
            // Every other access value writes the five bit-offset attributes instead.
            if (access == Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess.Timer ||
                access == Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess.Counter)
            {
                // Timer and Counter offsets are based on slot information.
                // We need to export the slot number and the slot type.
                int slotNumber = 0;
                string slotType = string.Empty;

                Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberBase memberBase = member;
                // The IsMultiInstance test is on the member's type data, not on its access, and it
                // is read through the IMemberBase view of the member.
                if (memberBase.TypeData.IsMultiInstance) // For multiinstance we need the slot number from the block slot pointer.
                {
                    Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IBlockSlotPointer blockSlotPointer = memberLayout.BlockSlotPointer;
                    if (blockSlotPointer != null)
                    {
                        // On this path only the slot number is set, so SlotType is written as an
                        // empty string. A null slot pointer leaves SlotNumber at 0.
                        slotNumber = blockSlotPointer.ClassicSlotNumber;
                    }
                }
                else
                {
                    // All other variables we will get the slot information from the member layout.
                    Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemberLayout mbrLayout = memberLayout.Member;
                    if (mbrLayout != null)
                    {
                        // With a null member layout, SlotNumber is written as "0" and SlotType as
                        // an empty string.
                        slotNumber = mbrLayout.SlotNumber;
                        Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location location = mbrLayout.SlotType;
                        slotType = location.ToString();
                    }
                }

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

                    // ReadWrite, Constant and ReadOnly read their offsets from the member layout.
                    // MultiInstance reads them from the MultiFB layout. Any other access value, or
                    // a null layout, writes all five attributes as "0".
                    if (access == Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess.ReadWrite ||
                        access == Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess.Constant ||
                        access == Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess.ReadOnly)
                    {
                        Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemberLayout mbrLayout = memberLayout.Member;
                        if (mbrLayout != null)
                        {
                            offset = mbrLayout.Relative;
                            paddedSize = mbrLayout.PaddedSize;
                            elementBitsize = mbrLayout.ElementPaddedSize;
                            tcomOffset = mbrLayout.TComOffset;
                            tcomSize = mbrLayout.TComSize;
                        }
                    }
                    else
                    if (access == Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess.MultiInstance)
                    {
                        Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMultiFBLayout mfbLayout = memberLayout.MultiFB;
                        if (mfbLayout != null)
                        {
                            offset = mfbLayout.StartOfClassicArea;
                            paddedSize = mfbLayout.ClassicAreaSize;
                            // For a multi-instance member, ElementBitsize gets the same classic
                            // area size as PaddedSize. For example, a classic area of 64 gives
                            // PaddedSize="64" and ElementBitsize="64".
                            elementBitsize = mfbLayout.ClassicAreaSize;
                            tcomOffset = mfbLayout.TComOffset;
                            tcomSize = mfbLayout.TComSize;
                        }
                    }

                    // The five attributes are always written on this path, so a missing layout
                    // shows up as zero values rather than as missing attributes.
                    WriteIntegerAttribute("Offset", offset.ToString(), true, true);
                    WriteIntegerAttribute("PaddedSize", paddedSize.ToString(), true, true);
                    WriteIntegerAttribute("ElementBitsize", elementBitsize.ToString(), true, true);

                    WriteIntegerAttribute("TComOffset", tcomOffset.ToString(), true, true);
                    WriteIntegerAttribute("TComSize", tcomSize.ToString(), true, true);
            }
        }

        protected override void WriteUserFlags(IMember member, AldeDorExportOptions options)
        {
            // Members inside an external type get no user flags.
            if (Utilities.InsideExternalType(member))
                return;

            WriteBooleanAttribute("UserVisible", member.IsUserVisible, false, true);
            WriteBooleanAttribute("UserReadOnly", member.IsUserReadOnly, false, true);
            WriteBooleanAttribute("UserDeletable", member.IsUserDeletable, false, true);
        }
    }
}
