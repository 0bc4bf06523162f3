/*
 * Wraps one 44-byte address table entry and exposes its fields as big-endian reads and writes at
 * fixed offsets. The parameterless constructor allocates a fresh entry with its length field set.
 * The other constructor wraps the caller's array without copying it, so every write goes straight
 * into that array. Some fields share bytes: AddressFlags spans bytes 30 to 33, and the V100 and
 * V102 setters write into overlapping parts of bytes 38 to 43.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
  internal class AddressTableEntryStruct
  {
    private byte[] m_Data;

    public AddressTableEntryStruct()
    {
      this.m_Data = new byte[ 44 ];
      this.BlockLength = 44;
      // New entries start with byte 23 set to 0xFF, and no property here writes that byte.
      this.m_Data[ 23 ] = byte.MaxValue;
    }

    public AddressTableEntryStruct( byte[] data )
    {
      // The array is used as given and its length is not checked, so accessing a field beyond its
      // end throws IndexOutOfRangeException.
      this.m_Data = data;
    }

    public byte[] ByteArray
    {
      get
      {
        return this.m_Data;
      }
    }

    /// <summary>
    /// Copies exactly 44 bytes from source to destination and does not use this instance's buffer.
    /// Either array being shorter than 44 bytes throws ArgumentException.
    /// </summary>
    public void CopyData( byte[] source, byte[] destination )
    {
      Array.Copy( ( Array )source, ( Array )destination, 44 );
    }

    public int BlockLength
    {
      get
      {
        return BufferManager.Read16( this.m_Data, 0 );
      }
      set
      {
        BufferManager.Write16( this.m_Data, 0, value );
      }
    }

    public int LogicalAddress
    {
      get
      {
        // The logical address is the low 15 bits of the big-endian word at offset 2. For example,
        // a word of 0x8123 reads as 0x0123.
        return BufferManager.ReadBitfieldBased16( this.m_Data, 2, 0, 15 );
      }
      set
      {
        BufferManager.WriteBitfieldBased16( this.m_Data, 2, 0, 15, value );
      }
    }

    public int IOIdentifier
    {
      get
      {
        // Bit 7 of byte 2 is bit 15 of that same big-endian word, so this bit never overlaps
        // LogicalAddress.
        return BufferManager.ReadBit( this.m_Data, 2, 7 );
      }
      set
      {
        BufferManager.WriteBit( this.m_Data, 2, 7, value );
      }
    }

    public int SlotNumber
    {
      get
      {
        return BufferManager.Read16( this.m_Data, 4 );
      }
      set
      {
        BufferManager.Write16( this.m_Data, 4, value );
      }
    }

    public int SubslotNumber
    {
      get
      {
        return BufferManager.Read16( this.m_Data, 6 );
      }
      set
      {
        BufferManager.Write16( this.m_Data, 6, value );
      }
    }

    public int VirtualAddress
    {
      get
      {
        return BufferManager.Read16( this.m_Data, 8 );
      }
      set
      {
        BufferManager.Write16( this.m_Data, 8, value );
      }
    }

    public int VirtualAddressLength
    {
      get
      {
        return BufferManager.Read16( this.m_Data, 10 );
      }
      set
      {
        BufferManager.Write16( this.m_Data, 10, value );
      }
    }

    public int DSNr
    {
      set
      {
        BufferManager.Write16( this.m_Data, 12, value );
      }
    }

    public int VirtualAddressIOPS
    {
      get
      {
        return BufferManager.Read16( this.m_Data, 14 );
      }
      set
      {
        BufferManager.Write16( this.m_Data, 14, value );
      }
    }

    public int VirtualAddressIOPSLength
    {
      get
      {
        return BufferManager.Read16( this.m_Data, 16 );
      }
      set
      {
        BufferManager.Write16( this.m_Data, 16, value );
      }
    }

    public int VirtualAddressIOCS
    {
      get
      {
        return BufferManager.Read16( this.m_Data, 18 );
      }
      set
      {
        BufferManager.Write16( this.m_Data, 18, value );
      }
    }

    public int VirtualAddressIOCSLength
    {
      get
      {
        return BufferManager.Read16( this.m_Data, 20 );
      }
      set
      {
        BufferManager.Write16( this.m_Data, 20, value );
      }
    }

    public int AlarmOBNr
    {
      set
      {
        // AlarmOBNr and TPANr are single bytes, so values above 255 keep only their low 8 bits.
        BufferManager.Write8( this.m_Data, 24, value );
      }
    }

    public int TPANr
    {
      set
      {
        BufferManager.Write8( this.m_Data, 25, value );
      }
    }

    public int ParameterDS
    {
      set
      {
        BufferManager.Write16( this.m_Data, 26, value );
      }
    }

    public int ConsistencyUnit
    {
      get
      {
        return BufferManager.Read16( this.m_Data, 28 );
      }
      set
      {
        BufferManager.Write16( this.m_Data, 28, value );
      }
    }

    public uint AddressFlags
    {
      set
      {
        // Writes all four bytes from 30 to 33.
        BufferManager.Write32( this.m_Data, 30, value );
      }
    }

    public int LogicalBaseAddress
    {
      get
      {
        return BufferManager.Read16( this.m_Data, 30 );
      }
      set
      {
        BufferManager.WriteBit( this.m_Data, 33, 0, value );
      }
    }

    public int IODataReference
    {
      set
      {
        BufferManager.Write16( this.m_Data, 34, value );
      }
    }

    /// <summary>
    /// The V100 and V102 setters write into bytes 38 to 43 at different offsets, so whichever of
    /// them runs last decides the shared bytes.
    /// </summary>
    public int IOCSReferenceV100
    {
      set
      {
        BufferManager.Write16( this.m_Data, 40, value );
      }
    }

    public int IOCSReferenceV102
    {
      set
      {
        BufferManager.Write16( this.m_Data, 38, value );
      }
    }

    public uint APIV100
    {
      set
      {
        BufferManager.Write32( this.m_Data, 38, value );
      }
    }

    public uint APIV102
    {
      set
      {
        BufferManager.Write32( this.m_Data, 40, value );
      }
    }
  }
}
