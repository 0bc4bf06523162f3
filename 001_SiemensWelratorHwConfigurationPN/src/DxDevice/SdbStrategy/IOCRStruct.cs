/*
 * Builds a block from a 40-byte big-endian header plus sub-blocks appended afterwards, with the
 * length at offset 0 growing as data is added. No constructor sets the length, so it starts at 0.
 * ByteArray returns the header followed by each sub-block in insertion order.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
  internal class IOCRStruct
  {
    private byte[] m_Data = new byte[ 40 ];
    private IList<byte[]> m_IOCRSubblocks = ( IList<byte[]> ) new List<byte[]>();

    public byte[] ByteArray
    {
      get
      {
        List<byte> byteList = new List<byte>();
        byteList.AddRange( ( IEnumerable<byte> )this.m_Data );
        foreach ( byte[] iocrSubblock in ( IEnumerable<byte[]> )this.m_IOCRSubblocks )
          byteList.AddRange( ( IEnumerable<byte> )iocrSubblock );
        return byteList.ToArray();
      }
    }

    public void SetIOCREntry( byte[] subblock )
    {
      // Copies the entry into the 40-byte header at the current BlockLength, then grows
      // BlockLength by the entry's size. The entry must fit in the header from that offset, or
      // WriteBuffer throws.
      BufferManager.WriteBuffer( this.m_Data, this.BlockLength, subblock );
      this.BlockLength += subblock.Length;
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

    public int Version
    {
      set
      {
        BufferManager.Write16( this.m_Data, 2, value );
      }
    }

    public int IOCRReference
    {
      set
      {
        BufferManager.Write16( this.m_Data, 6, value );
      }
    }

    public int Ethertype
    {
      set
      {
        BufferManager.Write16( this.m_Data, 8, value );
      }
    }

    public int IOCRUserPriority
    {
      set
      {
        // User priority is bits 13 to 15 of the word at offset 38, which are the top 3 bits of
        // byte 38. For example, 5 gives 0xA0 in byte 38 when its other bits are zero.
        BufferManager.WriteBitfieldBased16( this.m_Data, 38, 13, 3, value );
      }
    }

    public void AddSubblock( byte[] subblock )
    {
      // There is no null or empty check here. Every array is appended and added to BlockLength.
      this.m_IOCRSubblocks.Add( subblock );
      this.BlockLength += subblock.Length;
    }
  }
}
