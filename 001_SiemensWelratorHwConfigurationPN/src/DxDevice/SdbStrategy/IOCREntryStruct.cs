/*
 * Holds a fixed 40-byte entry whose fields are written big-endian at fixed offsets into a buffer
 * that ByteArray returns directly. Bytes that no setter covers, such as 0 to 3, 6 to 14 and 36 to
 * 39, stay zero. No length or version is filled in here.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
  internal class IOCREntryStruct
  {
    private byte[] m_Data;

    public IOCREntryStruct()
    {
      this.m_Data = new byte[ 40 ];
    }

    public byte[] ByteArray
    {
      get
      {
        return this.m_Data;
      }
    }

    public int IOCRType
    {
      set
      {
        BufferManager.Write16( this.m_Data, 4, value );
      }
    }

    public int RTClass
    {
      set
      {
        // RTClass takes the low 4 bits of byte 15 and leaves the upper 4 bits as they were. For
        // example, 19 stores 3.
        BufferManager.WriteBitfieldBased8( this.m_Data, 15, 0, 4, value );
      }
    }

    public int DataLength
    {
      set
      {
        BufferManager.Write16( this.m_Data, 16, value );
      }
    }

    public int FrameID
    {
      set
      {
        BufferManager.Write16( this.m_Data, 18, value );
      }
    }

    public int SendClockFactor
    {
      set
      {
        BufferManager.Write16( this.m_Data, 20, value );
      }
    }

    public int ReductionRatio
    {
      set
      {
        BufferManager.Write16( this.m_Data, 22, value );
      }
    }

    public int Phase
    {
      set
      {
        BufferManager.Write16( this.m_Data, 24, value );
      }
    }

    public int Sequence
    {
      set
      {
        BufferManager.Write16( this.m_Data, 26, value );
      }
    }

    public uint FrameSendOffset
    {
      set
      {
        // FrameSendOffset is the only 32-bit field and occupies bytes 28 to 31.
        BufferManager.Write32( this.m_Data, 28, value );
      }
    }

    public int WatchDogFactor
    {
      set
      {
        BufferManager.Write16( this.m_Data, 32, value );
      }
    }

    public int DataHoldFactor
    {
      set
      {
        BufferManager.Write16( this.m_Data, 34, value );
      }
    }
  }
}
