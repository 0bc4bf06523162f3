/*
 * Holds a block whose size the caller chooses. The constructor stamps the length, version 256 and
 * reference 1 into it, and the remaining fields are written big-endian at fixed offsets. ByteArray
 * returns the buffer itself.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
  internal class IOCRMCStruct
  {
    private byte[] m_Data;

    public IOCRMCStruct( int blockLength )
    {
      // blockLength must be at least 22 plus the station name's length, because the name is copied
      // from offset 22 and nothing grows the array.
      this.m_Data = new byte[ blockLength ];
      this.MIOCR_Block_Len = blockLength;
      this.MIOCR_BlockVersion = 256;
      this.MIOCR_Reference = 1;
    }

    public byte[] ByteArray
    {
      get
      {
        return this.m_Data;
      }
    }

    public int MIOCR_Block_Len
    {
      set
      {
        BufferManager.Write16( this.m_Data, 0, value );
      }
    }

    public int MIOCR_BlockVersion
    {
      set
      {
        BufferManager.Write16( this.m_Data, 2, value );
      }
    }

    public int MIOCR_Reference
    {
      set
      {
        BufferManager.Write16( this.m_Data, 4, value );
      }
    }

    public byte[] IOCRMulticastAddress
    {
      set
      {
        // Copies the whole array from offset 6, so anything longer than 6 bytes runs into the
        // field at offset 12.
        BufferManager.WriteBuffer( this.m_Data, 6, value );
      }
    }

    public int MProviderAddressResolutionPropertiesProtocol
    {
      set
      {
        BufferManager.Write16( this.m_Data, 12, value );
      }
    }

    public int MProviderAddressResolutionPropertiesFactor
    {
      set
      {
        BufferManager.Write16( this.m_Data, 14, value );
      }
    }

    public uint MCITimeoutFactor
    {
      set
      {
        BufferManager.Write32( this.m_Data, 16, value );
      }
    }

    public int MProviderStationNameLength
    {
      set
      {
        // The name length is written separately from the name, so callers must keep the two
        // consistent.
        BufferManager.Write16( this.m_Data, 20, value );
      }
    }

    public byte[] MProviderStationName
    {
      set
      {
        // The name is copied as raw bytes, with no padding or length check.
        BufferManager.WriteBuffer( this.m_Data, 22, value );
      }
    }
  }
}
