/*
 * Writes block interface members to XML: offset, slot and layout elements plus per-member
 * attributes, start values, payload strings, comments and array or string dimensions. The nested
 * OffsetExporter picks an element shape from the member's parameter access and reads the member's
 * memory layout. The abstract base takes one declaration and the export info, and all output goes
 * through the writer taken from that export info. Derived exporters implement Export, type data
 * and constant or bulk values, and call the virtual Write helpers for each member. Start values
 * are read from the declaration's value access and mapped back to members through a data view
 * built once in the constructor.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Meta;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Public.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Attributes;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
    using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
    using Siemens.Welrator.Lang.BlockInterface.Tokens;
    using Siemens.Welrator.Lang.MC7plus.Internal.Data.SpecialInterfaces;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.ErrorHandling;

    #region BlockInterfaceExporter

    /// <summary>
    /// Base class for exporting block interface members to XML.
    /// </summary>
    internal abstract class BlockInterfaceExporter
    {
        #region Offset export

        /// <summary>
        /// Contains the Method for writing the BitOffset element.
        /// </summary>
        internal static class OffsetExporter
        {
            /// <summary>
            /// Writes one offset or slot element for the member onto the writer. Both arguments
            /// must be non-null. The parameter access of the member's line decides the element
            /// shape, and ByControl and any unlisted access throw NotSupportedException.
            /// </summary>
            public static void Write(IMember member, XmlWriter writer)
            {
                if (member == null)
                    throw new ArgumentNullException("member");

                if (writer == null)
                    throw new ArgumentNullException("writer");

                // BySlot and BySlotSymbolic share one writer. Most branches write a single
                // element, but ByValue can add a second sibling element.
                switch (Utilities.GetLine(member).ParameterAccess)
                {
                    case ParameterAccess.ByValue:
                        WriteByValue(writer, member);
                        break;
                    case ParameterAccess.BySlot:
                    case ParameterAccess.BySlotSymbolic:
                        WriteBySlot(writer, member);
                        break;
                    case ParameterAccess.ByControl:
                        throw new NotSupportedException("member: " + member.Name);
                    case ParameterAccess.ByReference:
                        WriteByReference(writer, member);
                        break;
                    case ParameterAccess.Incorporated:
                        WriteIncorporated(writer, member);
                        break;
                    case ParameterAccess.ByTemp:
                        WriteTemp(writer, member);
                        break;
                    default:
                        throw new NotSupportedException(member.ToString());
                }
            }

            #region internal methods

            /// <summary>
            /// Writes a BitOffset element whose TCom attribute is the member's TCom offset. When
            /// WritePlusAttributes holds, the element also gets an area offset, size attributes and
            /// packing.
            /// </summary>
            static private void WriteByValue(XmlWriter writer, IMember member)
            {
                writer.WriteStartElement("BitOffset");
                IMemberLayout layout = member.MemoryLayout.Member;

                writer.WriteAttribute("TCom", layout.TComOffset);
                if (WritePlusAttributes(member))
                {
                    // The attribute name follows the member's remanence: Retain for retained
                    // members and Volatile for every other area.
                    string areaType = (member.Remanence == DOLExternal.ParameterArea.Retain) ? "Retain" : "Volatile";
                    // For FB declarations the area offset is taken relative to the Volatile
                    // layout, and for every other block family it is taken relative to Temp.
                    MemoryLayoutKind reference = (Utilities.GetDeclaration(member).BlockTypeFamily == BlockTypeFamily.FB) ? MemoryLayoutKind.Volatile : MemoryLayoutKind.Temp;
                    writer.WriteAttribute(areaType, layout.GetRelativeOffset(reference));

                    WriteStructPaddedBitsizeOnPlusPLC(writer, member, layout.ElementPaddedSize);
                    var decl = Utilities.GetDeclaration(member);
                    // The optimized size is written only for symbolic-only declarations or FBs.
                    // WriteOptimizedBitsizeOnPlusPLC adds its own checks for a plain struct and
                    // plus attributes.
                    if (decl.SymbolicAccessOnly || decl.BlockTypeFamily == BlockTypeFamily.FB)
                        WriteOptimizedBitsizeOnPlusPLC(writer, member);

                    // Byte-sized bool members are marked as unpacked so the size of each element
                    // is explicit.
                    if (member.TypeData.IsByteBool())
                        writer.WriteAttributeString("Packing", "Unpacked");
                }

                writer.WriteEndElement();

                // This runs after the BitOffset element has been closed. For plus-PLC structs
                // named exactly GET_SFB_PART or PUT_SFB_PART, a slot element is written as its
                // sibling.
                if (member.TypeData.IsType(TypeClass.Struct) && IsPlus(member))
                {
                    string memberName = member.MemberView.Name;
                    if (memberName == "GET_SFB_PART" || memberName == "PUT_SFB_PART")
                        WriteBySlot(writer, member);
                }
            }

            /// <summary>
            /// Writes slot information for members accessed by slot, in one of three shapes
            /// depending on the type and on nesting depth.
            /// </summary>
            static private void WriteBySlot(XmlWriter writer, IMember member)
            {
                // Multi-instances and FB data blocks write only their three slot numbers (classic,
                // volatile and retain) and then return without reading the member layout.
                if (member.TypeData.IsMultiInstance || member.TypeData.IsType(TypeClass.DataBlockFB))
                {
                    IBlockSlotPointer slotPointer = member.MemoryLayout.BlockSlotPointer;

                    writer.WriteStartElement("SlotNumber");
                    writer.WriteAttribute("Default", slotPointer.ClassicSlotNumber);
                    writer.WriteAttribute("Volatile", slotPointer.VolatileSlotNumber);
                    writer.WriteAttribute("Retain", slotPointer.RetainSlotNumber);
                    writer.WriteEndElement();

                    return;
                }

                IMemberLayout layout = member.MemoryLayout.Member;
                // Depth 1 means a top-level member, which gets a SlotNumber element. Nested
                // members get a BitOffset element relative to their parent instead.
                if (member.MemberID.Depth == 1)
                {
                    writer.WriteStartElement("SlotNumber");
                    // TCom is added only on plus PLCs, outside UDT declarations, for
                    // non-SDTExternal types and when the offset is not negative. A negative offset
                    // therefore leaves the attribute out.
                    if (IsPlus(member) && Utilities.GetDeclaration(member).BlockTypeFamily != BlockTypeFamily.UDT && !member.TypeData.IsType(TypeClass.SDTExternal) && layout.TComOffset >= 0)
                        writer.WriteAttribute("TCom", layout.TComOffset);

                    writer.WriteAttribute("Default", layout.SlotNumber);

                    WriteStructPaddedBitsizeOnPlusPLC(writer, member, layout.GetElementPaddedSize(MemoryLayoutKind.Volatile));
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteStartElement("BitOffset");

                    // For nested members, TCom holds the offset relative to the Classic layout and
                    // not the layout's TCom offset.
                    writer.WriteAttribute("TCom", layout.GetRelativeOffset(MemoryLayoutKind.Classic));
                    if (IsPlus(member))
                    {
                        writer.WriteAttribute("Volatile", layout.GetRelativeOffset(MemoryLayoutKind.Volatile));

                        WriteStructPaddedBitsizeOnPlusPLC(writer, member, layout.GetElementPaddedSize(MemoryLayoutKind.Volatile));
                    }

                    writer.WriteEndElement();
                }
            }

            /// <summary>
            /// By-reference members write their relative position as TCom, plus the padded size for
            /// plain structs.
            /// </summary>
            static private void WriteByReference(XmlWriter writer, IMember member)
            {
                writer.WriteStartElement("BitOffset");
                IMemberLayout layout = member.MemoryLayout.Member;

                writer.WriteAttribute("TCom", layout.Relative);
                WriteStructPaddedBitsizeOnPlusPLC(writer, member, layout.PaddedSize);

                writer.WriteEndElement();
            }

            /// <summary>
            /// Incorporated members take their offsets from the multi-FB layout instead of the
            /// member layout. Classic PLCs write only the start of the classic area as TCom.
            /// </summary>
            static private void WriteIncorporated(XmlWriter writer, IMember member)
            {
                writer.WriteStartElement("BitOffset");

                IMultiFBLayout multiFb = member.MemoryLayout.MultiFB;
                // On plus PLCs TCom is the multi-FB TCom offset, and the classic area start moves
                // to its own Classic attribute next to the Volatile and Retain starts.
                if (!IsPlus(member))
                    writer.WriteAttribute("TCom", multiFb.StartOfClassicArea);
                else
                {
                    writer.WriteAttribute("TCom", multiFb.TComOffset);

                    writer.WriteAttribute("Volatile", multiFb.StartOfVolatileArea);
                    writer.WriteAttribute("Retain", multiFb.StartOfRetainArea);
                    writer.WriteAttribute("Classic", multiFb.StartOfClassicArea);
                }

                writer.WriteEndElement();
            }

            static private void WriteTemp(XmlWriter writer, IMember member)
            {
                writer.WriteStartElement("BitOffset");

                IMemberLayout layout = member.MemoryLayout.Member;

                int classicTemp = layout.GetRelativeOffset(MemoryLayoutKind.Classic); //TIA no space allocated in classic temp
                // The negative offset is set to 0 only on plus PLCs. On a classic PLC a negative
                // classic offset is written unchanged.
                if (classicTemp < 0 && IsPlus(member))
                    classicTemp = 0;

                writer.WriteAttribute("TCom", classicTemp);
                if (IsPlus(member))
                {
                    // The volatile offset is set to 0 when it is negative, so the Volatile
                    // attribute is never below zero.
                    int ts = layout.GetRelativeOffset(MemoryLayoutKind.Volatile);
                    if (ts < 0) ts = 0;

                    writer.WriteAttribute("Volatile", ts);
                    WriteStructPaddedBitsizeOnPlusPLC(writer, member, layout.GetElementPaddedSize(MemoryLayoutKind.Volatile));

                    if (member.TypeData.IsByteBool())
                        writer.WriteAttributeString("Packing", "Unpacked");
                }

                writer.WriteEndElement();
            }

            /// <summary>
            /// Adds StructPaddedSize with the size passed in by the caller, and only for plain
            /// structs in declarations that get plus attributes. Each caller chooses which layout's
            /// padded size to pass.
            /// </summary>
            private static void WriteStructPaddedBitsizeOnPlusPLC(XmlWriter writer, IMember member, int structPaddedSize)
            {
                if (member.TypeData.IsPlainStruct() && WritePlusAttributes(member))
                    writer.WriteAttribute("StructPaddedSize", structPaddedSize);
            }

            /// <summary>
            /// Reads the optimized bit size from the children part of the member's line, under the
            /// same conditions as StructPaddedSize.
            /// </summary>
            private static void WriteOptimizedBitsizeOnPlusPLC(XmlWriter writer, IMember member)
            {
                if (member.TypeData.IsPlainStruct() && WritePlusAttributes(member))
                {
                    IXmlStructuralPartBase structure = Utilities.GetLine(member).ChildrenPart;
                    writer.WriteAttribute("OptimizedPaddedSize", structure.OptimizedBitSize);
                }
            }


            /// <summary>
            /// Unlike WritePlusAttributes, this is true only for plus PLCs and not for FBs on a
            /// classic PLC.
            /// </summary>
            private static bool IsPlus(IMember member)
            {
                return Utilities.GetDeclaration(member).IsPlusPLC;
            }

            #endregion
        }
        #endregion

        #region protected types
        /// <summary>
        /// Comparer that ignores the first string index chars.
        /// </summary>
        protected sealed class MemberIDStringIndexComparer : IComparer<string>
        {
            /// <summary>
            /// The number of leading characters the comparer skips before comparing.
            /// </summary>
            private readonly int m_StartIndex;
            /// <summary>
            /// These characters separate path segments. Comparison results are settled at these
            /// separators.
            /// </summary>
            private readonly char[] specialSigns = new char[] { ':', ',', '[', ']' };

            /// <summary>
            /// The start index is not checked against string length. If it is past the end of x,
            /// the loop does not run and only the lengths and the pending result decide.
            /// </summary>
            public MemberIDStringIndexComparer(int startIndex)
            {
                m_StartIndex = startIndex;
            }

            /// <summary>
            /// Compares member ID paths segment by segment. Within a segment, the first differing
            /// ordinary character gives a pending result, but a shorter segment still sorts first.
            /// Example: "[2]" against "[10]" records +1 at '2' versus '1', then ']' meets '0', so
            /// the special character wins and the result is -1, which puts index 2 before index 10.
            /// An empty or null x returns -1 before y is checked.
            /// </summary>
            int IComparer<string>.Compare(string x, string y)
            {
                int? returnCode = null;

                //because string.CompareOrdinal doesn't work for us
                if (string.IsNullOrEmpty(x))
                    return -1;

                // An empty or null y after a non-empty x sorts y first.
                if (string.IsNullOrEmpty(y))
                    return 1;

                int countX = x.Length;
                int countY = y.Length;

                // returnCode holds the direction of the first ordinary character that differed in
                // the current segment, and it is returned only when that segment ends.
                for (int index = m_StartIndex; index < countX; ++index)
                {
                    // If y ends while x continues, a pending difference decides. Otherwise the
                    // longer x sorts after y.
                    if (index >= countY)
                        return returnCode ?? 1;

                    bool isSpecial_x = specialSigns.Contains(x[index]);
                    bool isSpecial_y = specialSigns.Contains(y[index]);
                    // Both segments end at the same position, so their equal length lets the
                    // pending character difference decide.
                    if (returnCode.HasValue && isSpecial_x && isSpecial_y)
                        return returnCode.Value;

                    if (x[index] != y[index])
                    {
                        // A separator in only one string means that segment ended first. That
                        // string sorts first, and any pending difference is ignored.
                        if (isSpecial_x && !isSpecial_y)
                            return -1;

                        if (!isSpecial_x && isSpecial_y)
                            return 1;

                        // Two different separators at the same position give the pending result,
                        // or -1 when there is none.
                        if (isSpecial_x)
                            return returnCode ?? -1;
                        else
                        {
                            // Only the first difference is kept. The next line sets +1 only when
                            // the previous line left the value unset, that is when x's character
                            // is larger.
                            if (x[index] < y[index])
                                returnCode = returnCode ?? -1;
                            returnCode = returnCode ?? 1;
                        }
                    }
                }
                // x is a prefix of y from the start index, or differs only inside its last
                // segment: the pending result wins, otherwise the shorter x comes first.
                if (countX < countY)
                    return returnCode ?? -1;

                return returnCode ?? 0;
            }
        }
        #endregion

        #region private members
        /// <summary>
        /// Data view over the whole declaration. WriteValue uses it to turn value path keys back
        /// into members.
        /// </summary>
        private readonly IMemberDataView m_DataView;
        /// <summary>
        /// The project's default language. Comments are exported only in this culture.
        /// </summary>
        private readonly CultureInfo m_DefaultCulture;
        #endregion

        #region IExporter Members
        /// <summary>
        /// Entry point that derived exporters implement to write the whole interface.
        /// </summary>
        public abstract void Export();
        #endregion

        #region protected methods
        protected abstract void WriteTypedata(IMember member);
        protected abstract void WriteConstantValue(IMember member, ConstantValue value, AldeDorExportOptions exportOptions);
        protected abstract void WriteBulkValue(IMember member, BulkValue value, AldeDorExportOptions exportOptions);
        /// <summary>
        /// Reflects the export info's WithDefaults option. The base class reads it nowhere.
        /// </summary>
        protected bool WriteDefaults
        {
            get
            {
                return ExportInfo.WithDefaults;
            }
        }

        protected bool WithReadonlyAttributes
        {
            get
            {
                return ExportInfo.WithReadonly;
            }
        }

        /// <summary>
        /// Both arguments must be non-null. The writer, the view and the flags are all captured
        /// here and are not re-read later, so the exporter is tied to one declaration and one
        /// export info.
        /// </summary>
        protected BlockInterfaceExporter(IDeclaration decl,
            XmlExportInfo exportInfo)
        {
            if (decl == null)
                throw new ArgumentNullException("decl");

            if (exportInfo == null)
                throw new ArgumentNullException("exportInfo");

            _blockInterface = decl;
            _XW = exportInfo.DataWriter;
            ExportInfo = exportInfo;

            // Know-how protection is read once. WriteValue relies on it to keep constant values
            // from being written as constants.
            IsKnowHowProtectionActive = decl.BlockLogicObject.IsKnowHowProtected;
            m_DefaultCulture = decl.CoreObject.Context.DefaultLanguage;
            // The structural view is created with all attributes and then has comments switched
            // off.
            _BlockInterfaceStructureView =
                decl.CreateStructuralView(ViewElements.StructuralViewAllAttributes);
            // A separate data view with the same view elements, kept for member lookup by ID.
            m_DataView = Utilities.CreateDataView(decl, ViewElements.StructuralViewAllAttributes);

            _BlockInterfaceStructureView.SwitchViewElements(ViewElements.Comments, false);
        }

        /// <summary>
        /// Writes the Name attribute taken from the member's line.
        /// </summary>
        protected virtual void WriteName(IMember member)
        {
            _XW.WriteAttributeString("Name", Utilities.GetLine(member).Name);
        }

        /// <summary>
        /// Void-typed members have no layout to export, so they get no offset element.
        /// </summary>
        protected virtual void WriteOffsets(IMember member)
        {
            if (member.TypeData.IsType(TypeClass.Void))
                return;

            OffsetExporter.Write(member, _XW);
        }

        protected virtual void WriteUserFlags(IMember member, AldeDorExportOptions options)
        {
        }

        protected virtual void WriteHMIFlags(IMember member, AldeDorExportOptions options)
        {
        }

        /// <summary>
        /// Writes one PayLoadString element per payload token of the member's line. A null token
        /// dictionary writes nothing.
        /// </summary>
        protected virtual void WritePayload(IMember member)
        {
            IXmlPartLine line = Utilities.GetLine(member);

            IDictionary<string, string> payloadTokens = LineUtilities.PayloadTokens(line);
            if (payloadTokens != null)
            {
                foreach (var token in payloadTokens)
                {
                    WritePayload(token.Key, token.Value);
                }
            }

            // Members enclosed by a no-complex-access block get an extra S7_NoComplexAccess
            // payload with the value "true".
            if (line.Has(MemberFlags.EnclosedByNoComplexAccessBlock))
                WritePayload("S7_NoComplexAccess", "true");
        }

        /// <summary>
        /// Writes a PayLoadString element with the given name and value as attributes.
        /// </summary>
        protected void WritePayload(string name, string value)
        {
            _XW.WriteStartElement("PayLoadString");
            _XW.WriteAttributeString("Name", name);
            _XW.WriteAttributeString("Value", value);
            _XW.WriteEndElement();
        }

        /// <summary>
        /// Writes the start values whose IDs match the member's ID path. Nothing is written unless
        /// the Start attribute option is set or at least one value exists. With an enclosing
        /// element name, the Value elements are wrapped in that element.
        /// </summary>
        protected virtual void WriteValues(IMember member, AldeDorExportOptions exportOptions, string enclosingElementName = "", bool skipDefaultValues = false, bool sortValues = false)
        {
            if (!exportOptions.AttributesToExport.HasFlag(AttributeExportOption.Start))
                return;

            IDictionary<string, Value> values = _blockInterface.ValueAccess.GetValuesByMatchingIdPath(member.MemberID, true);

            if (values.Count == 0)
                return;

            //try to write optimized values, not as:
            //<Values>
            //  <Value Path="a">
            //if value has no parent.
            if (skipDefaultValues && values.Count == 1 && !member.TypeData.IsArray)
            {
                KeyValuePair<string, Value> single = values.First();

                Value singleValue = single.Value;

                // The short form needs a literal value, a non-empty enclosing name and a key
                // without ':'. It writes a bare Value element with the display text, with no Path
                // attribute and without the enclosing element.
                if (singleValue is LiteralValue && !string.IsNullOrEmpty(enclosingElementName) && !single.Key.Contains(':'))
                {
                    _XW.WriteStartElement("Value");
                    _XW.WriteValue(singleValue.DisplayText);
                    _XW.WriteEndElement();
                    return;
                }
            }

            bool openedElement = !string.IsNullOrEmpty(enclosingElementName);
            if (openedElement)
                _XW.WriteStartElement(enclosingElementName);

            // Sorting uses the segment comparer from index 0. Without sorting, values come out in
            // the dictionary's enumeration order.
            if (sortValues)
            {
                foreach (KeyValuePair<string, Value> singleValue in values.OrderBy(x => x.Key, new MemberIDStringIndexComparer(0)))
                {
                    WriteValue(singleValue, exportOptions);
                }
            }
            else
            {
                foreach (KeyValuePair<string, Value> singleValue in values)
                {
                    WriteValue(singleValue, exportOptions);
                }
            }

            if (openedElement)
                _XW.WriteEndElement();
        }

        /// <summary>
        /// Resolves the value's key to a member through the data view. A key with no matching
        /// member is skipped without any output.
        /// </summary>
        protected void WriteValue(KeyValuePair<string, Value> singleValue, AldeDorExportOptions exportOptions)
        {
            IMember member = m_DataView.Find(new MemberID(singleValue.Key));
            if (member == null)
                return;

            // Under know-how protection a constant is not written as a constant. It goes on to the
            // bulk check and, if it is not bulk, is written as a literal.
            if (singleValue.Value.IsConstant && !IsKnowHowProtectionActive)
                WriteConstantValue(member, (ConstantValue)singleValue.Value, exportOptions);
            else if (singleValue.Value.IsBulkValue)
                WriteBulkValue(member, (BulkValue)singleValue.Value, exportOptions);
            else
                WriteLiteralValue(member, singleValue.Value, exportOptions);
        }

        /// <summary>
        /// Writes a Value element with the member's full path joined by ':' and the value's string
        /// form.
        /// </summary>
        protected virtual void WriteLiteralValue(IMember member, Value value, AldeDorExportOptions exportOptions)
        {
            _XW.WriteStartElement("Value");

            _XW.WriteAttributeString("Path", member.GetFullName(':'));
            _XW.WriteAttributeString("Value", value.GetStringValue());

            _XW.WriteEndElement();
        }

        protected virtual void WriteRuntimeID(IMember member)
        {
        }

        /// <summary>
        /// The LID attribute is written only when plus attributes apply, and never for Input or
        /// Static members.
        /// </summary>
        protected virtual void WriteLocalId(IMember member)
        {
            if (!WritePlusAttributes(member))
                return;

            if (member.Section == DOLExternal.Section.Input ||
                member.Section == DOLExternal.Section.Static)
            {
                // no local ids
                return;
            }
            _XW.WriteAttribute("LID", member.LocalId);
        }

        /// <summary>
        /// Overlay members are marked with IsATMember="true", and other members get no attribute.
        /// </summary>
        protected virtual void WriteATMember(IMember member)
        {
            if (member.IsOverlayMember)
                _XW.WriteAttributeString("IsATMember", "true");
        }

        /// <summary>
        /// Remanence is written only for top-level, non-Input, non-overlay members.
        /// </summary>
        protected virtual void WriteRemanence(IMember member)
        {
            if (member.Section == DOLExternal.Section.Input ||
                member.MemberID.Depth > 1) // "Remanence" shouldn't appear in an element with Section="Struct"
                return;

            if (member.IsOverlayMember) //TIA specific
                return;

            // Volatile maps to an empty string, so volatile members get no Remanence attribute at
            // all.
            string remValue = GetStringRepresentation(member.Remanence);
            if (remValue.Length > 0)
                _XW.WriteAttributeString(Remanence, remValue);
        }

        /// <summary>
        /// Maps a parameter area to its attribute text: empty for Volatile, "Classic" for Classic,
        /// and the enum name for all others.
        /// </summary>
        protected string GetStringRepresentation(DOLExternal.ParameterArea parameterArea)
        {
            switch (parameterArea)
            {
                case DOLExternal.ParameterArea.Volatile:
                    return string.Empty;
                case DOLExternal.ParameterArea.Classic:
                    return "Classic";
                default:
                    return parameterArea.ToString();
            }
        }

        /// <summary>
        /// Accessibility is skipped on classic PLCs and for Input or overlay members.
        /// </summary>
        protected virtual void WriteAccessibility(IMember member)
        {
            if (_blockInterface.IsClassicPLC)
                return;

            if (member.Section == DOLExternal.Section.Input)
                return;

            if (member.IsOverlayMember) //TIA specific
                return;

            _XW.WriteAttribute("Accessibility", member.Accessibility);
        }

        /// <summary>
        /// SetPoint="true" is written only for set-point members whose type does not satisfy
        /// IsExternalTypeExceptOfDtl.
        /// </summary>
        protected virtual void WriteSetPoint(IMember member, AldeDorExportOptions exportOptions)
        {
            if (!member.TypeData.IsExternalTypeExceptOfDtl() && member.SetPoint)
                _XW.WriteAttribute("SetPoint", "true");
        }

        protected virtual void WriteComments(IMember member, AldeDorExportOptions exportOptions)
        {
            // Only public comments are read. A missing comment, or one empty in the default
            // culture, writes no Comment element.
            CoreTextAttribute attribute = member.GetComments(CommentSource.Public, false);

            if (attribute != null && !attribute.IsEmpty(m_DefaultCulture))
            {
                _XW.WriteStartElement("Comment");
                _XW.WriteAttributeString("CultureName", m_DefaultCulture.Name);

                _XW.WriteString(attribute[m_DefaultCulture]);
                _XW.WriteEndElement();
            }
        }

        /// <summary>
        /// Arrays write a Dimensions element with an optional Limits element followed by one Bounds
        /// element per dimension. Non-array strings may write Limits alone.
        /// </summary>
        protected virtual void WriteDimensions(IMember member)
        {
            ITypeData memberTypeData = member.TypeData;

            if (memberTypeData.IsArray)
            {
                _XW.WriteStartElement("Dimensions");

                // For String arrays, Limits is written only when the maximum length differs from
                // 254.
                if (memberTypeData.IsType(TypeClass.String) && memberTypeData.MaxStringLength != 254 ||
                    //For Wide-String there is no default and upper size is always written.
                    memberTypeData.IsType(TypeClass.WString))
                {
                    _XW.WriteStartElement("Limits");
                    _XW.WriteAttribute("Upper", memberTypeData.MaxStringLength);
                    _XW.WriteEndElement();
                }

                foreach (IDimension dimension in memberTypeData.ArrayDimensions)
                {
                    _XW.WriteStartElement("Bounds");
                    _XW.WriteAttribute("Lower", dimension.LowerBound);
                    _XW.WriteAttribute("Upper", dimension.UpperBound);
                    _XW.WriteEndElement();
                }

                _XW.WriteEndElement();
            }
            else if (memberTypeData.IsAnyString)
            {
                // A plain String whose display name does not end with "]" writes nothing. Other
                // strings always write their upper limit.
                if (memberTypeData.IsType(TypeClass.String) && !memberTypeData.DisplayName.EndsWith("]"))
                    return;

                _XW.WriteStartElement("Dimensions");
                _XW.WriteStartElement("Limits");
                _XW.WriteAttribute("Upper", memberTypeData.MaxStringLength);
                _XW.WriteEndElement();
                _XW.WriteEndElement();
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Export settings passed to the constructor. They are the source of the writer and of the
        /// option properties.
        /// </summary>
        protected XmlExportInfo ExportInfo { get; private set; }

        /// <summary>
        /// Captured from the block logic object at construction and used by WriteValue.
        /// </summary>
        protected bool IsKnowHowProtectionActive { get; private set; }


        #endregion

        #region internal methods
        /// <summary>
        /// True for plus-PLC declarations and for every FB declaration, so FBs get plus attributes
        /// even on a classic PLC.
        /// </summary>
        internal static bool WritePlusAttributes(IMember member)
        {
            IDeclaration decl = Utilities.GetDeclaration(member);
            return decl.IsPlusPLC
                    || decl.BlockTypeFamily == BlockTypeFamily.FB;
        }
        #endregion

        #region protected fields
        /// <summary>
        /// Attribute name used by WriteRemanence.
        /// </summary>
        protected const string Remanence = "Remanence";
        #endregion
        #region protected Fields
        /// <summary>
        /// The writer taken from the export info. All Write helpers of the base class write through
        /// it.
        /// </summary>
        protected XmlWriter _XW;
        protected readonly IDeclaration _blockInterface;
        protected readonly IMemberStructuralView _BlockInterfaceStructureView;

        #endregion
    }
    #endregion
}
