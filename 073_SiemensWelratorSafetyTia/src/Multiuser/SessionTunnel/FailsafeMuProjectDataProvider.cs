using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.Safety.Tia.Multiuser.SessionTunnel
{
    /// <summary>
    /// Class that provides any neccessary project data for Failsafe. This is the TIA implenentation.
    /// </summary>
    internal class FailsafeMuProjectDataProvider : AbstractDlc, IFailsafeMuProjectDataProvider
    {
        #region Construction and Destruction

        /// <summary>
        /// Constructor
        /// </summary>
        private FailsafeMuProjectDataProvider()
        {
        }

        #endregion

        #region Overridables

        /// <summary>
        /// Will be called after AttachDlc/SetContext. DLC-Linking takes place here.
        /// </summary>
        protected override void OnPostAttach()
        {
            // Dependencies are registered before this provider is added to the mediator, so calls
            // arriving through the mediator can resolve them.
            this.Register<ICoreContext>(Dlcs.CoreContext);
            this.Register<IFailsafeMuProjectDataMediator>(Dlcs.FailsafeMuProjectDataMediator);
            this.Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            this.Register<INotificationTrace>(Dlcs.NotificationTrace);
            RegisterInstanceAtMuTunnelMediator();
        }

        /// <summary>
        /// Deinitializes a context before the component is detached.
        /// </summary>
        protected override void OnPreDetach()
        {
            // Removes this provider from the mediator; a provider left registered there could
            // still receive calls after detach.
            base.OnPreDetach();
            UnregisterInstanceAtMuTunnelMediator();
        }

        #endregion

        #region IFailsafeMuProjectDataProvider Members

        /// <summary>
        /// This method gets the current Fast Commissioning ONLY state for all F-CPUs in the opened project
        /// </summary>
        /// <returns></returns>
        public IDictionary<object, FastCommissioningCompileKind> GetFastCommissiongStates()
        {
            // The trace records a project close when states are read, and
            // SetFastCommissioningStates records an open.
            if (Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.NotificationTraceMultiUserValue))
            {
                Resolve<INotificationTrace>().MultiUserProjectClosed();
            }
            IDictionary<object, FastCommissioningCompileKind> ret = new Dictionary<object, FastCommissioningCompileKind>();

            foreach (IFCpu fCpu in this.GetAllFCpus())
            {
                // Keyed by CPU id; a CPU without F-program settings reports Unknown. Add throws if
                // two CPUs share an id.
                ret.Add(fCpu.Id, fCpu.HasFProgramSettings ? fCpu.FProgramSettings.FastCommissioningCompileKind : FastCommissioningCompileKind.Unknown);
            }

            return ret;
        }

        /// <summary>
        /// This method sets the FastCommissioningOnly state for the given cp.
        /// The state will be evaluated when an fastCommissioningOnly compile is executed.
        /// </summary>
        public void SetFastCommissioningStates(IDictionary<object, FastCommissioningCompileKind> fastCommissioningStates)
        {
            foreach (var entry in fastCommissioningStates)
            {
                // Each key must be an ObjectId, or the cast throws. Unknown ids and CPUs without
                // F-program settings are skipped silently.
                ICoreObject fCpuObject = this.Resolve<ICoreContext>().LookupInstance((Automation.ObjectFrame.ObjectId)entry.Key);
                IFCpu fCpu;
                if (fCpuObject != null && this.FailsafeObjectFactory.TryCreate<IFCpu>(fCpuObject, out fCpu))
                {
                    if (fCpu.HasFProgramSettings)
                    {
                        fCpu.FProgramSettings.FastCommissioningCompileKind = entry.Value;
                    }
                }
            }
            if (Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.NotificationTraceMultiUserValue))
            {
                Resolve<INotificationTrace>().MultiUserProjectOpened();
            }
        }

        /// <summary>
        /// Gets all F-CPUs
        /// </summary>
        /// <returns>A list of all F-CPUs that are currently in the tia project. </returns>
        private IEnumerable<IFCpu> GetAllFCpus()
        {
            // ToListAndDispose copies the core objects into a list before the failsafe wrappers
            // are created.
            return this.FailsafeObjectFactory.TryCreateList<IFCpu>(CommonUtilities.GetAllCoreObjectsOfType(S7ControllerTargetData.TypeId, this.Resolve<ICoreContext>()).ToListAndDispose());
        }

        #endregion

        #region MuTunnel interaction

        /// <summary>
        /// Register this instance on the MuTunnel mediator
        /// </summary>
        private void RegisterInstanceAtMuTunnelMediator()
        {
            this.Resolve<IFailsafeMuProjectDataMediator>().RegisterProjectDataProvider(this);
        }

        /// <summary>
        /// Unregister this instance on the MuTunnel mediator
        /// </summary>
        private void UnregisterInstanceAtMuTunnelMediator()
        {
            this.Resolve<IFailsafeMuProjectDataMediator>().UnregisterProjectDataProvider(this);
        }



        #endregion
    }
}
