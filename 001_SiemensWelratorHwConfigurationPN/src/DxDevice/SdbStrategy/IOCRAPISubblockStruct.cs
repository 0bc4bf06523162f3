/*
 * Serializes one API entry from the related IO data and IOCS lists kept in the base class.
 * ByteArray writes the 32-bit API, then a 16-bit count and each data entry, then two zero bytes.
 * It then writes a count and each IOCS entry, then two more zero bytes, all big-endian.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
  internal class IOCRAPISubblockStruct : IOCRRelatedSubblockStruct
  {
    private uint m_API;

    public byte[] ByteArray
    {
      get
      {
        List<byte> byteList = new List<byte>();
        byte[] arr1 = new byte[ 4 ];
        BufferManager.Write32( arr1, 0, this.m_API );
        byteList.AddRange( ( IEnumerable<byte> )arr1 );
        byte[] arr2 = new byte[ 2 ];
        BufferManager.Write16( arr2, 0, this.RelatedIODataList.Count );
        byteList.AddRange( ( IEnumerable<byte> )arr2 );
        foreach ( RelatedIOBlockStruct relatedIoData in ( IEnumerable<RelatedIOBlockStruct> )this.RelatedIODataList )
          byteList.AddRange( ( IEnumerable<byte> )relatedIoData.ToByteArray );
        byte[] numArray = new byte[ 2 ];
        byteList.AddRange( ( IEnumerable<byte> )numArray );
        // arr2 is reused only after its first count was copied into byteList, so overwriting it
        // leaves the earlier count intact. With 2 data entries and 1 IOCS entry, the output is 4 +
        // 2 + data + 2 + 2 + IOCS + 2 bytes.
        BufferManager.Write16( arr2, 0, this.RelatedIOCSList.Count );
        byteList.AddRange( ( IEnumerable<byte> )arr2 );
        foreach ( RelatedIOBlockStruct relatedIocs in ( IEnumerable<RelatedIOBlockStruct> )this.RelatedIOCSList )
          byteList.AddRange( ( IEnumerable<byte> )relatedIocs.ToByteArray );
        byteList.AddRange( ( IEnumerable<byte> )numArray );
        return byteList.ToArray();
      }
    }

    public uint API
    {
      set
      {
        // The API is only stored here and is serialized when ByteArray is read, so it can be set
        // at any point before then.
        this.m_API = value;
      }
    }
  }
}
