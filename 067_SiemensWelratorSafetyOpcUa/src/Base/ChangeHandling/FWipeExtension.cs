using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling
{
    /// <summary>
    /// When a failsafe CPU is wiped, reuses the F-capability-disabled handler so OPC UA safety data
    /// is removed the same way.
    /// </summary>
    public class FWipeExtension : AbstractDlc, ISafetyWipeExtension
    {
        private IOpcUaSafetyFCapabilityDisabled FActivationHandler { get { return Resolve<IOpcUaSafetyFCapabilityDisabled>(); } }

        private FWipeExtension()
        {   }

        protected override void OnPostAttach()
        {
            // Resolves the concrete handler by registered type name, so the wipe path and the
            // deactivation path share one implementation.
            Register<IOpcUaSafetyFCapabilityDisabled>("Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling.FActivationChangeHandler");
        }

        public void WipeFCpu(IFCpu fcpu)
        {
            FActivationHandler.HandleFCapabilityDisabled(fcpu);
        }
    }
}
