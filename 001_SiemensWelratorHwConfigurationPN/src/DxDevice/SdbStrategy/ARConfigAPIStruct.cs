/*
 * Reuses the block header and writes API big-endian into header bytes 0 to 3, which are the same
 * bytes that hold BlockLength and BlockVersion.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
  internal class ARConfigAPIStruct : ARBlockStruct
  {
    public uint API
    {
      set
      {
        BufferManager.Write32( this.Header, 0, value );
      }
    }
  }
}
