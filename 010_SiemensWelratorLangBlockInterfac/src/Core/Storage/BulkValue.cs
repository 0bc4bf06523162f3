/*
 * Keeps block-interface member values that are whole arrays of raw bytes, and gives typed element
 * access to them. The non-generic BulkValue holds the bytes plus their operand type and
 * round-trips them through XML as a Base64 "v" attribute and a "BulkValueType" attribute.
 * BulkValueAccessFactory picks a BulkValue<T> for a one-dimensional Byte, Word or DWord array
 * member. That wrapper loads the member's stored BulkValue lazily and splits its bytes into T
 * elements. On every write it re-encodes the whole array and hands it back to the declaration's
 * value access.
 */
using System;
using System.Text;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Struct;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.TisServer;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Passes a null display text to the base, so its content lives only in the byte array;
    /// GetStringValue derives text from those bytes.
    /// </summary>
    internal sealed class BulkValue : Value
    {
        #region BulkValue

        public byte[] BulkValues
        {
            get { return m_BulkValues; }
        }

        public TypeClass BulkValueType
        {
            get { return m_OperandType; }
        }

        /// <summary>
        /// Takes the array as given, without copying; changeCount defaults to 0 for freshly built
        /// values.
        /// </summary>
        internal BulkValue(byte[] bulkValues, TypeClass opType, uint changeCount = 0) :
            base(ValueKind.BulkValue, null, changeCount)
        {
            m_BulkValues = bulkValues;
            m_OperandType = opType;
        }

        #endregion

        #region members

        private readonly byte[] m_BulkValues;
        private readonly TypeClass m_OperandType;

        #endregion

        #region Implementation of Value base class

        /// <summary>
        /// Erstellt ein neues <see cref="BulkValue"/> anhand der gegebenen Xml-Repräsentation.
        /// </summary>
        /// <param name="xr"><see cref="XmlReader"/> der die Xml-Repräsentation des <see cref="Value"/>-Objekts enthält.</param>
        /// <returns>Ein <see cref="BulkValue"/>-Objekt oder null, wenn kein Typ angegeben ist.</returns>
        public static Value Create(XmlReader xr)
        {
            var literal = xr.GetAttribute("BulkValueType");

            // A missing or empty type attribute yields null before the content attribute is looked
            // at.
            if (literal.IsEmpty())
            {
                return null;
            }

            var opType = literal.AsOperandType();

            var strValue = xr.GetAttribute("v");
            // The content is read from the "v" attribute as Base64; a missing or malformed
            // attribute makes FromBase64String throw.
            var values = Convert.FromBase64String(strValue);

            return new BulkValue(values, opType);
        }

        public override string GetStringValue()
        {
            if (m_BulkValues != null && m_BulkValues.Length > 0)
            {
                // ASCII decoding turns each byte into one character; bytes above 127 come out as
                // '?'.
                return Encoding.ASCII.GetString(m_BulkValues);
            }

            return string.Empty;
        }

        protected override void WriteAdditionalData(XmlWriter writer)
        {
            // Writes the same two attributes that Create reads back, so a written value can be
            // re-created from its XML.
            writer.WriteAttribute("v", Convert.ToBase64String(m_BulkValues));
            writer.WriteAttribute("BulkValueType", m_OperandType);
        }

        public override bool IsEqual(Value value)
        {
            // Reports inequality for every argument, including this instance itself.
            return false;
        }

        #endregion
    }

    internal static class BulkValueAccessFactory
    {
        public static IBulkValueAccess Create(IMember member)
        {
            var memberType = member.TypeData;

            // Only one-dimensional arrays qualify; a scalar (null dimensions) or a
            // multi-dimensional array gets no bulk access.
            var dimensions = memberType.ArrayDimensions;
            if (dimensions == null || dimensions.Length != 1)
                return null;

            var typeClass = memberType.OperandType;
            // Each operand type is paired with the element type of the same width: Byte to byte,
            // Word to ushort, DWord to uint. The as-casts in BulkValue<T> rely on this pairing,
            // and any other type returns null.
            switch (typeClass)
            {
                case TypeClass.Byte:
                    return new BulkValue<byte>(member, typeClass);
                case TypeClass.Word:
                    return new BulkValue<ushort>(member, typeClass);
                case TypeClass.DWord:
                    return new BulkValue<uint>(member, typeClass);
            }

            return null;
        }
    }

    /// <summary>
    /// Typed view on a member's stored bulk bytes; the element array is cached after the first
    /// successful load and is the copy the indexer edits.
    /// </summary>
    internal sealed class BulkValue<T> : IBulkValue<T>,
        IBulkValueAccess
    {
        #region constructor

        internal BulkValue(IMember member, TypeClass opType)
        {
            m_Member = member;
            m_OperandType = opType;
        }

        #endregion

        #region private members

        private readonly IMember m_Member;
        private readonly TypeClass m_OperandType;

        private T[] m_BulkValues;
        /// <summary>
        /// Loads on first use; when LoadBulkValue returns null the field stays null, so each later
        /// access tries to load again.
        /// </summary>
        private T[] BulkValues => m_BulkValues ?? (m_BulkValues = LoadBulkValue());

        #endregion

        #region IBulkValue<T>

        /// <summary>
        /// Reports 0 when the member has no stored bulk content.
        /// </summary>
        public int Length => BulkValues?.Length ?? 0;

        public T this[int index]
        {
            get { return BulkValues[index]; }
            set
            {
                BulkValues[index] = value;
                // Every single assignment re-encodes and stores the complete array, so setting n
                // elements through the indexer writes n times, while FillValues writes once.
                SaveBulkValue();
            }
        }

        void IBulkValue<T>.FillValues(T[] values)
        {
            // Null or empty input is ignored and leaves the stored content unchanged, so this
            // cannot clear the array.
            if (values == null || values.Length == 0)
                return;

            // The caller's array itself becomes the cache, so later changes the caller makes to it
            // show up here without being saved.
            m_BulkValues = values;
            SaveBulkValue();
        }

        T[] IBulkValue<T>.GetBulkValues()
        {
            return BulkValues;
        }

        private void SaveBulkValue()
        {
            // Quelle: GSDBulkValuesAccess::SetBulkValues
            byte[] byteValues;
            // For Word each ushort becomes 2 bytes and for DWord each uint 4 bytes, so 3 words
            // give a 6-byte buffer.
            switch (m_OperandType)
            {
                case TypeClass.Byte:
                    byteValues = (object) m_BulkValues as byte[];
                    break;

                case TypeClass.Word:
                    // The buffer is created the same way as in LoadBulkValue, so the byte order
                    // written matches the one read back.
                    var endianBuffer = EndianBuffer.CreateBuffer(true);
                    foreach (var item in (object) m_BulkValues as ushort[])
                        endianBuffer.WriteUInt16(item);
                    byteValues = endianBuffer.Buffer;
                    break;
                case TypeClass.DWord:
                    var endianBuffer2 = EndianBuffer.CreateBuffer(true);
                    foreach (var item in (object) m_BulkValues as uint[])
                        endianBuffer2.WriteUInt32(item);
                    byteValues = endianBuffer2.Buffer;
                    break;
                default:
                    throw new NotSupportedException();
            }

            IValuePartManager valueAccess = Utilities.GetDeclaration(m_Member).ValueAccess;
            // The bytes are stored under the member's id together with the operand type.
            valueAccess.SetBulkValue(m_Member.MemberID, byteValues, m_OperandType);
        }

        // Quelle: GSDBulkValuesAccess::GetBulkValues
        private T[] LoadBulkValue()
        {
            var bulkRootValue = m_Member.GetValueContent(ValueSource.BulkValue) as BulkValue;
            if (bulkRootValue == null || bulkRootValue.GetStringValue() == null)
            {
                return null;
            }

            var byteValues = bulkRootValue.BulkValues;
            switch (m_OperandType)
            {
                case TypeClass.Byte:
                    // Byte content is returned as the very array held by the stored BulkValue, so
                    // indexer writes change that array before SaveBulkValue stores it.
                    return (object) byteValues as T[];
                case TypeClass.Word:
                    var endianBuffer = EndianBuffer.CreateBuffer(true);
                    endianBuffer.Buffer = byteValues;

                    // Integer division drops trailing bytes that do not fill a whole element: 5
                    // bytes give 2 ushort values and the fifth byte is ignored.
                    var count = byteValues.Length / 2;
                    var ushortValues = new ushort[count];
                    for (var i = 0; i < count; i++)
                        ushortValues[i] = endianBuffer.ReadUInt16();

                    return (object) ushortValues as T[];
                case TypeClass.DWord:
                    var endianBuffer2 = EndianBuffer.CreateBuffer(true);
                    endianBuffer2.Buffer = byteValues;

                    var count2 = byteValues.Length / 4;
                    var uintValues = new uint[count2];
                    for (var i = 0; i < count2; i++)
                        uintValues[i] = endianBuffer2.ReadUInt32();

                    return (object) uintValues as T[];
            }

            throw new NotSupportedException();
        }

        #endregion

        #region BulkValueContainer

        Value IBulkValueAccess.GetElement(int index)
        {
            // Indexes past the end give null instead of throwing.
            if (Length <= index)
                return null;

            // Formats the element as an uppercase hex literal with the IEC 61131-3 16# prefix; for
            // example a Word value 4660 becomes "16#1234".
            var strValue = $"16#{this[index]:X}";
            return new LiteralValue(strValue);
        }

        #endregion
    }
}
