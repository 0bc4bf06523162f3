using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
  /// <summary>
  /// The display text calls a member named GetDebugString, which must exist for the debugger to
  /// show it.
  /// </summary>
  [DebuggerDisplay("Cultures: {GetDebugString,nq}")]
  internal sealed class TargetCultureConfigurationInfo
  {
    #region Fields

    /// <summary>
    /// The LCIDs are captured once at construction; later changes to the hardware configuration are
    /// not seen by this object.
    /// </summary>
    private readonly int[] m_TargetCulturesList;

    #endregion

    #region Construction

    /// <summary>
    /// Requests the configuration object from the HW Config (if any available).
    /// If nothing available, the configuration object will be created but empty.
    /// </summary>
    /// <param name="targetDevice">Target device has the HWCN. It is trivial, if it is the root type.</param>
    public TargetCultureConfigurationInfo(ICoreObject targetDevice)
    {
      // Unlike GetTargetCultureInfos in the table factory, a null facade here is not handled and
      // leads to a NullReferenceException.
      IHwcnMethodFacade hwcnFacade = CreateHWCNFacade(targetDevice);
      m_TargetCulturesList = hwcnFacade.GetTargetCultureList(targetDevice).Select(b => b.LCID).ToArray();
    }

    #endregion
    
    /// <summary>
    /// Returns the internal array itself, so callers that cast it back could change it.
    /// </summary>
    public IEnumerable<int> TargetCultureLCIDs()
    {
      return m_TargetCulturesList;
    }

    private static IHwcnMethodFacade CreateHWCNFacade(ICoreObject targetDevice)
    {
      IWorkingContext workingContext = targetDevice.GetWorkingContext();

      return HwcnMethodFacade.Create(workingContext);

    }
  }
}
