/*
 * Serializes a block declaration into a byte image made of a short header, a type list describing
 * each interface member, and a value buffer holding non-default start values. The static entry
 * point creates a builder over a fresh memory stream. The header is written first with two zeroed
 * 16-bit size placeholders; after that, type list entries go straight into the output while values
 * go into a separate in-memory writer. Members are walked recursively through sections, structs,
 * multi-instances, smart pointers and arrays, and most entries carry a type byte and a section
 * byte whose bit 3 says whether a value follows in the buffer. At the end the value buffer is
 * appended, an odd length is padded to an even one, and the writer seeks back to fill in both
 * sizes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// Single-use builder: each instance serves one call to the static WriteAsSSB and keeps its
    /// state in the fields below, so the header write, the member walk and the final size patch
    /// must run in that order on the same instance.
    /// </summary>
    internal sealed class AsSSBBuilder
    {
        /// <summary>
        /// Threshold shared by struct headers and array values: struct counts below it fit in one
        /// byte, and array value lists longer than it are split into chunks of this many entries.
        /// </summary>
        const int s_MaxSmallArrayElementCount = 254;

        /// <summary>
        /// Library element version compared against the parent of a DCS_ALARM member to decide
        /// which operand type is written for it.
        /// </summary>
        private static readonly PlcLibElementVersionId s_DcsAlarmHeader =
            new PlcLibElementVersionId("eab3ee0c-dda2-41ab-ac55-fdb0da4b2b7c");

        /// <summary>
        /// Type list output; it is the same writer as m_TheAsSSB, so type entries land in the
        /// result directly after the header.
        /// </summary>
        private readonly BinaryWriter m_TypeListWriter;
        /// <summary>
        /// Separate in-memory buffer for start values, appended behind the type list only once the
        /// whole list is written, because the list's final size must be known first.
        /// </summary>
        private readonly BinaryWriter m_ValueWriter;
        private readonly BinaryWriter m_TheAsSSB;
        private readonly IDeclaration m_Declaration;
        /// <summary>
        /// Stream offset of the two 16-bit size placeholders in the header, revisited in GetAsssb.
        /// </summary>
        private uint m_LengthPosition;
        /// <summary>
        /// Stream offset where the type list begins; subtracted from the final position to obtain
        /// the type list size.
        /// </summary>
        private uint m_HeaderSize;

        /// <summary>
        /// Returns the complete byte image for decl; throws ArgumentNullException when decl is
        /// null.
        /// </summary>
        public static byte[] WriteAsSSB(IDeclaration decl)
        {
            if (decl == null)
            {
                throw new ArgumentNullException("decl");
            }

            // The initial capacity is only a hint; the stream grows as needed.
            var memoryStream = new MemoryStream(4096);

            // The whole build runs inside the PIComp operation context, which is left again when
            // the using block ends, even if writing throws.
            using (GlobalContext.SwitchContext(OperationContext.PIComp))
            {
                using (var writer = new BinaryWriter(memoryStream))
                {
                    var instance = new AsSSBBuilder(decl, writer);
                    instance.WriteAsSSB();
                }
            }

            // Disposing the writer also closes the memory stream, but MemoryStream.ToArray still
            // returns its contents after closing.
            return memoryStream.ToArray();
        }

        private AsSSBBuilder(IDeclaration decl, BinaryWriter writer)
        {
            m_Declaration = decl;
            m_TheAsSSB = writer;
            // Type list and result share one writer, while values get their own stream with an
            // initial capacity of 1024.
            m_TypeListWriter = m_TheAsSSB;
            m_ValueWriter = new BinaryWriter(new MemoryStream(1024));
        }

        private void WriteAsSSB()
        {
            // The header must come first because it records the offsets that GetAsssb later
            // patches.
            WriteAsssbHeader(m_TheAsSSB);
            // The view flattens the declaration into members with data types, values, structure
            // and type parameters; Capabilities is requested when the view is created and switched
            // off right after.
            MemberDataView view = Utilities.CreateDataView(m_Declaration,
                ViewElements.DirExpansion | ViewElements.Datatype | ViewElements.Value | ViewElements.Structured | ViewElements.TypeParams | ViewElements.TypeParamsDefTypeDataDot |
                ViewElements.TypeParamsField | ViewElements.ZerodepthOrVisible | ViewElements.DistinctionTreeBased | ViewElements.Capabilities);
            view.SwitchViewElements(ViewElements.Capabilities, false);
            // For data blocks this emits an enclosing struct header before any member entries.
            WriteStartSequenceForSomeDBTypes(view);
            IEnumerable<IMember> children = SortFcSections(view.Children);
            WriteAsSSBItems(children);
            // Appends the value buffer and patches the header sizes; nothing may be written to the
            // type list after this.
            GetAsssb(m_TheAsSSB);
        }

        /// <summary>
        /// For FC declarations with at least five top-level children, the child at index 4 is moved
        /// to index 1 and everything else keeps its order. Example: children A, B, C, D, E become
        /// A, E, B, C, D. For other block families, or fewer children, the list is returned
        /// unchanged.
        /// </summary>
        private IEnumerable<IMember> SortFcSections(IList<IMember> children)
        {
            const int TempSection = 4;
            const int InoutSection = 2;

            // FCs have a forbidden, unusual order of the sections inside the type list:
            // temp before out and inout.
            if (m_Declaration.BlockTypeFamily != DOLInternal.Block.BlockTypeFamily.FC || children.Count < 5)
            {
                return children;
            }

            List<IMember> sortedChildren = children.ToList();
            IMember temp = sortedChildren[TempSection];
            sortedChildren.RemoveAt(TempSection);
            sortedChildren.Insert(InoutSection - 1, temp);
            return sortedChildren;
        }

        /// <summary>
        /// Writes one entry per member. A section member emits no entry of its own; its members are
        /// written with the section taken from the section member, and always with
        /// insideArrayOfStruct false. Other members use the section and flag handed in, where the
        /// section defaults to static.
        /// </summary>
        private void WriteAsSSBItems(IEnumerable<IMember> container, DOLExternal.Section section = DOLExternal.Section.AK_VAR_STAT, bool insideArrayOfStruct = false)
        {
            foreach (IMember item in container)
            {
                if (item.IsSection)
                {
                    foreach (var innerItem in item)
                    {
                        GenerateAsssbItem(innerItem, item.Section);
                    }
                }
                else
                {
                    GenerateAsssbItem(item, section, insideArrayOfStruct);
                }
            }
        }

        /// <summary>
        /// Finishes the image: appends the value buffer behind the type list, pads to an even
        /// length, then seeks back to m_LengthPosition and overwrites the two placeholders with the
        /// type list size and the value buffer size, each as a little-endian 16-bit value.
        /// </summary>
        private void GetAsssb(BinaryWriter writer)
        {
            // clean up
            m_TypeListWriter.Flush();

            Stream asssbStream = writer.BaseStream;

            // determine the 'total_size' of the type list.
            uint totalSize = (uint)asssbStream.Position - m_HeaderSize; // size of the type list itself.

            MemoryStream memStream = (MemoryStream)m_ValueWriter.BaseStream;
            // Closing the value writer closes its memory stream, yet ToArray below still reads the
            // buffered bytes.
            m_ValueWriter.Close();

            // add the memory stream for the value buffer behind the type list in the ASSB.
            byte[] valueBuffer = memStream.ToArray();
            writer.Write(valueBuffer);

            // Header, type list and value buffer together; an odd total gets one extra byte so the
            // next image starts on an even offset. The padding byte is counted in neither size.
            long asssbStreamLength = asssbStream.Length;
            // The ASSB is placed in an array whose entries are word aligned,
            // so a padding byte is added, otherwise the following array cannot be read.
            if (asssbStreamLength % 2 == 1) // We cannot position the array after this ASSB beginning on an odd byte.
            {
                writer.BaseStream.WriteByte((byte)32); // This will represent the padding byte.
            }

            // Type list is after header (=that's why we need the m_LengthPosition variable)
            asssbStream.Position = (long)m_LengthPosition;

            // save the new 'total_size' in the type list header. 
            writer.Write((short)totalSize);
            // save the size of the value buffer in the type list header.    
            writer.Write((short)valueBuffer.Length);
        }

        /// <summary>
        /// Writes the fixed header: one byte for the data block type (or 1 for any non-DB block), a
        /// 16-bit block number, and two 16-bit zero placeholders. For a stream starting at 0 this
        /// puts m_LengthPosition at 3 and m_HeaderSize at 7.
        /// </summary>
        private void WriteAsssbHeader(BinaryWriter writer)
        {
            int dbNumber = m_Declaration.BlockLogicObject.Number;
            if (m_Declaration.IsDB)
            {
                writer.Write((byte)(int)m_Declaration.DatablockType);
                if (m_Declaration.IsInstanceDB)
                {
                    // An instance DB reports the number of the block it is an instance of rather
                    // than its own number.
                    dbNumber = (m_Declaration.BlockLogicObject as IDataBlock).DatablockType.OfType.Number;
                }
            }
            else
            {
                writer.Write((byte)1); // always DB family
                // OB number 1 is written as number 0; every other non-DB block keeps its own
                // number.
                if (dbNumber == 1 && m_Declaration.BlockType == BlockClass.OB)
                {
                    dbNumber = 0;
                }
            }
            writer.Write((short)dbNumber);
            m_LengthPosition = (uint)writer.BaseStream.Position;
            // Placeholders for total_size and value_size, which are saved in type list after all data has been collected.
            writer.Write((short)0);
            writer.Write((short)0);
            m_HeaderSize = (uint)writer.BaseStream.Position;
        }

        /// <summary>
        /// Writes the type list entry for one member and, where allowed, its start value into the
        /// value buffer. The value is written first, so the hasValue result can be placed in the
        /// entry's section byte. Overlay members and members without a type emit nothing at all.
        /// </summary>
        private void GenerateAsssbItem(IMember item, DOLExternal.Section section, bool isInsideArrayOfStruct = false)
        {
            // IXSALOR-22439 ASSB schreibt auch Überlagerungen
            if (item.IsOverlayMember)
            {
                return;
            }

            // IXSALOR-22913 Vermeide ASSB(T)-Einträge falscher Daten
            ITypeData dataType = item.TypeData;
            TypeClass op = dataType.OperandType;
            if (op == TypeClass.NOTYPE)
            {
                return;
            }

            // Values are never written for members inside an array of struct. For FB declarations
            // every member is tried, and for OB declarations every section except input and inout;
            // other block families write no values. WriteValue returns false when it wrote
            // nothing.
            bool hasValue = false;
            if (!isInsideArrayOfStruct)
            {
                if (m_Declaration.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.FB)
                {
                    // Values for FBs stem from data block instances and are always written except for structs containing
                    // only smart pointers and VOID.
                    // IXSALOR-24483 Also write values for nested struct elements.
                    hasValue = WriteValue(item);
                }
                else if ((m_Declaration.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.OB) &&
                    (section != DOLExternal.Section.AK_INPUT) && (section != DOLExternal.Section.AK_INOUT))
                {
                    // Values from sections other than INPUT and INOUT are always written.
                    hasValue = WriteValue(item);
                    // WriteValue() checks if the value is default, see IXSALOR-22745, IXSALOR-23923
                    // and IXSALOR-25220 (IXSALOR-28400).
                }
            }

            // An array entry is the ARRAY header carrying the value flag, a byte with the
            // dimension count and a low/high 16-bit bound pair per dimension, followed by the
            // element entry written by the switch below. Example: Array[1..3, 0..9] of INT gives
            // ARRAY, section, 2, 1, 3, 0, 9, then INT, section.
            if (dataType.IsArray)
            {
                WriteHeader(TypeClass.ARRAY, section, hasValue);

                IDimension[] dims = dataType.ArrayDimensions;
                m_TypeListWriter.Write((byte)dims.Length);

                foreach (IDimension dim in dims)
                {
                    m_TypeListWriter.Write((short)dim.LowerBound);
                    m_TypeListWriter.Write((short)dim.UpperBound);
                }
            }

            switch (dataType.Kind)
            {
                case Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.SimpleType:
                    // Simple types are written with their base operand type by default.
                    TypeClass bop = dataType.BaseOperandType;

                    // IXSALOR-19679: Special treatment for DCS_Alarm parameter of type DCS_ALARM_HEADER of FB
                    // RESTORE_ALARM, so that the checksum of its parameter typelist matches the one of its TI counterpart.
                    if (dataType.IsType(TypeClass.DCS_ALARM))
                    {
                        // The operand type is used instead only when the parent's library block
                        // reference has the version in s_DcsAlarmHeader; a parent without a
                        // library reference keeps the base type.
                        var declOfParent = item.Parent.TypeData;
                        PlcLibElementVersionId? versionGuid = declOfParent.LibBlockRef?.VersionGuid;
                        if ((versionGuid.HasValue) && (versionGuid == s_DcsAlarmHeader))
                        {
                            bop = dataType.OperandType;
                        }
                    }

                    // For array elements the value flag stays on the ARRAY header, so the element
                    // header is always written without it.
                    WriteHeader(bop, section, hasValue && !dataType.IsArray);
                    // Strings append their maximum length as one byte; the test uses the operand
                    // type, not the possibly mapped base type.
                    if (op == TypeClass.STRING)
                    {
                        m_TypeListWriter.Write((byte)dataType.MaxStringLength);
                    }

                    break;
                
                case Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Struct:
                    WriteStructItem(item, section, hasValue, dataType.IsArray);
                    break;

                // Multi-instances use their members when the view already holds them. Otherwise
                // the declaration of the external type is looked up and a fresh view is built with
                // the same view elements as the top-level one. If no declaration is found, nothing
                // is written for the member.
                case Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.MultiInstance:
                {
                    // IXSALOR-23179 Process children even if multi-instance is still unresolved.
                    if (item.ChildrenCount > 0)
                    {
                        WriteStructItem(item, section, hasValue, dataType.IsArray);
                    }
                    else
                    {
                        IDeclaration decl = Utilities.GetDeclaration(dataType.GetExternalType());
                        if (decl != null)
                        {
                            MemberDataView dataView = Utilities.CreateDataView(decl, ViewElements.DirExpansion |
                                ViewElements.Datatype | ViewElements.Value | ViewElements.Structured | ViewElements.ZerodepthOrVisible |
                                ViewElements.TypeParams | ViewElements.TypeParamsDefTypeDataDot |
                                ViewElements.DistinctionTreeBased | ViewElements.TypeParamsField | ViewElements.Capabilities);
                            WriteStructItem(dataView, section, hasValue, dataType.IsArray);
                        }
                    }

                    break;
                }

                case Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.SmartPointer:
                    {
                        // Smart pointer entries have no section byte: just the operand byte and
                        // the 16-bit block number of the current runtime id, then a struct header
                        // and members with the value flag off.
                        m_TypeListWriter.Write((byte)op);
                        RId2 rid = dataType.GetCurrentRId();
                        m_TypeListWriter.Write((short)rid.BlockNumber);
                        WriteStructItem(item, section, false, false); // IXSALOR-23092 ASSB(S)
                        break;
                    }

                // Bulk types, methods and any other kind add no element entry.
                case Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.BulkType: // IXSALOR-23451 No ASSB(S) entry for Blackboxes
                case Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Method: // IXSALOR-24795 No ASSB(S) entry for methods
                default:
                    break;
            }
        }

        /// <summary>
        /// For instance and global data blocks the whole static section is wrapped in one struct
        /// whose header counts the static members; other families get no enclosing entry.
        /// </summary>
        private void WriteStartSequenceForSomeDBTypes(IMemberView view)
        {
            switch (m_Declaration.BlockTypeFamily)
            {
                case DOLInternal.Block.BlockTypeFamily.InstanceDataBlock:
                case DOLInternal.Block.BlockTypeFamily.GlobalDataBlock:
                    {
                        int statChildCount = MemberViewUtils.GetSection(view, DOLExternal.Section.AK_VAR_STAT, true).ChildrenCount;

                        WriteStructHeader(statChildCount, DOLExternal.Section.AK_VAR_STAT);
                        break;
                    }
            }
        }

        /// <summary>
        /// Writes a STRUCT header followed by the member count: counts up to 253 take one byte,
        /// larger ones the marker 0xFF plus a 16-bit count. Example: 10 gives 0x0A; 300 gives 0xFF,
        /// 0x2C, 0x01, since BinaryWriter writes little-endian.
        /// </summary>
        private void WriteStructHeader(int childCount, DOLExternal.Section section, bool initFlag = false)
        {
            WriteHeader(TypeClass.STRUCT, section, initFlag);

            if (childCount < s_MaxSmallArrayElementCount)
            {
                // small Struct
                m_TypeListWriter.Write((byte)childCount);
                return;
            }

            // big Struct
            m_TypeListWriter.Write((byte)0xFF);
            m_TypeListWriter.Write((short)childCount);
        }

        /// <summary>
        /// Each header is two bytes: the operand type and a section byte whose low three bits hold
        /// the section and whose bit 3 holds the value flag. Example: section value 5 with a value
        /// gives 13; a section value of 10 would be masked to 2.
        /// </summary>
        private void WriteHeader(TypeClass op, DOLExternal.Section section, bool hasValue = false)
        {
            m_TypeListWriter.Write((byte)op);

            // bits 0..2: section
            byte sect = (byte)((byte)section & 7);

            // bit 3: has a value in the buffer
            if (hasValue)
            {
                sect |= 8;
            }

            m_TypeListWriter.Write(sect);
        }

        /// <summary>
        /// Writes a struct header with the member count and then the members. The count is fixed
        /// before any member is written, and the member loop does not adjust it.
        /// </summary>
        private void WriteStructItem(IMemberContainer item, DOLExternal.Section section, bool initFlag = false, bool isArrayOfStruct = false)
        {
            ITypeData dataType = item.TypeData;
            int childCount = 0;

            // For a multi-instance, the count sums the member counts of each child and adds one
            // for every multi-instance member of a child in the static section.
            if (dataType.IsMultiInstance)
            {
                foreach (var child in item)
                {
                    childCount += child.ChildrenCount;

                    // One-level recursion: Count smart pointers hidden within structs,
                    // e.g. STAT struct { PI: #SP.DINT; }
                    if (child.Section == DOLExternal.Section.AK_VAR_STAT)
                    {
                        foreach (var innerChild in child)
                        {
                            if (innerChild.TypeData.IsMultiInstance)
                            {
                                childCount++;
                            }
                        }
                    }
                }
            }
            else
            {
                // An array of struct is described by its first element only, so the code descends
                // to Children[0]; a view is already at member level and is left as is. The flag
                // passed down depends on whether the array's own type is a plain struct, and it
                // keeps values from being written for the element's members.
                if (isArrayOfStruct && (!(item is IMemberView)))
                {
                    item = item.Children[0]; // IXSALOR-13799 S7-1200 ASSB(T/E/A): struct elements of array of struct are missing
                    isArrayOfStruct = TypeDataUtilities.IsPlainStruct(dataType);
                }

                childCount = item.ChildrenCount;
            }

            WriteStructHeader(childCount, section, initFlag);

            // An empty struct is just the header with count 0.
            if (childCount > 0)
            {
                WriteAsSSBItems(item, section, isArrayOfStruct);
            }
        }

        /// <summary>
        /// If some interface item has a default value, this method insert the value command into 
        /// the value section/block of the type list in the as ssb for the item
        /// </summary>
        /// <param name="item">interface item to check if it has a default value</param>
        private bool WriteValue(IMember item)
        {
            // Returns true only when bytes were appended to the value buffer; callers turn that
            // into the value flag of the member's header.
            ITypeData dataType = item.TypeData;

            // Arrays get values only when their elements are of a simple type.
            if (dataType.IsArray)
            {
                return dataType.Kind == Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.SimpleType && WriteArrayValues(item);
            }

            // BOOL values are written only when true, as the single byte 1; false counts as the
            // default and writes nothing. Text that is not a boolean literal is converted to bytes
            // and accepted only if it yields exactly one byte equal to 1.
            if (dataType.IsType(TypeClass.BOOL))
            {
                Value currentValue = ValueUtilities.GetValueForAsSSB(item);
                if (currentValue == null)
                {
                    return false;
                }

                if (!bool.TryParse(currentValue.DisplayText, out var value))
                {
                    byte[] valueBuffer = ValueUtilities.GetValueBuffer(Utilities.GetDeclaration(item), dataType, currentValue.DisplayText);
                    if ((valueBuffer == null) || (valueBuffer.Length != 1) || (valueBuffer[0] != 0x01))
                    {
                        return false;
                    }
                }
                else if (!value)
                {
                    return false;
                }

                m_ValueWriter.Write((byte)1); // IXSALOR-22745 Always "1" if value is true.
                return true;
            }

            // Other types need a known type default to compare against, and they are skipped when
            // their operand type was mapped to a different base type.
            if ((dataType.TypeDefaultValue == null) || (dataType.OperandType != dataType.BaseOperandType))
            {
                // IXSALOR-25220 Also no (T) if byte operand after mapping, see IXSALOR-28400
                return false;
            }

            byte[] initialValue = GetInitialValue(item);
            if (initialValue == null)
            {
                return false;
            }

            m_ValueWriter.Write(initialValue);
            return true;
        }

        /// <summary>
        /// Returns the encoded user start value, or null in these cases: there is none, it is a
        /// bulk value, it is empty, it equals the type default text ignoring case, either text
        /// fails to encode, or both encode to identical bytes. So a value spelled differently from
        /// the default but encoding to the same bytes is still left out.
        /// </summary>
        private static byte[] GetInitialValue(IMember item)
        {
            string userInitialValue = null;
            Value value = ValueUtilities.GetValueForAsSSB(item);
            if (value != null)
            {
                if (value.IsBulkValue)
                {
                    return null;
                }

                userInitialValue = value.GetStringValue();
            }

            ITypeData dataType = item.TypeData;
            if (string.IsNullOrEmpty(userInitialValue) || (userInitialValue.Equals(dataType.TypeDefaultValue, StringComparison.OrdinalIgnoreCase)))
            {
                return null;
            }

            IDeclaration decl = Utilities.GetDeclaration(item);

            byte[] userBuffer = ValueUtilities.GetValueBuffer(decl, dataType, userInitialValue);
            if (userBuffer == null)
            {
                return null;
            }

            byte[] defaultBuffer = ValueUtilities.GetValueBuffer(decl, dataType, dataType.TypeDefaultValue);
            if (defaultBuffer == null)
            {
                return null;
            }

            // IXSALOR-22439 Values differing from the default one are actually written to the ASSB.
            if (userBuffer.Length != defaultBuffer.Length || !userBuffer.SequenceEqual(defaultBuffer))
            {
                return userBuffer;
            }

            return null;
        }

        /// <summary>
        /// Writes array start values and returns true, or returns false without writing when the
        /// value is a bulk value or no initial values are available. Lists of more than 254 entries
        /// go through the chunked encoding.
        /// </summary>
        private bool WriteArrayValues(IMember item)
        {
            List<ValueUtilities.ArrayInitialValues> arrayInitialValues;

            // IXSALOR-23451 No ASSB(T) entry for Blackboxes.
            Value value = ValueUtilities.GetValueForAsSSB(item);
            if ((value != null) && value.IsBulkValue)
            {
                arrayInitialValues = null;
            }
            else
            {
                arrayInitialValues =
                    ValueUtilities.IsInitialArrayValuesAvailable(item, constantHandling: false);
            }

            if ((arrayInitialValues == null) || (arrayInitialValues.Count == 0))
            {
                return false;
            }

            if (arrayInitialValues.Count > s_MaxSmallArrayElementCount)
            {
                CreateInitialValueCodeForBigArrays(item.TypeData, arrayInitialValues);
            }
            else
            {
                CreateInitialValueCodeForArrays(item.TypeData, arrayInitialValues);
            }

            return true;
        }

        /// <summary>
        /// Encodes one nesting level: a 16-bit entry count, then the entries in order. Runs of
        /// consecutive simple entries are grouped into one simple block, while a nested entry is
        /// written as byte 1, its 16-bit multiplicator and a recursive encoding of its children.
        /// Example: entries s1, s2, n3, s4 give count 4, a block with s1 and s2, then 1, n3's
        /// multiplicator and n3's children, then a block with s4.
        /// </summary>
        private void CreateInitialValueCodeForArrays(
            ITypeData arrayDataType,
            IList<ValueUtilities.ArrayInitialValues> values)
        {
            int count = values.Count;
            m_ValueWriter.Write((short)(count));
            List<ValueUtilities.ArrayInitialValues> simpleCodingChildren = new List<ValueUtilities.ArrayInitialValues>();
            foreach (ValueUtilities.ArrayInitialValues currentValue in values)
            {
                if (!currentValue.SimpleCoding && currentValue.Children != null)  // Array Initial Value
                {
                    // Pending simple entries are flushed before the nested one so that the
                    // original order is kept.
                    if (simpleCodingChildren.Count > 0)
                    {
                        WriteSimpleCodingParts(arrayDataType, simpleCodingChildren); // write all simpleCodingChildren 
                        simpleCodingChildren.Clear();
                    }

                    m_ValueWriter.Write((byte)1); // array = true;
                    m_ValueWriter.Write((short)(currentValue.Multiplicator));
                    CreateInitialValueCodeForArrays(arrayDataType, currentValue.Children);
                }
                else // collect Simple Coding info for children
                {
                    simpleCodingChildren.Add(currentValue);
                }
            }

            // Flushes any trailing run of simple entries.
            if (simpleCodingChildren.Count > 0)
            {
                WriteSimpleCodingParts(arrayDataType, simpleCodingChildren); // write all simpleCodingChildren 
                simpleCodingChildren.Clear();
            }
        }

        /// <summary>
        /// Encodes more than 254 entries as a 16-bit chunk count followed by one nested entry per
        /// chunk: byte 1, multiplicator 1, the chunk's 16-bit entry count, and a single simple
        /// block holding the chunk. Every entry is written through the simple path here.
        /// </summary>
        private void CreateInitialValueCodeForBigArrays(
            ITypeData arrayDataType,
            List<ValueUtilities.ArrayInitialValues> values)
        {
            List<List<ValueUtilities.ArrayInitialValues>> splittedValues =
                SplitArrayInitialValueCodingParts(values);

            int count = splittedValues.Count;
            m_ValueWriter.Write((short)(count));

            foreach (List<ValueUtilities.ArrayInitialValues> simpleCoding in splittedValues)
            {
                m_ValueWriter.Write((byte)1); // array = true;
                m_ValueWriter.Write((short)1);
                m_ValueWriter.Write((short)(simpleCoding.Count));

                if (simpleCoding.Count > 0)
                {
                    WriteSimpleCodingParts(arrayDataType, simpleCoding); // write all simpleCodingChildren 
                }
            }
        }

        /// <summary>
        /// A simple block is byte 0, a one-byte entry count, then per entry its 16-bit
        /// multiplicator and the parsed value.
        /// </summary>
        private void WriteSimpleCodingParts(
            ITypeData arrayDataType,
            List<ValueUtilities.ArrayInitialValues> values)
        {
            TypeClass op = arrayDataType.OperandType;
            m_ValueWriter.Write((byte)0); // array = false;
            m_ValueWriter.Write((byte)(values.Count));

            foreach (ValueUtilities.ArrayInitialValues currentValue in values)
            {
                m_ValueWriter.Write((short)(currentValue.Multiplicator));
                IInitInfo info = ValueUtilities.GetParsedValue(m_Declaration, arrayDataType, currentValue.InitialValue);
                if (info == null) // the value could not be parsed
                {
                    return;
                }

                // BOOL elements use BinaryWriter.Write(bool), which writes one byte; other types
                // write the encoded buffer of the parsed value.
                if (op == TypeClass.BOOL)
                {
                    m_ValueWriter.Write(info.BoolValue);
                }
                else
                {
                    byte[] buffer = ValueUtilities.GetValueBuffer(arrayDataType, info); // uses currently externLanguage given from ArrayDataType
                    m_ValueWriter.Write(buffer);
                }
            }
        }

        /// <summary>
        /// Splits values into consecutive chunks of 254 entries, the last holding the rest; the
        /// chunk count is the rounded-up quotient. Example: 600 entries give 3 chunks of 254, 254
        /// and 92.
        /// </summary>
        private static List<List<ValueUtilities.ArrayInitialValues>> SplitArrayInitialValueCodingParts(List<ValueUtilities.ArrayInitialValues> values)
        {
            int start = 0;
            int length = values.Count;
            int count;
            if ((values.Count % s_MaxSmallArrayElementCount) != 0)
            {
                count = (values.Count / s_MaxSmallArrayElementCount) + 1;
            }
            else
            {
                count = (values.Count / s_MaxSmallArrayElementCount);
            }

            List<List<ValueUtilities.ArrayInitialValues>> result = new List<List<ValueUtilities.ArrayInitialValues>>();

            for (int i = 0; i < count; i++)
            {
                // take the next 254 ValueUtilities.ArrayInitialValues from the List<> values
                int remaining = length - start;
                
                List<ValueUtilities.ArrayInitialValues> newList = 
                    values.GetRange(start, remaining >= s_MaxSmallArrayElementCount ? s_MaxSmallArrayElementCount : remaining);
                
                result.Add(newList);
                start += s_MaxSmallArrayElementCount;
            }

            return result;
        }
    }
}
