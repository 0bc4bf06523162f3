/*
 * Holds one parsed initial value for a PLC block variable: a typed scalar in a 64-bit value
 * struct, one shared object slot, a link to the next value in a comma-separated list, and repeat
 * and format data. DataType and the format settings decide how the typed accessors read the value
 * struct. CreateByteBufferOfValue turns the value into bytes by base type, and the static
 * ValueFormatter turns those bytes into display text, using the mnemonic set by the disposable
 * MnemonicForValueString scope. Equals and GetHashCode compare either the bytes of the shared slot
 * or the numeric value, depending on the type. Set DataType, ConstantFormat and
 * ConstantFormatFlags before reading typed values, because each of them changes how later reads
 * are interpreted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.ValueFormatting;

using System.Runtime.InteropServices;
using System.Text;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public sealed class ParserInitInfo : IInitInfo, IEquatable<IInitInfo>
    {   
        /// <summary>
        /// One formatter serves every instance. It reads the current mnemonic through the nested
        /// provider each time it formats, so a mnemonic scope that is active at format time decides
        /// the output.
        /// </summary>
        private static readonly IValueFormatter s_ValueFormatter =
            new ValueFormatter(new MnemonicProvider());

        /// <summary>
        /// This is static and mutable state, shared by all instances and all threads.
        /// MnemonicForValueString changes it and MnemonicProvider reads it.
        /// </summary>
        private static Mnemonic s_Mnemonic = Mnemonic.GLOBAL;

        #region Private member variables

        /// <summary>
        /// The type starts as Void. It selects how the accessors, CreateByteBufferOfValue, Equals
        /// and GetHashCode read m_Value and the shared slot.
        /// </summary>
        private TypeClass m_DataType = TypeClass.Void;
        private ushort m_Repeat = 0;
        /// <summary>
        /// Every scalar accessor reads and writes this struct through a member that fits its own
        /// type. Which member is meaningful depends on DataType.
        /// </summary>
        private ParserAll64Bit m_Value;
        /// <summary>
        /// One slot serves several roles: string or char byte arrays, pointer, any and date
        /// structs, a child sub-chain, symbolic constant text and NamedValueAccess. Assigning
        /// through any of those properties replaces whatever the slot held before.
        /// </summary>
        private object m_StringOrStructOrNewChain;
        /// <summary>
        /// This links to the next value of the same list. ToString follows it, but Equals and
        /// GetHashCode never read it.
        /// </summary>
        private IInitInfo m_Next;

        private Format m_ConstantFormat;
        private FormatFlags m_ConstantFormatFlags;
        /// <summary>
        /// When this is set, it takes priority over every other source of the display text in
        /// GetValueString.
        /// </summary>
        private string m_ErrString;
        /// <summary>
        /// When set, this text replaces the numeric Repeat as the repeat factor in the display of a
        /// repeated sub-chain.
        /// </summary>
        private string m_RepeatSymbolicConstantString;
        private bool m_NullPointer;
        private bool m_StrEncondingFailed;
        private bool m_HasInvalidChar;
        #endregion

        public TypeClass DataType
        {
            get { return m_DataType; }
            set { m_DataType = value; }
        }

        public bool BoolValue
        {
            get { return m_Value.BoolVal; }
            set { m_Value.BoolVal = value; }
        }

        public byte ByteValue
        {
            get { return m_Value.ByteVal; }
            set { m_Value.ByteVal = value; }
        }

        public sbyte SIntValue
        {
            get { return (sbyte)m_Value.ByteVal; }
            set { m_Value.ByteVal = (byte)value; }
        }

        public byte USIntValue
        {
            get { return m_Value.ByteVal; }
            set { m_Value.ByteVal = value; }
        }

        public char CharValue
        {
            get { return m_Value.CharVal; }
            set { m_Value.CharVal = value; }
        }

        public UInt16 WordVal
        {
            get { return m_Value.UShortVal; }
            set { m_Value.UShortVal = value; }
        }

        public UInt16 UIntVal
        {
            get { return m_Value.UShortVal; }
            set { m_Value.UShortVal = value; }
        }

        public short S7IntVal
        {
            get
            {
                // Sint keeps only the low byte and sign-extends it. For example, ShortVal 0x00FF
                // reads as -1.
                if (m_DataType == TypeClass.Sint)
                {
                    return (sbyte)m_Value.ShortVal;
                }
                return m_Value.ShortVal;

            }
            set { m_Value.ShortVal = value; }
        }

        public float RealVal
        {
            get
            {
                // BigEndian considered
                if ((this.ConstantFormatFlags & FormatFlags.Real32Format) != 0)
                {
                    return m_Value.FloatVal_32BitMode;
                }
                if (((DataType != TypeClass.LReal) && (DataType != TypeClass.Real)) ||
                      ((DataType == TypeClass.Real) && (this.ConstantFormat.HasFlag(Format.Float32hex))))
                {
                    return m_Value.FloatVal_32BitMode;
                }
                return m_Value.FloatVal;
            }
            set
            {
                // The setter checks only the Real32Format flag. Real or LReal without that flag
                // writes FloatVal, even in cases where the getter would read the 32-bit member.
                if ((this.ConstantFormatFlags & FormatFlags.Real32Format) != 0)
                {
                    m_Value.FloatVal_32BitMode = value;
                }
                else
                {
                    m_Value.FloatVal = value;
                }
            }
        }

        public double LRealVal
        {
            get { return m_Value.DoubleVal; }
            set { m_Value.DoubleVal = value; }
        }

        public long LIntVal
        {
            get
            {
                // The stored value is narrowed by type and then sign-extended. Sint keeps 8 bits,
                // while Int and Dint keep 32 bits. For example, Int64Val 0xFFFFFFFF under Dint
                // reads as -1.
                if (m_DataType == TypeClass.Sint)
                {
                    return (sbyte)m_Value.Int64Val;
                }
                if (m_DataType == TypeClass.Int || m_DataType == TypeClass.Dint)
                {
                    return (int)m_Value.Int64Val;
                }
                return m_Value.Int64Val;
            }
            set { m_Value.Int64Val = value; }
        }

        public UInt64 ULIntVal
        {
            get
            {
                // For String and WString, the value comes from the character bytes in StringVal,
                // not from m_Value.
                if (DataType == TypeClass.String || DataType == TypeClass.WString)
                {
                    byte[] stringBytes = StringVal;
                    if (stringBytes != null)
                    {
                        int length = stringBytes.Length;
                        UInt64 result = 0;
                        int offset = 0;

                        // WString arrays have a 4-byte header, so the first payload byte is at
                        // index 4. String arrays have a 2-byte header, so their first payload byte
                        // is at index 2.
                        if (DataType == TypeClass.WString)
                        {
                            offset = 2; // skip the 2-byte maximum size and 2-byte actual size at the beginning
                        }

                        // The length computed here is the number of payload bytes after the
                        // header, not a character count. The payload is packed big-endian, with
                        // the first byte most significant. For example, String bytes {m, 2, 0x41,
                        // 0x42} give length 2 and 0x4142 = 16706.
                        length = (DataType == TypeClass.String ? length - 2 : length - 4);  // Strings are backed
                                                                                            // with bytes, WStrings are
                                                                                            // backed with 2-byte pairs

                        switch (length)
                        {
                            case 0:
                                result = 0;
                                break;
                            case 1:
                                result = stringBytes[2 + offset];
                                break;
                            case 2:
                                result = (UInt64)((stringBytes[2 + offset] << 8) + stringBytes[3 + offset]);
                                break;
                            case 3:
                                result = (UInt64)((stringBytes[2 + offset] << 16) + (stringBytes[3 + offset] << 8) + stringBytes[4 + offset]);
                                break;
                            case 4:
                                // The int sum can turn negative once bit 31 is set, and going
                                // through UInt32 avoids sign extension into the upper 32 bits.
                                result = (UInt64)(UInt32)((stringBytes[2 + offset] << 24) + (stringBytes[3 + offset] << 16) + (stringBytes[4 + offset] << 8) + stringBytes[5 + offset]);
                                break;
                            case 5:
                                // Each byte is widened to UInt64 before shifting, because an int
                                // shift by 32 or more would wrap the shift count and lose the high
                                // bytes.
                                result = (UInt64)(((UInt64)stringBytes[2 + offset] << 32) + ((UInt64)stringBytes[3 + offset] << 24) + ((UInt64)stringBytes[4 + offset] << 16) + ((UInt64)stringBytes[5 + offset] << 8) + (UInt64)stringBytes[6 + offset]);
                                break;
                            case 6:
                                result = (UInt64)(((UInt64)stringBytes[2 + offset] << 40) + ((UInt64)stringBytes[3 + offset] << 32) + ((UInt64)stringBytes[4 + offset] << 24) + ((UInt64)stringBytes[5 + offset] << 16) + ((UInt64)stringBytes[6 + offset] << 8) + (UInt64)stringBytes[7 + offset]);
                                break;
                            case 7:
                                result = (UInt64)(((UInt64)stringBytes[2 + offset] << 48) + ((UInt64)stringBytes[3 + offset] << 40) + ((UInt64)stringBytes[4 + offset] << 32) + ((UInt64)stringBytes[5 + offset] << 24) + ((UInt64)stringBytes[6 + offset] << 16) + ((UInt64)stringBytes[7 + offset] << 8) + stringBytes[8 + offset]);
                                break;
                            case 8:
                                result = (UInt64)(((UInt64)stringBytes[2 + offset] << 56) + ((UInt64)stringBytes[3 + offset] << 48) + ((UInt64)stringBytes[4 + offset] << 40) + ((UInt64)stringBytes[5 + offset] << 32) + ((UInt64)stringBytes[6 + offset] << 24) + ((UInt64)stringBytes[7 + offset] << 16) + ((UInt64)stringBytes[8 + offset] << 8) + stringBytes[9 + offset]);
                                break;
                        }
                        // Payloads longer than 8 bytes cannot fit, so those fall through to the
                        // raw Uint64Val.
                        if (length <= 8)
                        {
                            return result;
                        }
                    }
                }
                return m_Value.Uint64Val;
            }
            set { m_Value.Uint64Val = value; }
        }

        public UInt64 LWordVal
        {
            get { return m_Value.Uint64Val; }
            set { m_Value.Uint64Val = value; }
        }

        public int DintVal
        {
            get
            {
                if (m_DataType == TypeClass.Sint)
                {
                    return (sbyte)m_Value.IntVal;
                }
                return m_Value.IntVal;
            }
            set { m_Value.IntVal = value; }
        }

        public UInt32 UDintVal
        {
            get
            {
                // This works the same way as ULIntVal's string packing, but stops at 4 payload
                // bytes. Longer strings fall back to UIntVal.
                if (DataType == TypeClass.String || DataType == TypeClass.WString)
                {
                    byte[] stringBytes = StringVal;
                    if (stringBytes != null)
                    {
                        int length = stringBytes.Length;
                        UInt32 result = 0;
                        int offset = 0;

                        if (DataType == TypeClass.WString)
                        {
                            offset = 2; // skip the 2-byte maximum size and 2-byte actual size at the beginning
                        }

                        length = (DataType == TypeClass.String ? length - 2 : length - 4);  // Strings are backed
                                                                                            // with bytes, WStrings are
                                                                                            // backed with 2-byte pairs

                        switch (length)
                        {
                            case 0:
                                result = 0;
                                break;
                            case 1:
                                result = stringBytes[2 + offset];
                                break;
                            case 2:
                                result = (UInt32)((stringBytes[2 + offset] << 8) + stringBytes[3 + offset]);
                                break;
                            case 3:
                                result = (UInt32)((stringBytes[2 + offset] << 16) + (stringBytes[3 + offset] << 8) + stringBytes[4 + offset]);
                                break;
                            case 4:
                                // The int sum is reinterpreted as UInt32 in the default unchecked
                                // context, so a first byte of 0x80 or more keeps its bit pattern.
                                result = (UInt32)((stringBytes[2 + offset] << 24) + (stringBytes[3 + offset] << 16) + (stringBytes[4 + offset] << 8) + stringBytes[5 + offset]);
                                break;
                        }
                        if (length <= 4)
                        {
                            return result;
                        }
                    }
                }
                return m_Value.UIntVal;
            }
            set { m_Value.UIntVal = value; }
        }

        public UInt32 DwordVal
        {
            get { return m_Value.UIntVal; }
            set { m_Value.UIntVal = value; }
        }

        public UInt32 DwordValUntyped
        {
            get { return m_Value.UIntVal; }
            set { m_Value.UIntVal = value; }
        }

        public S7Pointer PointerVal
        {
            get
            {
                // this "if" section is currently needed because there's a bug somewhere
                // SLATEST-13195: general pointer: Initialization project shows value "P#0.0" but parser sets a value = null 
                if (m_StringOrStructOrNewChain == null)
                {
                    if (HWOperandTypeMapping.HWTypeToBaseType(DataType) == TypeClass.DBpt)
                    {
                        m_StringOrStructOrNewChain = new S7Pointer();
                    }
                }
                // If the slot holds another kind of object, for example a byte array, this cast
                // throws InvalidCastException.
                return (S7Pointer)m_StringOrStructOrNewChain;
            }
            set
            {
                m_StringOrStructOrNewChain = value;
            }
        }

        public S7Any AnyVal
        {
            get
            {
                // this "if" section is currently needed because there's a bug somewhere
                // SLATEST-13195: general pointer: Initialization project shows value "P#0.0" but parser sets a value = null 
                if (m_StringOrStructOrNewChain == null)
                {
                    // This follows the same lazy default as PointerVal, gated on the base type
                    // Any.
                    if (HWOperandTypeMapping.HWTypeToBaseType(DataType) == TypeClass.Any)
                    {
                        m_StringOrStructOrNewChain = new S7Any();
                    }
                }
                return (S7Any)m_StringOrStructOrNewChain;
            }
            set
            {
                m_StringOrStructOrNewChain = value;
            }
        }

        public S7DateTime DateAndTimeVal
        {
            get
            {
                // this "if" section is currently needed because there's a bug somewhere
                // SLATEST-13195: general pointer: Initialization project shows value "P#0.0" but parser sets a value = null 
                if (m_StringOrStructOrNewChain == null)
                {
                    // A default date-and-time value is created and stored only when the slot is
                    // empty and DataType is exactly DateAndTime.
                    if (DataType == TypeClass.DateAndTime)
                    {
                        m_StringOrStructOrNewChain = new S7DateTime();
                    }
                }
                return (S7DateTime)m_StringOrStructOrNewChain;
            }
            set
            {
                m_StringOrStructOrNewChain = value;
            }
        }

        public S7DateLTime DateAndLTimeVal
        {
            get
            {
                // this "if" section is currently needed because there's a bug somewhere
                // SLATEST-13195: general pointer: Initialization project shows value "P#0.0" but parser sets a value = null 
                if (m_StringOrStructOrNewChain == null)
                {
                    // A default date-and-ltime value is created and stored only when the slot is
                    // empty and DataType is exactly DateAndLTime.
                    if (DataType == TypeClass.DateAndLTime)
                    {
                        m_StringOrStructOrNewChain = new S7DateLTime();
                    }
                }
                return (S7DateLTime)m_StringOrStructOrNewChain;
            }
            set
            {
                m_StringOrStructOrNewChain = value;
            }
        }

        /// <summary>
        /// This exposes the raw slot without any cast or lazy creation.
        /// </summary>
        public object StringOrStructOrNewChain
        {
            get { return m_StringOrStructOrNewChain; }
        }

        public byte[] StringVal
        {
            get
            {
                // The getter builds a default layout only when the slot is empty. Types other than
                // Char, WChar, String and WString leave it null.
                if (m_StringOrStructOrNewChain == null)
                {
                    byte[] arr = null;

                    if (m_DataType == TypeClass.Char)
                    {
                        // The Char layout is max length, actual length, the character, then a
                        // trailing 0, which makes 4 bytes. The setter below accepts this layout.
                        arr = new byte[] { 0x01,                            // appendStringLength maximum
                                           0x01,                            // appendStringLength
                                           (byte)m_Value.CharVal,           // value
                                           0x00
                                         };
                    }
                    else if (m_DataType == TypeClass.WChar)
                    {
                        // WChar uses 2-byte big-endian max and actual lengths, then the character
                        // big-endian. For example, 'A' gives {0,1,0,1,0x00,0x41}.
                        arr = new byte[] { 0x00,                            // appendStringLength maximum
                                           0x01,                            // appendStringLength maximum
                                           0x00,                            // appendStringLength
                                           0x01,                            // appendStringLength
                                           (byte)(m_Value.CharVal >> 8),    // value
                                           (byte)(m_Value.CharVal & 0xff)   // value
                                         };
                    }
                    else if (m_DataType == TypeClass.String)
                    {
                        // An empty String is a max length of 0 and an actual length of 0, with no
                        // characters.
                        arr = new byte[] { 0, 0 };
                    }
                    else if (m_DataType == TypeClass.WString)
                    {
                        arr = new byte[] { 0, 0, 0, 0 };
                    }

                    // The built array stays in the slot. A later CharValue assignment does not
                    // rebuild it, but assigning StringVal does update CharValue.
                    m_StringOrStructOrNewChain = arr;
                }
                // If the slot holds a non-array, such as symbolic text or a struct, this cast
                // throws InvalidCastException.
                return (byte[])m_StringOrStructOrNewChain;
            }
            set 
            {
                // Char and WChar keep CharVal in step with the assigned array. Any length other
                // than the expected 3 or 4 bytes for Char, or 6 bytes for WChar, sets CharVal to 0.
                if (value != null)
                {
                    if (m_DataType == TypeClass.Char)
                    {
                        // The character is read from index 2, which comes after the two length
                        // bytes.
                        m_Value.CharVal = (value.Length == 3 || value.Length == 4) ? (char)value[2] : (char)0;
                    }
                    if (m_DataType == TypeClass.WChar)
                    {
                        // The big-endian character is read from indexes 4 and 5, which come after
                        // the 4-byte header.
                        m_Value.CharVal = value.Length == 6 ? (char)((value[4] << 8) + value[5]) : (char)0;
                    }
                }
                m_StringOrStructOrNewChain = value; 
            }
        }

        /// <summary>
        /// This is the raw 64-bit view used by Equals and GetHashCode for numeric types, without
        /// the string packing that ULIntVal applies.
        /// </summary>
        public ulong Value64
        {
            get { return m_Value.Uint64Val; }
            set { m_Value.Uint64Val = value; }
        }

        #region Subvalues

        public IInitInfo SubChain
        {
            // The cast throws InvalidCastException when the slot holds another kind of object, and
            // returns null when the slot is empty.
            get { return (ParserInitInfo)m_StringOrStructOrNewChain; }
            set { m_StringOrStructOrNewChain = value; }
        }

        /// <summary>
        /// NoSubChain means this node carries a scalar. The other values make GetValueString render
        /// the child chain instead of the value.
        /// </summary>
        public InitInfoSubChainType SubChainType { get; set; }
        #endregion

        public IInitInfo Next
        {
            get
            {
                return m_Next;
            }
            set
            {
                m_Next = value;
            }
        }

        public UInt16 Repeat
        {
            get { return m_Repeat; }
            set { m_Repeat = value; }
        }
        public string RepeatSymbolicConstantString
        {
            get { return m_RepeatSymbolicConstantString; }
            set { m_RepeatSymbolicConstantString = value; }
        }

        public string StructMemberName { get; set; }

        public string ValueString
        {
            // The text is recomputed on every read from the current state and the current
            // mnemonic.
            get { return GetValueString(); }
        }

        public IValueReader GetValueReader()
        {
            // The reader wraps a fresh buffer from CreateByteBufferOfValue. Types without a byte
            // form give an empty buffer.
            return new ByteBufferValueReader(CreateByteBufferOfValue()) {};
        }

        //Used for syntactically incorrect strings
        public string SymbolicConstantString
        {
            // This returns null whenever the slot holds anything other than a string.
            get { return m_StringOrStructOrNewChain as string; }
            set { m_StringOrStructOrNewChain = value; }
        }

        public Format ConstantFormat
        {
            get { return m_ConstantFormat; }
            set { m_ConstantFormat = value; }
        }

        public FormatFlags ConstantFormatFlags
        {
            get { return m_ConstantFormatFlags; }
            set { m_ConstantFormatFlags = value; }
        }

        public string ErrString
        {
            get { return m_ErrString; }
            set { m_ErrString = value; }
        }
        public bool StrEncodingFailed
        {
            get { return m_StrEncondingFailed; }
            set { m_StrEncondingFailed = value; }
        }
        public bool HasInvalidChar
        {
            get { return m_HasInvalidChar; }
            set { m_HasInvalidChar = value; }
        }
        public bool NullPointer
        {
            get { return m_NullPointer; }
            set { m_NullPointer = value; }
        }
        public NamedValueAccess NamedValueAccess
        {
            // NamedValueAccess is a value type, so this yields its default whenever the slot holds
            // something else or is empty.
            get { return (m_StringOrStructOrNewChain as NamedValueAccess?).GetValueOrDefault(); }
            set { m_StringOrStructOrNewChain = value; }
        }

        /// <summary>
        /// This gives code in the same assembly the same formatter, and therefore the same mnemonic
        /// behaviour.
        /// </summary>
        internal static IValueFormatter ValueFormatter { get { return s_ValueFormatter; } }
        #region equality

        public ParserInitInfo()
        {
            m_Repeat = 0;
            m_NullPointer = false;
        }

        public ParserInitInfo(IInitInfo child, InitInfoSubChainType subChainType) : this()
        {
            // The explicit cast throws InvalidCastException for a child that is a different
            // IInitInfo implementation. A null child is stored as null.
            m_StringOrStructOrNewChain = (ParserInitInfo)child;
            this.SubChainType = subChainType;
            m_DataType = TypeClass.Void;
            m_NullPointer = false;
        }

        /// <summary>
        /// Returns the replaced string for date-time data initializers, e.g T#1s is returned as 1000ms
        /// The dashes are removed, PT is replaced by time or tod. For dt types we always return ASCII
        /// encoding
        /// </summary>
        /// <param name="userInput">userInput the user entered</param>
        /// <returns>the transformed string</returns>
        public string DisplayString(string userInput)
        {
            // The user's text is reshaped for time and date types only when InitInfoUtils decides
            // the formatted value should not be used.
            if (!InitInfoUtils.UseValueString(this))
            {
                return ParserUtilities.AdaptDecimalStringTo_Time_LTime_Tod_LDT_LTOD_Date(userInput, DataType);
            }
            return ValueString;
        }
        private string GetValueString()
        {
            // Display priority runs from error text to sub-chain text, then the formatted value,
            // then symbolic text, and finally an empty string.
            if (ErrString != null)
            {
                return ErrString;
            }
            if (this.SubChainType != InitInfoSubChainType.NoSubChain)
            {
                return GetSubChainValueString();
            }
            string valueString = null;
            IValueReader valueReader = GetValueReader();
            // An empty buffer means the type has no byte form here, so formatting is skipped and
            // the symbolic text or an empty string is used.
            if (valueReader.Available > 0)
            {
                Format constantFormat = this.ConstantFormat;
                // Character format on Char and WChar is shown as a string, so the formatter
                // receives AsString instead.
                if (constantFormat == Format.Character
                    && (DataType == TypeClass.Char || DataType == TypeClass.WChar)) 
                {
                    constantFormat = Format.AsString;
                }
                // Default is resolved to the formatter's standard format for this type before
                // formatting.
                if (constantFormat == Format.Default)
                {
                    constantFormat = s_ValueFormatter.GetDefaultFormat(DataType);
                }
                valueString = s_ValueFormatter.Format(valueReader, DataType, constantFormat, this.ConstantFormatFlags);
            }
            
            if (valueString != null)
            {
                return valueString; 
            }
            // if there is a symbolic constant string
            if (SymbolicConstantString != null)
            {
                return SymbolicConstantString;
            }
            return String.Empty;
        }

        /// <summary>@see -> <see cref="MnemonicProvider"/>.</summary>
        public static IDisposable MnemonicForValueString(Mnemonic mnemonic)
        {
            // The returned disposable resets the mnemonic to GLOBAL, not to the previous value, so
            // disposing an inner scope also ends an outer one.
            s_Mnemonic = mnemonic;
            return OnDispose.Invoke(() => s_Mnemonic = Mnemonic.GLOBAL);
        }

        /// <summary>
        /// Generic visualization method of the two subchain types.
        /// Precondition: the SubChain must not be null (anyway the caller has to check for null)
        /// </summary>
        public string GetSubChainValueString()
        {
            // A repeated sub-chain with a null child matches none of the branches and returns an
            // empty string.
            if (SubChainType == InitInfoSubChainType.RepeatedSubChain && SubChain != null)
            {
                string repeatFactor = "";
                if (this.RepeatSymbolicConstantString != null)
                {
                    repeatFactor = this.RepeatSymbolicConstantString;
                }
                else
                {
                    repeatFactor = this.Repeat.ToString();
                }

                // The child's ToString includes its whole Next list. For example, Repeat 3 over
                // children 1 and 2 gives "3(1, 2)".
                return repeatFactor + "(" + SubChain.ToString() + ")";
            }
            else if (SubChainType == InitInfoSubChainType.BracketedSubchain)
            {
                // A bracketed group renders as "( child )", or as "( )" when there is no child.
                if (SubChain != null)
                {
                    return string.Format("( {0} )", this.SubChain.ToString());
                }
                else
                {
                    return "( )";
                }
            }
            else if (SubChainType == InitInfoSubChainType.NewChainMember)
            {
                // A new chain member renders as "[ child ]", or as "[ ]" when there is no child.
                if (SubChain != null)
                {
                    return string.Format("[ {0} ]", this.SubChain.ToString());
                }
                else
                {
                    return "[ ]";
                }
            }
            return String.Empty;
        }

        public override string ToString()
        {
            var joined = new StringBuilder();
            joined.Append(GetValueString());

            // Each node in the Next list is appended after a comma and a space. For example,
            // values 1, 2 and 3 give "1, 2, 3".
            for (IInitInfo current = this; current.Next != null; current = current.Next)
            {
                joined.Append(", ");
                // A Next node that is not a ParserInitInfo makes the as-cast yield null, which
                // throws NullReferenceException here.
                joined.Append((current.Next as ParserInitInfo).GetValueString());
            }

            return joined.ToString();
        }

        /// <summary>
        /// IInitInfo default implementation for equality
        /// </summary>
        /// <param name="other"></param>
        /// <returns>Are <code>IInitInfo</code>equal</returns>
        public bool Equals(IInitInfo other)
        {
            // Different types are never equal, even when their raw values match.
            if (other == null || this.DataType != other.DataType)
            {
                return false;
            }

            // in case of all string types there are cleaned values
            // in the m_StringOrStructOrNewChain - we must compare that thing
            // together with the flags (all is value, no bit field here so we cannot miss something)
            if (this.DataType != TypeClass.Symref && this.m_StringOrStructOrNewChain != null && !IsValue64DataType(DataType))
            {
                // Comparing slots needs the other node's private field, so any other IInitInfo
                // implementation is unequal here.
                ParserInitInfo otherPII = other as ParserInitInfo;
                if (otherPII == null)
                {
                    return false;
                }

                object otherObject = otherPII.m_StringOrStructOrNewChain;

                // When this node holds a slot object and the other does not, they are unequal,
                // with no fallback to the scalar values.
                if (otherObject == null)
                {
                    return false;
                }

                // Both sides are reduced to bytes: arrays as they are, strings as UTF-16 bytes,
                // and structs by marshalling.
                byte[] myBytes = ToByteArray(this.m_StringOrStructOrNewChain);
                byte[] otherBytes = ToByteArray(otherObject);

                // When the bytes differ or cannot be produced, the comparison falls back to
                // comparing sub-chain children.
                if (myBytes != null && otherBytes != null && myBytes.SequenceEqual(otherBytes))
                    return true;

                ParserInitInfo myChild = m_StringOrStructOrNewChain as ParserInitInfo;
                ParserInitInfo otherChild = otherObject as ParserInitInfo;

                // The child comparison uses these same rules on the child node only, so the
                // child's Next list is not compared.
                return myChild != null && otherChild != null && myChild.Equals(otherChild);
            }

            // check equality (here without properties!) due to possibly string conversions - always compares with doubles internally
            if (this.DataType == TypeClass.Real)
            {
                // Values are compared through 7-digit text, so 0.1f and a float that differs only
                // beyond the seventh digit are equal. A text mismatch falls through to the Value64
                // comparison.
                if ((this.RealVal.ToString("G7")) == (other.RealVal.ToString("G7")))
                {
                    return true;
                }
            }
            if (this.DataType == TypeClass.LReal)
            {
                // This uses LRealVal (double) with G15. A mismatch falls through to the Value64
                // comparison.
                if ((this.LRealVal.ToString("G15")) == (other.LRealVal.ToString("G15")))
                {
                    return true;
                }
            }
            if (this.DataType == TypeClass.Int)
            {
                // Int is compared only through S7IntVal, so bits outside that value do not affect
                // equality.
                return (this.S7IntVal == other.S7IntVal);
            }

            // All remaining types compare the raw 64 bits, including Real and LReal values whose
            // text did not match.
            return this.Value64 == other.Value64;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (Object.ReferenceEquals(this, obj))
                return true;

            // The runtime types must match exactly before the IInitInfo comparison runs.
            return obj.GetType() == GetType() && Equals((IInitInfo)obj);
        }

        public override int GetHashCode()
        {
            // The hash follows the same branches as Equals, so that equal nodes give equal hashes.
            int hash = (int)m_DataType;

            if (this.DataType != TypeClass.Symref && this.m_StringOrStructOrNewChain != null && !IsValue64DataType(DataType))
            {
                unchecked
                {
                    byte[] myBytes = ToByteArray(this.m_StringOrStructOrNewChain);

                    if (myBytes != null)
                    {
                        foreach (byte b in myBytes)
                        {
                            // This is a multiply-and-xor mix over every byte, wrapping in the
                            // unchecked context. A slot that cannot be turned into bytes, such as
                            // a sub-chain object, leaves only the type value in the hash.
                            hash = (hash * 397) ^ b;
                        }
                    }
                }

                return hash;
            }

            if (this.DataType == TypeClass.Real)
            {
                // Hashing the same 7-digit text that Equals compares keeps Real values that Equals
                // treats as equal in the same hash.
                return ((hash * 397) ^ this.RealVal.ToString("G7").GetHashCode());
            }

            if (this.DataType == TypeClass.LReal)
            {
                return ((hash * 397) ^ this.LRealVal.ToString("G15").GetHashCode());
            }

            if (this.DataType == TypeClass.Int)
            {
                // Only S7IntVal enters the hash, which matches the Int branch of Equals.
                return (hash * 397) ^ this.S7IntVal;
            }

            return (hash * 397) ^ this.Value64.GetHashCode();
        }

        private static bool IsValue64DataType(TypeClass dataType)
        {
            var baseType = HWOperandTypeMapping.HWTypeToBaseType(dataType);
            // These 15 base types are compared through their numeric value, even when the slot
            // holds an object.
            return baseType == TypeClass.Bool ||
                baseType == TypeClass.Byte ||
                baseType == TypeClass.Word ||
                baseType == TypeClass.Int ||
                baseType == TypeClass.Dword ||
                baseType == TypeClass.Dint ||
                baseType == TypeClass.Real ||
                baseType == TypeClass.LReal ||
                baseType == TypeClass.ULint ||
                baseType == TypeClass.Lint ||
                baseType == TypeClass.LWord ||
                baseType == TypeClass.Usint ||
                baseType == TypeClass.Uint ||
                baseType == TypeClass.Udint ||
                baseType == TypeClass.Sint;
        }

        private static byte[] ToByteArray(object value)
        {
            // A byte array is returned as the same instance, not a copy.
            byte[] bytes = value as byte[];
            if (bytes != null)
                return bytes;

            string valueString = value as string;
            // Strings are encoded as UTF-16 little-endian bytes.
            if (valueString != null)
                return Encoding.Unicode.GetBytes(valueString);

            try
            {
                // Other objects are marshalled into a pinned buffer sized by Marshal.SizeOf. Types
                // that Marshal rejects with ArgumentException yield null.
                byte[] ret = new byte[Marshal.SizeOf(value)];

                GCHandle gch = GCHandle.Alloc(ret, GCHandleType.Pinned);
                Marshal.StructureToPtr(value, gch.AddrOfPinnedObject(), false);
                gch.Free();

                return ret;
            }
            catch (ArgumentException) // T, [T] where T = struct without blittable members
            {
                // => there isn't to be equality
                return null;
            }
        }

        #endregion

        private byte[] CreateByteBufferOfValue()
        {
            byte[] bytes = null;

            // The switch runs on the base type, so hardware type aliases share the layout of their
            // base type.
            TypeClass typeClass = HWOperandTypeMapping.HWTypeToBaseType(DataType);
            switch (typeClass)
            {
                case TypeClass.Any:
                case TypeClass.TypedVariant:
                    // The Any layout is 10 bytes: syntax id, data type, then count, DB number and
                    // pointer, each big-endian.
                    bytes = new byte[10];
                    bytes[0] = AnyVal.syntax_id;
                    bytes[1] = AnyVal.datatyp;
                    bytes[2] = (byte)(AnyVal.count >> 8);
                    bytes[3] = (byte)(AnyVal.count);
                    bytes[4] = (byte)(AnyVal.pointer_val.DbNumber >> 8);
                    bytes[5] = (byte)(AnyVal.pointer_val.DbNumber);
                    bytes[6] = (byte)(AnyVal.pointer_val.Ptr >> 24);
                    bytes[7] = (byte)(AnyVal.pointer_val.Ptr >> 16);
                    bytes[8] = (byte)(AnyVal.pointer_val.Ptr >> 8);
                    bytes[9] = (byte)(AnyVal.pointer_val.Ptr);
                    break;
                case TypeClass.DBpt:
                    // The pointer layout is 6 bytes: the DB number as 2 big-endian bytes, then the
                    // pointer as 4 big-endian bytes.
                    bytes = new byte[6];
                    bytes[0] = (byte)(PointerVal.DbNumber >> 8);
                    bytes[1] = (byte)(PointerVal.DbNumber);
                    bytes[2] = (byte)(PointerVal.Ptr >> 24);
                    bytes[3] = (byte)(PointerVal.Ptr >> 16);
                    bytes[4] = (byte)(PointerVal.Ptr >> 8);
                    bytes[5] = (byte)(PointerVal.Ptr);
                    break;
                case TypeClass.String:
                case TypeClass.WString:
                    bytes = StringVal;
                    // String arrays go to the formatter unchanged. WString arrays are copied with
                    // each 2-byte pair swapped.
                    if (typeClass == TypeClass.WString && bytes != null)
                    {
                        // swap the bytes of each 2-byte pair
                        bytes = new byte[StringVal.Length];
                        // The loop walks from the end in steps of 2 and swaps each pair. For
                        // example, {0,1,0,1,0,0x41} becomes {1,0,1,0,0x41,0}.
                        for (int i = bytes.Length - 1; i > 0; i -= 2)
                        {
                            bytes[i] = StringVal[i - 1];
                            bytes[i - 1] = StringVal[i];
                        }
                    }
                    break;
                case TypeClass.DateAndTime:
                    // The date-and-time layout is 8 bytes, copied field by field in order from
                    // year to ms_wd.
                    bytes = new byte[8];
                    bytes[0] = DateAndTimeVal.year;
                    bytes[1] = DateAndTimeVal.month;
                    bytes[2] = DateAndTimeVal.day;
                    bytes[3] = DateAndTimeVal.hours;
                    bytes[4] = DateAndTimeVal.minutes;
                    bytes[5] = DateAndTimeVal.seconds;
                    bytes[6] = DateAndTimeVal.msecs;
                    bytes[7] = DateAndTimeVal.ms_wd;
                    break;
                case TypeClass.LWord:
                case TypeClass.Lint:
                case TypeClass.ULint:
                case TypeClass.BCD64:
                    // BitConverter writes bytes in the machine's byte order.
                    bytes = BitConverter.GetBytes(this.Value64);
                    break;
                case TypeClass.DateAndLTime:
                    // The date-and-ltime layout is 12 bytes, with the year and the nanoseconds
                    // written low byte first.
                    bytes = new byte[12];
                    bytes[0] = (byte)(this.DateAndLTimeVal.year);
                    bytes[1] = (byte)(this.DateAndLTimeVal.year >> 8);
                    bytes[2] = this.DateAndLTimeVal.month;
                    bytes[3] = this.DateAndLTimeVal.day;
                    bytes[4] = this.DateAndLTimeVal.weekday;
                    bytes[5] = this.DateAndLTimeVal.hours;
                    bytes[6] = this.DateAndLTimeVal.minutes;
                    bytes[7] = this.DateAndLTimeVal.seconds;
                    bytes[8] = (byte)(this.DateAndLTimeVal.nanoseconds);
                    bytes[9] = (byte)(this.DateAndLTimeVal.nanoseconds >> 8);
                    bytes[10] = (byte)(this.DateAndLTimeVal.nanoseconds >> 16);
                    bytes[11] = (byte)(this.DateAndLTimeVal.nanoseconds >> 24);
                    break;
                case TypeClass.S5Time:
                    // S5Time is written as a 2-byte word in machine byte order.
                    bytes = BitConverter.GetBytes(this.WordVal);
                    break;
                case TypeClass.Usint:
                case TypeClass.Byte:
                case TypeClass.Char:
                case TypeClass.BBool:
                case TypeClass.Sint:
                case TypeClass.BCD8:
                case TypeClass.Bool:
                    // All of these 1-byte types, including Char, take the low byte of the value.
                    bytes = new byte[] { this.ByteValue };
                    break;
                case TypeClass.WChar:
                    // WChar is written as a 2-byte character in machine byte order.
                    bytes = BitConverter.GetBytes(this.CharValue);
                    break;
                case TypeClass.Date:
                case TypeClass.Uint:
                case TypeClass.Int:
                    // Date, Uint and Int use the 16-bit S7IntVal. For example, 0x1234 gives {0x34,
                    // 0x12} on a little-endian machine.
                    bytes = BitConverter.GetBytes(this.S7IntVal);
                    break;
                case TypeClass.Time:
                case TypeClass.TOD:
                case TypeClass.Dint:
                case TypeClass.Udint:
                    // Time, TOD, Dint and Udint use the 32-bit DintVal.
                    bytes = BitConverter.GetBytes(this.DintVal);
                    break;
                case TypeClass.LTime:
                case TypeClass.LTOD:
                    // LTime and LTOD use the 64-bit LIntVal, with its type-dependent narrowing.
                    bytes = BitConverter.GetBytes(this.LIntVal);
                    break;
                case TypeClass.Word:
                case TypeClass.BlockFB:
                case TypeClass.BlockFC:
                case TypeClass.BlockDB:
                case TypeClass.BlockSDB:
                case TypeClass.Counter:
                case TypeClass.Timer:
                case TypeClass.BlockSFB:
                case TypeClass.BlockSFC:
                    // Word, block, counter and timer numbers are all written as a 2-byte word.
                    bytes = BitConverter.GetBytes(this.WordVal);
                    break;
                case TypeClass.BCD16:
                    bytes = BitConverter.GetBytes(this.WordVal);
                    break;
                case TypeClass.Dword:
                case TypeClass.BCD32:
                    bytes = BitConverter.GetBytes(this.DwordVal);
                    break;
                case TypeClass.LDT:
                    bytes = BitConverter.GetBytes(Value64);
                    break;
                case TypeClass.Real:
                    // RealVal chooses between its 32-bit and normal float members based on the
                    // format settings before the value is converted to bytes.
                    bytes = BitConverter.GetBytes(this.RealVal);
                    break;
                case TypeClass.LReal:
                    bytes = BitConverter.GetBytes(this.LRealVal);
                    break;
                case TypeClass.Symref:
                    // Symref is written as 4 big-endian bytes of DintVal, unlike the numeric
                    // types, which use machine byte order.
                    bytes = new byte[4];
                    bytes[0] = (byte)(DintVal >> 24);
                    bytes[1] = (byte)(DintVal >> 16);
                    bytes[2] = (byte)(DintVal >> 8);
                    bytes[3] = (byte)(DintVal);
                    break;
                default:
                    break;
            }

            // Unhandled types and null strings become an empty buffer, which GetValueString treats
            // as having no value.
            return bytes ?? new byte[0];
        }

        /// <summary>
        /// Injects the mnemonic into the <see cref="IValueFormatter"/> used to format the value of <see cref="ParserInitInfo"/>.
        /// Which mnemonic is used depends on the value of <see cref="ParserInitInfo.s_Mnemonic"/>, e.g. set by <see cref="ParserInitInfo.MnemonicForValueString"/>.
        /// </summary>
        sealed class MnemonicProvider : IMnemonicProvider
        {
            public Mnemonic GetMnemonic()
            {
                // Only ENGLISH passes through. Every other mnemonic value, including GLOBAL, is
                // reported as GLOBAL.
                return s_Mnemonic == Mnemonic.ENGLISH ? Mnemonic.ENGLISH : Mnemonic.GLOBAL;
            }
        }
    }
}
