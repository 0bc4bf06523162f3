/*
 * Builds a byte block from an 8-byte header followed by sub-blocks appended in order, and keeps
 * the header's length and count fields in step with each append. Header fields are stored
 * big-endian through BufferManager: the length at offset 0, the version at 2 and the count at 6.
 * Callers add sub-blocks and any padding, then read ByteArray, which returns the header and the
 * sub-blocks joined in insertion order.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
  internal class ARBlockStruct
  {
    private byte[] m_Header = new byte[ 8 ];
    private IList<byte[]> m_SubBlocks = ( IList<byte[]> ) new List<byte[]>();

    public ARBlockStruct()
    {
      // The length starts at the header size alone, so each append only has to add that
      // sub-block's size to it.
      this.BlockLength = 8;
      this.BlockVersion = 256;
    }

    protected byte[] Header
    {
      get
      {
        return this.m_Header;
      }
      set
      {
        this.m_Header = value;
      }
    }

    protected IList<byte[]> SubBlocks
    {
      get
      {
        return this.m_SubBlocks;
      }
      set
      {
        this.m_SubBlocks = value;
      }
    }

    public virtual byte[] ByteArray
    {
      get
      {
        List<byte> byteList = new List<byte>();
        byteList.AddRange( ( IEnumerable<byte> )this.m_Header );
        foreach ( byte[] subBlock in ( IEnumerable<byte[]> )this.m_SubBlocks )
          byteList.AddRange( ( IEnumerable<byte> )subBlock );
        return byteList.ToArray();
      }
    }

    public int BlockLength
    {
      get
      {
        return BufferManager.Read16( this.m_Header, 0 );
      }
      set
      {
        BufferManager.Write16( this.m_Header, 0, value );
      }
    }

    public int BlockVersion
    {
      set
      {
        BufferManager.Write16( this.m_Header, 2, value );
      }
    }

    public int BlockCount
    {
      get
      {
        return BufferManager.Read16( this.m_Header, 6 );
      }
      set
      {
        BufferManager.Write16( this.m_Header, 6, value );
      }
    }

    public virtual void AddSubblock( byte[] subblock )
    {
      // Null or empty sub-blocks are skipped and change neither BlockCount nor BlockLength.
      if ( subblock == null || subblock.Length == 0 )
        return;
      this.m_SubBlocks.Add( subblock );
      ++this.BlockCount;
      this.BlockLength += subblock.Length;
    }

    public void AlignmentBlock( int alignmentLength )
    {
      // Pads to the next multiple of the alignment. A length of 30 with alignment 8 gives 30 % 8 =
      // 6, so 2 pad bytes and a new length of 32. A length that is already a multiple gives 0. An
      // alignment of 0 throws DivideByZeroException.
      int padLength = this.BlockLength % alignmentLength == 0 ? 0 : alignmentLength - this.BlockLength % alignmentLength;
      // The padding entry is added even when it is 0 bytes long, and unlike AddSubblock it does
      // not raise BlockCount.
      this.m_SubBlocks.Add( new byte[ padLength ] );
      this.BlockLength += padLength;
    }
  }
}
