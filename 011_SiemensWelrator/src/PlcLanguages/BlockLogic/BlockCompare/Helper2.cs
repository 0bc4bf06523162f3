using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using IBlock = Siemens.Welrator.PlcLanguages.Utilities.IIecplBlock;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
  internal static class Helper2
  {
    /// <summary>
    /// Online objects always get their cultures from the online service, and usedCultures is
    /// ignored for them. Offline, the flag selects between the context's used cultures and the
    /// target culture list.
    /// </summary>
    internal static IEnumerable<CultureInfo> GetCultures(ICoreObject target, bool usedCultures)
    {
      var wc = target.GetWorkingContext();
      if (target.IsOnlineObject())
      {
        var onlineCulture = ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).LoadDlc<IOnlineCultureService>(wc, "PlcLanguages.BlockLogic.OnlineCultureService");
        return onlineCulture.GetUsedCultures(target);
      }

      if (usedCultures)
        return target.Context.GetUsedCultures();

      var hwcnFacade = HwcnMethodFacade.Create(wc);
      return hwcnFacade.GetTargetCultureList(target);
    }

    /// <summary>
    /// When a safety block is read back from online AB then it may require
    /// it's checksum value to be reported when security checks are performed
    /// and this method is just an application of this requirement.
    /// The logic may change when the checksum of a safety block is available
    /// via stream object of type ".scheck".
    /// </summary>
    /// <param name="block">Object to be tested.</param>
    /// <param name="blockChecksum">Reference to the value of the checksum that's obtained.</param>
    /// <returns> Method success status.</returns>
    internal static bool GetSafetyBlockChecksum(IBlock block, out int blockChecksum)
    {
      if (!IecplUtilitiesFacade.Instance.IsFailsafeBlock(block))
      { //Not a safety block, avoid further execution.
        blockChecksum = 0;
        return false;
      }
      object blockChecksumAsObject = null;
      #region Get the checksum of a safety block based the login mode of a containing PLC.

      // Online classic PLCs use "Checksum" and fall back to the loadable binary when it is missing
      // or "0". Other online PLCs use "BlockChecksum".
      if (block.CoreObject.IsOnlineObject())
      {//Non MC7 and MC7+
        if (block.PLC.IsClassicPLC)
        {
          blockChecksumAsObject = block.GetExpandoBlockAttribute("Checksum");
          if (null == blockChecksumAsObject || blockChecksumAsObject.ToString().Equals("0"))
            blockChecksumAsObject = ClassicOnlineCheckSumForSafety(block);
        }
        else
        {//MC7+
          blockChecksumAsObject = block.GetExpandoBlockAttribute("BlockChecksum");
        }
      }
      else if (block.LoadableBinary is object && block.CurrentChangeState == ChangeState.Consistent)
      {
        blockChecksumAsObject = block.GetExpandoBlockAttribute("BlockChecksum");
      }
      #endregion
      if (null == blockChecksumAsObject)
        blockChecksum = 0;
      else
        blockChecksum = (int)blockChecksumAsObject;

      return true;
    }

    private static int ClassicOnlineCheckSumForSafety(IBlock block)
    {
      int checkSum = 0;
      var classicLoadableBinary = (Siemens.Welrator.Lang.Blocks.DOLExternal.IClassicLoadableBinary)block.LoadableBinary;
      if (classicLoadableBinary is null)
        return checkSum;

      string checksum = classicLoadableBinary.Checksum;
      if (string.IsNullOrEmpty(checksum))
        return checkSum;

      // The string is parsed as hex after an optional "0x" prefix, so "0x1A" gives 26. If parsing
      // fails, TryParse sets the value to 0.
      if (checksum.StartsWith("0x"))
        checksum = checksum.Substring(2);

      _ = int.TryParse(checksum, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out checkSum);
      return checkSum;
    }
  }
}
