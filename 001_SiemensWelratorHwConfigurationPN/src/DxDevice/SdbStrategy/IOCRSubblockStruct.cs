/*
 * Builds a block from a 20-byte header, with an API count at offset 18, followed by API sub-blocks
 * appended in order. ByteArray joins the header and the sub-blocks. AddAPI does not change
 * APICount, so the caller must set it.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
  internal class IOCRSubblockStruct
  {
    private byte[] m_Data = new byte[ 20 ];
    private IList<byte[]> m_APISubblocks = ( IList<byte[]> ) new List<byte[]>();
    private int m_BlockLength = 20;

    public byte[] ByteArray
    {
      get
      {
        List<byte> byteList = new List<byte>();
        byteList.AddRange( ( IEnumerable<byte> )this.m_Data );
        foreach ( byte[] apiSubblock in ( IEnumerable<byte[]> )this.m_APISubblocks )
          byteList.AddRange( ( IEnumerable<byte> )apiSubblock );
        return byteList.ToArray();
      }
    }

    public int APICount
    {
      set
      {
        // This is the only header write in the class, so header bytes 0 to 17 stay zero.
        BufferManager.Write16( this.m_Data, 18, value );
      }
    }

    public void AddAPI( byte[] subblock )
    {
      this.m_APISubblocks.Add( subblock );
      this.m_BlockLength += subblock.Length;
    }
  }
}
