/*
 * Builds one slot record from a 20-byte big-endian header followed by appended submodule byte
 * blocks. AddSubmodule keeps the length at offset 0 and the count at offset 18 in step with the
 * appended data. ByteArray joins the header and the submodules in insertion order.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
  internal class ARConfigSlotStruct
  {
    private byte[] m_Data = new byte[ 20 ];
    private IList<byte[]> m_SubSlots = ( IList<byte[]> ) new List<byte[]>();

    public ARConfigSlotStruct()
    {
      // The length starts at the 20-byte header, and each submodule adds its own size to it.
      this.SlotBlockLength = 20;
    }

    public byte[] ByteArray
    {
      get
      {
        List<byte> byteList = new List<byte>();
        byteList.AddRange( ( IEnumerable<byte> )this.m_Data );
        foreach ( byte[] subSlot in ( IEnumerable<byte[]> )this.m_SubSlots )
          byteList.AddRange( ( IEnumerable<byte> )subSlot );
        return byteList.ToArray();
      }
    }

    public int SlotBlockLength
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

    public int SubmoduleDataBlockVersion
    {
      set
      {
        BufferManager.Write16( this.m_Data, 2, value );
      }
    }

    public int SlotNumber
    {
      set
      {
        BufferManager.Write16( this.m_Data, 4, value );
      }
    }

    public uint ModuleIdentNr
    {
      set
      {
        BufferManager.Write32( this.m_Data, 8, value );
      }
    }

    /// <summary>
    /// AddSubmodule does not touch this field, so callers must set it separately.
    /// </summary>
    public int MaxSubmoduleNr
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

    public int SubmoduleCount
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

    public void AddSubmodule( byte[] subblock )
    {
      // Null or empty arrays are ignored. For example, adding a 12-byte submodule and then a
      // 24-byte submodule gives a length of 20 + 12 + 24 = 56 and a count of 2.
      if ( subblock == null || subblock.Length == 0 )
        return;
      this.m_SubSlots.Add( subblock );
      this.SlotBlockLength += subblock.Length;
      ++this.SubmoduleCount;
    }
  }
}
