using RefToKind = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind;
namespace Siemens.Welrator.PlcLanguages.FwData
{
  using System;
  using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
  using Siemens.Welrator.PlcLanguages.BlockLogic;

  /// <summary>
  /// Helper to create RID depending on Plc library info.
  /// </summary>
  public static class RIdCreationHelper
  {
    /// <summary>
    /// Creates new RId from the arguments.
    /// </summary>
    /// <param name="block">Block.</param>
    /// <param name="structIndex">Structure index in data block.</param>
    /// <param name="isArray">Indicates if referee is an array.</param>
    /// <param name="refToKind">specifies the storage min usage</param>
    /// <returns>RId2.</returns>
    public static RId2 CreateRidFromBlock(this IIECPLObject block, byte structIndex = 0, bool isArray = false,
       RefToKind refToKind = default(RefToKind))
    {
      if (block == null)
      {
        throw new ArgumentNullException(nameof(block));
      }

      var plcLibInfo = block.PlcLibraryInfo;
      // Library blocks take their id from the library info, so structIndex and the block number
      // are not used. Only blocks without library info are built from block type and number.
      if (plcLibInfo == null)
      {
        // The cast keeps only the low 16 bits, so block numbers must fit in 0 to 65535.
        var blockNr = (ushort)block.Number;
        return new RId2(block.Blocktype, structIndex, blockNr, isArray, false, refToKind);
      }

      return new RId2(plcLibInfo.RId, isArray, refToKind);
    }
  }
}
