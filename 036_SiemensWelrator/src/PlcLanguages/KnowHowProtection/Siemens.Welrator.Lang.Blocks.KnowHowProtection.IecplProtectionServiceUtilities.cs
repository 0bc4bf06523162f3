/*
 * Marks a block that has system know-how protection as encrypted with empty content. It first
 * checks the block's protection mode, then asks the protection service, loaded through the block's
 * locator, for one empty encrypted blob. That result is written into the data attribute of every
 * compile unit, and plus code blocks are then asked to recompute their load memory length.
 */
using IIECPLBlock = Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject;
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtectionService;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.KnowHowProtection
{
  /// <summary>
  /// Provides helpers for the know-how protection service.
  /// </summary>
  public static class IecplProtectionServiceUtilities
  {
    /// <summary>
    /// Sets an empty encrypted CoreXmlBlob on all compile units of the block.
    /// </summary>
    /// <param name="codeBlock">The block that should get the encrypted CoreXmlBlob.</param>
    public static void SetEmptyEncryptedCoreXmlBlob(ICodeBlock codeBlock)
    {
      if (codeBlock == null)
        throw new ArgumentNullException(nameof(codeBlock));

      ICoreAttributes attributeSet = codeBlock.CoreObject.GetAttributeSet<ICoreAttributes>();
      // Only blocks with system know-how protection are accepted; any other mode, including no
      // protection, throws an ArgumentException before any compile unit is touched.
      if (attributeSet.Protection != ProtectionMode.SystemKnowHowProtection)
      {
        throw new ArgumentException(
          "parameter compileUnits does not belong to a block with SystemKnowHowProtection!");
      }

      // The blob is fetched once, before the loop, and that single result is assigned to every
      // compile unit.
      CoreXmlBlob updatedCoreXmlBlob = 
        ((IIECPLBlock)codeBlock).DlcLocater().LoadDlc<IProtectionService>(
          "Siemens.Simatic.Lang.Blocks.DOLInternal.KnowHowProtectionService").
            GetEmptyEncryptedCoreXmlBlob();

      foreach (ICompileUnit compileUnit in codeBlock.CompileUnits)
      {
        ICompileUnitData labelDescriptionData = compileUnit.CoreObject.GetAttributeSet<ICompileUnitData>();
        labelDescriptionData.Data = updatedCoreXmlBlob;
      }

      // trigger update
      (codeBlock as IPlusCodeBlock)?.RefreshLoadMemoryLength();
    }
  }
}
