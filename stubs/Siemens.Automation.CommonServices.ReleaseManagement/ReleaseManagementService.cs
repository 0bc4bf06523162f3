// Stand-in for the host framework: the release management service DLC
// ("Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService"). The open project is kept compatible
// with V21.0 (the newest project version the parts name), and the products a target needs count as installed: they are
// the parts the start loads.
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    [DlcServiceId("Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService")]
    public sealed class ReleaseManagementService : IReleaseManagementService, IDlc
    {
        public Version ProjectCompatibilityVersion { get; } = new Version(21, 0, 0, 0);

        public void UpdateProductVersions(IEnumerable<ICoreObject> coreObjects)
        {
        }

        public bool AreProductsInstalled(IEnumerable<ICoreObject> targets) => true;

        /// <summary>No product is missing: nothing to tell.</summary>
        public void ShowMissingProductFeedback(IEnumerable<ICoreObject> targets, IFeedbackContext feedbackContext, IMessageCell parent = null)
        {
        }

        public void ShowMissingProductFeedback(IEnumerable<ICoreObject> targets, IFeedbackContext feedbackContext, MessageClass messageClass)
        {
        }

        public MultiLanguageString GetMissingProductsAsString(IEnumerable<ICoreObject> targets) => null;

        public IWorkingContext WorkingContext { get; private set; }

        public string ClassName => GetType().FullName;

        public PreDetachResults CanUnload => PreDetachResults.Allow;

        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return workingContext != null;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            WorkingContext = null;
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            var clone = new ReleaseManagementService();
            clone.Attach(workingContext);
            return clone;
        }
    }
}
