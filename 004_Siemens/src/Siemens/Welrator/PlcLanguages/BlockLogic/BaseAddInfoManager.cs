namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;

    /// <summary>
    /// Base class for the managers of additional block information.
    /// </summary>
    public abstract class BaseAddInfoManager
    {
        #region Fields

        /// <summary>
        /// Default signature length in bytes; derived managers may overwrite it through the
        /// protected SignatureLength property.
        /// </summary>
        private uint m_SignatureLength = 44;

        /// <summary>
        /// The length of the frame (in bytes).
        /// </summary>
        private ushort m_FrameLength = 32;

        /// <summary>
        /// The number of methods.
        /// </summary>
        private ushort m_NumberOfMethods = 1;

        /// <summary>
        /// Count of bits.
        /// </summary>
        private ushort m_LocalBitCount;

        /// <summary>
        /// Count of 8 bit slots.
        /// </summary>
        private ushort m_LocalSlot8Count;

        /// <summary>        
        /// Count of 16 bit slots.
        /// </summary>
        private ushort m_LocalSlot16Count;

        /// <summary>        
        /// Count of 32 bit slots.
        /// </summary>
        private ushort m_LocalSlot32Count;

        /// <summary>
        /// Count of 64 bit slots.
        /// </summary>
        private ushort m_LocalSlot64Count;

        /// <summary>
        /// Count of 32 bit REAL slots.
        /// </summary>
        private ushort m_LocalSlotRealCount;

        /// <summary>
        /// Count of pointer slots ( TypeSafe code)
        /// </summary>
        private ushort m_LocalNativePointerCount;

        /// <summary>
        /// Count of bit slots from native block
        /// </summary>
        private ushort m_NativeBlockSlotBitCount;

        /// <summary>
        /// Count of 8 bit slots from native block
        /// </summary>
        private ushort m_NativeBlockSlot8Count;

        /// <summary>
        /// Count of 16 bit slots from native block
        /// </summary>
        private ushort m_NativeBlockSlot16Count;

        /// <summary>
        /// Count of 32 bit slots from native block
        /// </summary>
        private ushort m_NativeBlockSlot32Count;

        /// <summary>
        /// Count of 64 bit slots from native block
        /// </summary>
        private ushort m_NativeBlockSlot64Count;

        /// <summary>
        /// Count of REAL slots from native block
        /// </summary>
        private ushort m_NativeBlockSlotRealCount;

        /// <summary>
        /// Count of pointer slots from native block. 
        /// </summary>
        private ushort m_NativeBlockPointerCount;

        /// <summary>
        /// Length of the local data area to allocate from native block.
        /// </summary>
        private ushort m_LocalTypeSafeLength;

        /// <summary>
        /// Length of the local data area to allocate from native block.
        /// </summary>
        private ushort m_LocalClassicLength;

        /// <summary>
        /// Length of the complete isntance data.
        /// </summary>
        private ushort m_ClassicInstanceSize;

        /// <summary>
        /// Holds the count of pointers that are returned; it is not reset by Clear or
        /// InitResourceCounter.
        /// </summary>
        private ushort m_ReturnedPointerCount;

        /// <summary>
        /// Count of 32 bit REAL slots.
        /// </summary>
        private ushort m_Real32SlotCount;

        /// <summary>
        /// Count of 64 bit (LReal) REAL slots.
        /// </summary>
        private ushort m_Real64SlotCount;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets the length of the signature.
        /// </summary>
        protected uint SignatureLength
        {
            get
            {
                return m_SignatureLength;
            }

            set
            {
                m_SignatureLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the length of the frame.
        /// </summary>
        public virtual ushort FrameLength
        {
            get
            {
                return m_FrameLength;
            }

            set
            {
                m_FrameLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of methods.
        /// </summary>
        public virtual ushort NumberOfMethods
        {
            get
            {
                return m_NumberOfMethods;
            }

            set
            {
                m_NumberOfMethods = value;
            }
        }

        /// <summary>
        /// Gets or sets the native block slot bit count.
        /// </summary>
        public virtual ushort NativeBlockSlotBitCount
        {
            get
            {
                return m_NativeBlockSlotBitCount;
            }

            set
            {
                m_NativeBlockSlotBitCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the native block slot8 count.
        /// </summary>
        public virtual ushort NativeBlockSlot8Count
        {
            get
            {
                return m_NativeBlockSlot8Count;
            }

            set
            {
                m_NativeBlockSlot8Count = value;
            }
        }

        /// <summary>
        /// Gets or sets the native block slot16 count.
        /// </summary>
        public virtual ushort NativeBlockSlot16Count
        {
            get
            {
                return m_NativeBlockSlot16Count;
            }

            set
            {
                m_NativeBlockSlot16Count = value;
            }
        }

        /// <summary>
        /// Gets or sets the native block slot32 count.
        /// </summary>
        public virtual ushort NativeBlockSlot32Count
        {
            get
            {
                return m_NativeBlockSlot32Count;
            }

            set
            {
                m_NativeBlockSlot32Count = value;
            }
        }

        /// <summary>
        /// Gets or sets the native block slot64 count.
        /// </summary>
        public virtual ushort NativeBlockSlot64Count
        {
            get
            {
                return m_NativeBlockSlot64Count;
            }

            set
            {
                m_NativeBlockSlot64Count = value;
            }
        }

        /// <summary>
        /// Gets or sets the native block slot real count.
        /// </summary>
        public virtual ushort NativeBlockSlotRealCount
        {
            get
            {
                return m_NativeBlockSlotRealCount;
            }

            set
            {
                m_NativeBlockSlotRealCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of native block pointers.
        /// </summary>
        public virtual ushort NativeBlockPointerCount
        {
            get
            {
                return m_NativeBlockPointerCount;
            }

            set
            {
                m_NativeBlockPointerCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the length of the local type safe.
        /// </summary>
        public uint LocalTypeSafeLength
        {
            get
            {
                return m_LocalTypeSafeLength;
            }

            // Only the low 16 bits are kept: a value of 70000 is stored and read back as 4464,
            // because the backing field is a ushort.
            set
            {
                m_LocalTypeSafeLength = (ushort)value;
            }
        }

        /// <summary>
        /// Gets or sets the length of the local classic.
        /// </summary>
        public uint LocalClassicLength
        {
            get
            {
                return m_LocalClassicLength;
            }

            // Only the low 16 bits are kept, the same as for LocalTypeSafeLength; values above
            // 65535 wrap silently.
            set
            {
                m_LocalClassicLength = (ushort)value;
            }
        }

        /// <summary>
        /// Gets or sets the local bit count.
        /// </summary>
        public ushort LocalBitCount
        {
            get
            {
                return m_LocalBitCount;
            }

            set
            {
                m_LocalBitCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the local slot8 count.
        /// </summary>
        public ushort LocalSlot8Count
        {
            get
            {
                return m_LocalSlot8Count;
            }

            set
            {
                m_LocalSlot8Count = value;
            }
        }

        /// <summary>
        /// Gets or sets the local slot16 count.
        /// </summary>
        public ushort LocalSlot16Count
        {
            get
            {
                return m_LocalSlot16Count;
            }

            set
            {
                m_LocalSlot16Count = value;
            }
        }

        /// <summary>
        /// Gets or sets the local slot32 count.
        /// </summary>
        public ushort LocalSlot32Count
        {
            get
            {
                return m_LocalSlot32Count;
            }

            set
            {
                m_LocalSlot32Count = value;
            }
        }

        /// <summary>
        /// Gets or sets the local slot64 count.
        /// </summary>
        public ushort LocalSlot64Count
        {
            get
            {
                return m_LocalSlot64Count;
            }

            set
            {
                m_LocalSlot64Count = value;
            }
        }

        /// <summary>
        /// Gets or sets the local slot real count.
        /// </summary>
        public ushort LocalSlotRealCount
        {
            get
            {
                return m_LocalSlotRealCount;
            }

            set
            {
                m_LocalSlotRealCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the local native pointer count.
        /// </summary>
        public ushort LocalNativePointerCount
        {
            get
            {
                return m_LocalNativePointerCount;
            }

            set
            {
                m_LocalNativePointerCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the classic instance.
        /// </summary>
        public ushort ClassicInstanceSize
        {
            get
            {
                return m_ClassicInstanceSize;
            }

            set
            {
                m_ClassicInstanceSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the real32 slot count.
        /// </summary>
        public ushort Real32SlotCount
        {
            get
            {
                return m_Real32SlotCount;
            }

            set
            {
                m_Real32SlotCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the real64 slot count.
        /// </summary>
        public ushort Real64SlotCount
        {
            get
            {
                return m_Real64SlotCount;
            }

            set
            {
                m_Real64SlotCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the ReturnedPointerCount.
        /// </summary>
        public ushort ReturnedPointerCount
        {
            get
            {
                return m_ReturnedPointerCount;
            }

            set
            {
                m_ReturnedPointerCount = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public virtual void Clear()
        {
            // Only the native block counters are reset here; local slot counters are reset
            // separately by InitResourceCounter, and frame length, method count and lengths keep
            // their values.
            NativeBlockPointerCount = 0;

            NativeBlockSlot16Count = 0;

            NativeBlockSlot32Count = 0;

            NativeBlockSlot64Count = 0;

            NativeBlockSlot8Count = 0;

            NativeBlockSlotBitCount = 0;

            NativeBlockSlotRealCount = 0;
        }

        /// <summary>
        /// Defines the exception which is thrown if an error occurs in AddInfo besides
        /// which are also thrown on other locations.
        /// </summary>
        [Serializable()]
        internal class AddInfoExeption : Exception
        {
            /// <summary>
            /// Initializes a new instance of the AddInfoExeption class.
            /// </summary>
            /// <param name="msg">The MSG.</param>
            internal AddInfoExeption(string msg)
                : base(msg)
            {
                // adds nothing to base
            }
        }

        /// <summary>
        /// Gets the block section.
        /// </summary>
        /// <param name="OpndType">Type of the OPND.</param>
        /// <returns>Returns section value.</returns>
        protected static short GetBlockType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass OpndType, bool isCallerOwned)
        {
            // Maps a type class to its binary type code. Caller owned data blocks, FBs and FCs get
            // the plain code plus 16, so 1, 2 and 3 become 17, 18 and 19; all other kinds ignore
            // isCallerOwned.
            switch (OpndType)
            {
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DATABLOCK:
                    {
                        return isCallerOwned ? (short)17 : (short)1;
                    }

                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FB:
                    {
                        return isCallerOwned ? (short)18 : (short)2;
                    }

                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FC:
                    {
                        return isCallerOwned ? (short)19 : (short)3;
                    }

                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDFB:
                    {
                        return 4;
                    }

                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDFC:
                    {
                        return 5;
                    }

                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.IDB:
                    {
                        return 6;
                    }

                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.NativeWithPcodeBlock:
                    {
                        return 7;
                    }

                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.OB:
                    {
                        return 8;
                    }

                // CommonWithContext is written as 14, while the reverse mapping accepts both 9 and
                // 14 for it.
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.CommonWithContext:
                    {
                        return 14;
                    }

                // ARRAY and METHOD share code 10, so decoding 10 always yields METHOD and never
                // ARRAY.
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ARRAY:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.METHOD:
                    {
                        return 10;
                    }

                // UDT and CLASS share code 11, so decoding 11 always yields CLASS and never UDT.
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDT:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.CLASS:
                    {
                        return 11;
                    }

                // Any type class not listed above cannot be encoded and raises an AddInfoExeption.
                default:
                    {
                        throw new AddInfoExeption("Blocktype not handled. ");
                    }
            }
        }

        /// <summary>
        /// Gets the block section.
        /// </summary>
        /// <param name="typeCode">Type of the type code.</param>
        /// <returns>Returns section value.</returns>
        protected static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass GetBlockType(byte typeCode, out bool isCallerOwned)
        {
            // Set before the switch so the out parameter is false for every code except 17, 18 and
            // 19.
            isCallerOwned = false;
            // Reverse of the type class to code mapping; unknown codes return UNKNOWN instead of
            // throwing.
            switch (typeCode)
            {
                case 1:
                    {
                        return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DATABLOCK;
                    }

                case 2:
                    {
                        return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FB;
                    }

                case 3:
                    {
                        return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FC;
                    }

                case 4:
                    {
                        return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDFB;
                    }

                case 5:
                    {
                        return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDFC;
                    }

                case 6:
                    {
                        return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.IDB;
                    }

                case 7:
                    {
                        return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.NativeWithPcodeBlock;
                    }

                case 8:
                    {
                        return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.OB;
                    }

                case 9:
                    {
                        return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.CommonWithContext;
                    }

                case 10:
                    {
                        return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.METHOD;
                    }

                case 11:
                    {
                        return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.CLASS;
                    }

                // Codes 17 to 19 are the caller owned variants of 1 to 3 (plain code plus 16).
                case 17:
                    {
                        isCallerOwned = true;
                        return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DATABLOCK;
                    }

                case 18:
                    {
                        isCallerOwned = true;
                        return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FB;
                    }

                case 19:
                    {
                        isCallerOwned = true;
                        return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FC;
                    }
                case 14:
                    return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.CommonWithContext;
                default:
                    {
                        return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UNKNOWN;
                    }
            }
        }

        /// <summary>
        /// Writes the specified stream to the destination stream.
        /// </summary>
        /// <param name="destStream">The destination stream.</param>
        /// <param name="writeIndex">The write index.</param>
        /// <param name="srcStream">The src stream.</param>
        /// <param name="srcIndex">The src index.</param>
        /// <param name="reverseBytes">if set to true [reverse bytes].</param>
        /// <returns>Offset positioned behind the last written value.</returns>
        protected abstract int WriteStream(ref byte[] destStream, int writeIndex, byte[] srcStream, int srcIndex, bool reverseBytes);

        /// <summary>
        /// Writes the specified value to the stream.
        /// </summary>
        /// <param name="destStream">The destination stream.</param>
        /// <param name="srcValue">The value to write.</param>
        /// <param name="writeIndex">Index within the stream where the value should be written to.</param>
        /// <param name="reverseBytes">If true, the bytes of the desired word are reversed before writing them to the destination stream.</param>
        /// <returns>Offset positioned behind the last written value.</returns>
        protected abstract int WriteDWord(ref byte[] destStream, uint srcValue, int writeIndex, bool reverseBytes);

        /// <summary>
        /// Writes the offset.
        /// </summary>
        /// <param name="binaryStream">The binary stream.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="writeIndex">Index of the write.</param>
        /// <returns>Returns offset byte value.</returns>
        protected abstract byte WriteOffset(ref byte[] binaryStream, ulong offset, int writeIndex);

        /// <summary>
        /// Inits the resource counter.
        /// </summary>
        protected void InitResourceCounter()
        {
            // Resets only the local slot counters; native block counters are reset by Clear.
            LocalBitCount = 0;
            LocalNativePointerCount = 0;
            LocalSlot16Count = 0;
            LocalSlot32Count = 0;
            LocalSlot64Count = 0;
            LocalSlot8Count = 0;
            LocalSlotRealCount = 0;
        }

        #endregion Methods
    }
}
