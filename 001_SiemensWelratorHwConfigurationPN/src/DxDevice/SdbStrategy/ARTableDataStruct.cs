/*
 * Builds a table block made of the inherited 8-byte header, then a pointer area of 28 bytes (32
 * when an IR info block is requested), then payloads appended in call order. Each payload setter
 * appends to the inherited sub-block list and grows BlockLength, and ByteArray writes out the
 * header, the pointer area and the payloads in that order. The pointer fields are plain 16-bit
 * values set by the caller, and nothing here derives them from where payloads land, so the caller
 * must keep them consistent with the append order.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
  internal class ARTableDataStruct : ARBlockStruct
  {
    private byte[] m_Data;

    public ARTableDataStruct( bool generateIrInfoBlock )
    {
      // PointerIRInfoData writes at offset 28, which fits only in the 32-byte variant. In the
      // 28-byte variant that setter throws IndexOutOfRangeException.
      this.m_Data = generateIrInfoBlock ? new byte[ 32 ] : new byte[ 28 ];
      // This runs after the base constructor has set a length of 8 and version 256. It gives 8 +
      // 28 = 36, or 8 + 32 = 40 with the IR info block.
      this.BlockLength = this.Header.Length + this.m_Data.Length;
    }

    /// <summary>
    /// Overrides the base output so the pointer area sits between the header and the sub-blocks.
    /// </summary>
    public override byte[] ByteArray
    {
      get
      {
        List<byte> byteList = new List<byte>();
        byteList.AddRange( ( IEnumerable<byte> )this.Header );
        byteList.AddRange( ( IEnumerable<byte> )this.m_Data );
        foreach ( byte[] subBlock in ( IEnumerable<byte[]> )this.SubBlocks )
          byteList.AddRange( ( IEnumerable<byte> )subBlock );
        return byteList.ToArray();
      }
    }

    public int ARTableLength
    {
      set
      {
        BufferManager.Write16( this.m_Data, 0, value );
      }
    }

    public int CountPointers
    {
      get
      {
        // CountPointers is stored as given and is not derived from which pointer fields were set.
        return BufferManager.Read16( this.m_Data, 2 );
      }
      set
      {
        BufferManager.Write16( this.m_Data, 2, value );
      }
    }

    public int PointerCommunication
    {
      set
      {
        BufferManager.Write16( this.m_Data, 4, value );
      }
    }

    public int PointerConfiguration
    {
      set
      {
        BufferManager.Write16( this.m_Data, 6, value );
      }
    }

    public int PointerIOCRData
    {
      set
      {
        BufferManager.Write16( this.m_Data, 8, value );
      }
    }

    public int PointerIOCRMulticastData
    {
      set
      {
        BufferManager.Write16( this.m_Data, 10, value );
      }
    }

    public int PointerAlarmCR
    {
      set
      {
        BufferManager.Write16( this.m_Data, 12, value );
      }
    }

    public int PointerRecordCR
    {
      set
      {
        BufferManager.Write16( this.m_Data, 14, value );
      }
    }

    public int PointerAddressTable
    {
      set
      {
        BufferManager.Write16( this.m_Data, 16, value );
      }
    }

    public int PointerParameterTable
    {
      set
      {
        BufferManager.Write16( this.m_Data, 18, value );
      }
    }

    public int PointerConsistencyTable
    {
      set
      {
        BufferManager.Write16( this.m_Data, 20, value );
      }
    }

    public int PointerLocalSCFAdaptionTable
    {
      set
      {
        BufferManager.Write16( this.m_Data, 22, value );
      }
    }

    public int PointerAdditionalAddressTable
    {
      set
      {
        BufferManager.Write16( this.m_Data, 24, value );
      }
    }

    public int PointerARRecordTable
    {
      set
      {
        BufferManager.Write16( this.m_Data, 26, value );
      }
    }

    public int PointerIRInfoData
    {
      set
      {
        BufferManager.Write16( this.m_Data, 28, value );
      }
    }

    public byte[] Configuration
    {
      set
      {
        // Unlike AddSubblock, these setters do not skip empty arrays and do not raise BlockCount.
        // Each assignment appends again, so setting the same property twice writes its payload
        // twice. A null value is added to the list and then throws NullReferenceException when its
        // Length is read.
        this.SubBlocks.Add( value );
        this.BlockLength += value.Length;
      }
    }

    public byte[] IOCRData
    {
      set
      {
        this.SubBlocks.Add( value );
        this.BlockLength += value.Length;
      }
    }

    public byte[] IOCRMulticastData
    {
      set
      {
        this.SubBlocks.Add( value );
        this.BlockLength += value.Length;
      }
    }

    public byte[] AddressTable
    {
      set
      {
        this.SubBlocks.Add( value );
        this.BlockLength += value.Length;
      }
    }

    public byte[] ParameterTable
    {
      set
      {
        this.SubBlocks.Add( value );
        this.BlockLength += value.Length;
      }
    }

    public byte[] ConsistencyTable
    {
      set
      {
        this.SubBlocks.Add( value );
        this.BlockLength += value.Length;
      }
    }

    public byte[] IRInfoBlock
    {
      set
      {
        this.SubBlocks.Add( value );
        this.BlockLength += value.Length;
      }
    }
  }
}
