/*
 * Defines a 64-byte record with big-endian header fields, plus a subclass that adds four 16-bit
 * pointer fields at offsets 10 to 16. The base owns the buffer and exposes it to subclasses
 * through the protected Data property and to callers through ByteArray, which returns the buffer
 * itself rather than a copy. Nothing here computes lengths or pointers, so callers must fill in
 * every field.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
    internal class MainContentStruct
    {
        /// <summary>
        /// The protected setter lets a subclass replace the buffer, after which ByteArray and every
        /// field access use the new array.
        /// </summary>
        protected byte[] Data
        {
            get
            {
                return this.m_Data;
            }
            set
            {
                this.m_Data = value;
            }
        }

        public byte[] ByteArray
        {
            get
            {
                return this.m_Data;
            }
        }

        public int BlockLength
        {
            set
            {
                BufferManager.Write16( this.m_Data, 0, value );
            }
        }

        public int Version
        {
            set
            {
                BufferManager.Write16( this.m_Data, 2, value );
            }
        }

        public int StationNr
        {
            set
            {
                BufferManager.Write16( this.m_Data, 4, value );
            }
        }

        public int IOSystemNr
        {
            set
            {
                // IOSystemNr is a single byte at offset 6, so only its low 8 bits are kept. No
                // setter writes byte 7.
                BufferManager.Write8( this.m_Data, 6, value );
            }
        }

        public int NumberOfPointers
        {
            set
            {
                BufferManager.Write16( this.m_Data, 8, value );
            }
        }

        /// <summary>
        /// The field initializer runs before any constructor body, so the buffer exists before a
        /// subclass uses Data.
        /// </summary>
        private byte[] m_Data = new byte[ 64 ];
    }

    internal class MainContentStructSdb2003 : MainContentStruct
    {
        public int DxDevicePointer
        {
            get
            {
                // Pointers are read back as unsigned 16-bit values, in the range 0 to 65535.
                return BufferManager.Read16( this.Data, 10 );
            }
            set
            {
                BufferManager.Write16( this.Data, 10, value );
            }
        }

        public int ARTablePointer
        {
            get
            {
                return BufferManager.Read16( this.Data, 12 );
            }
            set
            {
                BufferManager.Write16( this.Data, 12, value );
            }
        }

        public int DxDeviceTablePointer
        {
            set
            {
                BufferManager.Write16( this.Data, 14, value );
            }
        }

        public int StationNameAliasTablePointer
        {
            set
            {
                BufferManager.Write16( this.Data, 16, value );
            }
        }
    }
}
