/*
 * Adapts a core object's property so it counts as enabled only when it has named values, the
 * object's shared access equals the active shared I/O assignment, and parametrization is not
 * disallowed as judged with the basics facade loaded in the constructor. Requests for
 * IPriorityProvider are answered with the adapter itself, which reports a fixed priority of 3000.
 * Every other service request goes to the base class.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    internal sealed class ExternalSendClockPropertyAdapter :
        EnableSharedThinPropertyAdapter,
        IPriorityProvider
    {
        private IHwcnBasicsFacade m_HwcnBasicsFacade;

        public ExternalSendClockPropertyAdapter(
            Object owner,
            ICoreObject coreObject,
            IWorkingContext workingContext)
            : base(owner, coreObject)
        {
            // The `as` cast leaves the field null when the object loaded under this service name
            // does not implement IHwcnBasicsFacade.
            this.m_HwcnBasicsFacade 
                = workingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
        }

        public override bool Enable
        {
            get
            {
                // The checks short-circuit from left to right, so with no named values the shared
                // access and the facade are never consulted.
                return
                    this.NamedValues.Count > 0 &&
                    this.CoreObject.GetSharedAccess() == AttributeValues.SharedIoAssignment.Active &&
                    ! this.CoreObject.IsParametrizationDisallowed(this.m_HwcnBasicsFacade);
            }
        }

        public override Object GetService(
            Type serviceType)
        {
            // Returning this lets callers that look up IPriorityProvider through the service
            // lookup reach the Priority property below.
            if (serviceType == typeof(IPriorityProvider))
            {
                return this;
            }

            return base.GetService(serviceType);
        }

        public int Priority
        {
            get
            {
                return 3000;
            }
        }
    }
}
