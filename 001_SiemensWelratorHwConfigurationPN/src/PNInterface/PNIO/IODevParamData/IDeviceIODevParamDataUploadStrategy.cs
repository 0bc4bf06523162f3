/*
 * Supplies the PROFINET device SDB upload strategy to the IO-device parameter-data upload logic in
 * the base class, for an interface submodule that acts as an I-device. The strategy is looked up
 * once through SDBCompileUtility, using the interface submodule and the local-I-device flag, and
 * is then reused.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.SDB;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.IODevParamData
{
  internal class IDeviceIODevParamDataUploadStrategy : IODeviceIODevParamDataUploadStrategy
  {
    /// <summary>
    /// Cache for the strategy resolved by UploadStrategy; it stays null until the first read of
    /// that property.
    /// </summary>
    private IPnDeviceSdbUploadStrategy m_PnDeviceSdbUploadStrategy;

    /// <summary>
    /// Passed unchanged to SDBCompileUtility.GetSDBStrategy, so it selects which strategy the
    /// lookup returns.
    /// </summary>
    private bool IsLocalIDevice { get; set; }

    internal IDeviceIODevParamDataUploadStrategy(
      ICoreObject interfaceSubmodule,
      ICoreObject ioDeviceConnector,
      bool isLocalIDevice)
      : base(interfaceSubmodule, ioDeviceConnector) => this.IsLocalIDevice = isLocalIDevice;

    /// <summary>
    /// Resolves the strategy lazily and caches it. The result is cast with "as", so a strategy of
    /// another type becomes null. In that case the cache stays empty and the lookup runs again on
    /// the next read.
    /// </summary>
    protected override IPnDeviceSdbUploadStrategy UploadStrategy
    {
      get
      {
        if (this.m_PnDeviceSdbUploadStrategy == null)
          this.m_PnDeviceSdbUploadStrategy = SDBCompileUtility.GetSDBStrategy((IConfigObject) this.InterfaceSubmodule, this.IsLocalIDevice) as IPnDeviceSdbUploadStrategy;
        return this.m_PnDeviceSdbUploadStrategy;
      }
    }
  }
}
