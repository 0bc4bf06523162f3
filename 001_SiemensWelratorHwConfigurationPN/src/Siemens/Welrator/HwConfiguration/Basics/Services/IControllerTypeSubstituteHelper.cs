namespace Siemens.Welrator.HwConfiguration.Basics.Services
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// The hardware configuration's service (a DLC) that turns a controller target of a library into a stand-in
    /// ("shell") for any controller of its kind: its order number and firmware become generic.
    /// </summary>
    public interface IControllerTypeSubstituteHelper
    {
        /// <summary>Sets the generic object type of the controller target that had the order number and firmware.</summary>
        void SetShellConfigObjectType(ICoreObject controllerTarget, string orderNumber, string firmwareVersion);
    }
}
