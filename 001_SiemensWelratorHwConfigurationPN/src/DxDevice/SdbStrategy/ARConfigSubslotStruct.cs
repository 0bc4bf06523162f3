/*
 * Builds one subslot record from a 12-byte big-endian header followed by the bytes of the attached
 * data records. ByteArray reads each attached record's buffer at call time, and those records hand
 * back their own arrays, so changes made to a record after it is attached still appear in the
 * output.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
  internal class ARConfigSubslotStruct
  {
    private byte[] m_Data = new byte[ 12 ];
    private int m_BlockLength = 12;
    private IList<ARConfigSubslotDataStruct> m_SubDataBlocks = ( IList<ARConfigSubslotDataStruct> ) new List<ARConfigSubslotDataStruct>();
    /// <summary>
    /// API is kept only in this field and is not written into the header or into ByteArray.
    /// </summary>
    private uint m_API;

    public uint API
    {
      get
      {
        return this.m_API;
      }
      set
      {
        this.m_API = value;
      }
    }

    public byte[] ByteArray
    {
      get
      {
        List<byte> byteList = new List<byte>();
        byteList.AddRange( ( IEnumerable<byte> )this.m_Data );
        foreach ( ARConfigSubslotDataStruct subDataBlock in ( IEnumerable<ARConfigSubslotDataStruct> )this.m_SubDataBlocks )
          byteList.AddRange( ( IEnumerable<byte> )subDataBlock.ByteArray );
        return byteList.ToArray();
      }
    }

    public int SubslotNumber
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

    public uint SubmoduleIdentNr
    {
      set
      {
        BufferManager.Write32( this.m_Data, 4, value );
      }
    }

    public int SubmoduleType
    {
      get
      {
        // SubmoduleType occupies bits 0 and 1 of byte 9. A value of 3 sets both bits, and any
        // higher bits of the value are masked off.
        return BufferManager.ReadBitfieldBased8( this.m_Data, 9, 0, 2 );
      }
      set
      {
        BufferManager.WriteBitfieldBased8( this.m_Data, 9, 0, 2, value );
      }
    }

    public int DiscardIOXS
    {
      set
      {
        // DiscardIOXS is the single bit 5 of the same byte 9, so it can be set without disturbing
        // SubmoduleType.
        BufferManager.WriteBitfieldBased8( this.m_Data, 9, 5, 1, value );
      }
    }

    public void AddSubmoduleData( ARConfigSubslotDataStruct submoduleData )
    {
      // There is no null check here. A null record is added to the list first, and reading its
      // BlockLength then throws NullReferenceException.
      this.m_SubDataBlocks.Add( submoduleData );
      this.m_BlockLength += submoduleData.BlockLength;
    }
  }
}
