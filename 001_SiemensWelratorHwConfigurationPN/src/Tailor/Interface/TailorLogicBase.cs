/*
 * Exposes the tailoring state of an IO controller interface that a subclass supplies through
 * IoControllerInterface. Each property hands that interface to AddressTailorUtility or
 * MachineTailorUtility and returns or sets the result, so no state is kept here.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressTailor;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.Interface
{
  public abstract class TailorLogicBase
  {
    protected abstract IConfigObject IoControllerInterface { get; }

    public bool AddressTailoringEnabled
    {
      get => AddressTailorUtility.IsAddressTailoringEnabledIoControllerInterfaceStartObject(this.IoControllerInterface);
      set
      {
        // Enabling only takes effect where address tailoring is supported; on an unsupported
        // interface the state is always written as false, even when true is assigned.
        if (this.AddressTailoringSupported)
          AddressTailorUtility.SetAddressTailoringState(this.IoControllerInterface, value);
        else
          AddressTailorUtility.SetAddressTailoringState(this.IoControllerInterface, false);
      }
    }

    public bool AddressTailoringSupported => AddressTailorUtility.IsAddressTailoringSupportedIoControllerInterfaceStartObject(this.IoControllerInterface);

    public bool MachineTailoringSupported => MachineTailorUtility.IsMachineTailoringSupportedIoControllerInterfaceStartObject(this.IoControllerInterface);

    public bool MachineTailorable => MachineTailorUtility.IsIoSystemMachineTailorable(this.IoControllerInterface);
  }
}
