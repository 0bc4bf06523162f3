/*
 * Exposes failsafe login operations by forwarding every member, including LoginStateChanged
 * subscriptions, to a provider service that OnPostAttach registers and then resolves. Until
 * OnPostAttach has run the forwarding property is null, so any login call or event subscription
 * made before attach throws a NullReferenceException.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
    internal sealed class FailsafeAccessControl 
        : AbstractDlc, IFailsafeAccessControl
    {
        private IFailsafeAccessControl FailsafeAccessControlProviderService { get; set; }

        /// <summary>
        /// Handlers are attached directly to the provider's event, so notifications arrive with the
        /// provider's sender and arguments rather than this object's.
        /// </summary>
        public event EventHandler<CoreObjectEventArgs> LoginStateChanged
        {
            add { FailsafeAccessControlProviderService.LoginStateChanged += value; }
            remove { FailsafeAccessControlProviderService.LoginStateChanged -= value; }
        }

        private FailsafeAccessControl()
            : base()
        {
        }

        public AccessRight Login(IFCpu plc, IWorkingContext wc)
        {
            return FailsafeAccessControlProviderService.Login(plc, wc);
        }

        public AccessRight GetLoginState(ICoreObject plc)
        {
            return FailsafeAccessControlProviderService.GetLoginState(plc);;
        }

        public void SetLoginState(ObjectId plcId, AccessRight accessRight)
        {
            FailsafeAccessControlProviderService.SetLoginState(plcId, accessRight);
        }

        protected override void OnPostAttach()
        {
            base.Register<IFailsafeAccessControlProviderService>(Dlcs.FailsafeAccessControlProviderService);
            // The resolve asks for the same service type registered on the line above; the as cast
            // leaves the property null if the resolved object does not implement
            // IFailsafeAccessControl.
            FailsafeAccessControlProviderService = Resolve<IFailsafeAccessControlProviderService>() as IFailsafeAccessControl;
        }

    }
}
