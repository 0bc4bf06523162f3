namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Notification;
    using Siemens.Welrator.HwConfiguration.CommonInterface;

    /// <summary>
    /// The base of the PROFINET IO common-command property adapters: the adapter of one property of a
    /// common-command container for one hardware object (the object the container's notifications are for).
    /// </summary>
    internal class PnIoCommonCommandBaseAdapter : HwcnCommonCommandPropertyAdapterBase
    {
        public PnIoCommonCommandBaseAdapter(IHwcnCommonCommandPropertyContainer owner, string propertyName, ICoreObject hardwareObject)
            : base(owner, propertyName, hardwareObject)
        {
        }
    }
}
