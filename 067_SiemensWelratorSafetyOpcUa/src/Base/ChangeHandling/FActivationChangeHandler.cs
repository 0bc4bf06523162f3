using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Client;
using Siemens.Welrator.Safety.OpcUa.Server;

namespace Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling
{
    /// <summary>
    /// Deletes OPC UA safety data from a CPU when its F capability is switched off.
    /// </summary>
    internal class FActivationChangeHandler : AbstractDlc, IOpcUaSafetyFCapabilityDisabled
    {
        private IClientService ClientService { get { return Resolve<IClientService>(); } }
        private IServerService ServerService { get { return Resolve<IServerService>(); } }

        private FActivationChangeHandler() { }

        protected override void OnPostAttach()
        {
            Register<IClientService>("Siemens.Welrator.Safety.OpcUa.Client.ClientService");
            Register<IServerService>("Siemens.Welrator.Safety.OpcUa.Server.ServerService");
        }

        #region interface implementation
        void IOpcUaSafetyFCapabilityDisabled.HandleFCapabilityDisabled(IFCpu fCpu)
        {
            // A null CPU is ignored rather than treated as an error.
            if (fCpu != null)
            {
                DeleteSafetyData(fCpu);
            }
        }
        #endregion


        /// <summary>
        /// Server side first, then client side; both always run for a non-null CPU.
        /// </summary>
        private void DeleteSafetyData(IFCpu fCpu)
        {
            ServerService.RemoveSafety(fCpu);
            ClientService.RemoveSafety(fCpu);
        }
    }
}
