/*
 * Holds a fixed 12-byte record whose fields are written big-endian at fixed offsets into a buffer
 * that ByteArray returns directly, without copying it.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
  internal class ARConfigSubslotDataStruct
  {
    private byte[] m_Data = new byte[ 12 ];

    public byte[] ByteArray
    {
      get
      {
        return this.m_Data;
      }
    }

    public int BlockLength
    {
      get
      {
        // This is always 12, because no member replaces or resizes the buffer.
        return this.m_Data.Length;
      }
    }

    public int DataDescriptionType
    {
      set
      {
        // Only bit 0 of byte 1 is written, so just the lowest bit of the value is kept and the
        // other bits of that byte are left as they were.
        BufferManager.WriteBit( this.m_Data, 1, 0, value );
      }
    }

    public int DataLength
    {
      set
      {
        BufferManager.Write16( this.m_Data, 2, value );
      }
    }

    public int IOPSLength
    {
      set
      {
        BufferManager.Write16( this.m_Data, 4, value );
      }
    }

    public int IOCSLength
    {
      set
      {
        BufferManager.Write16( this.m_Data, 6, value );
      }
    }
  }
}
