/*
 * Creates the copy and delete hook only for core objects that are safety software units. A deleted
 * object gets null. An object that yields a safety-host unit that is not a system library blocks
 * host gets a SafetyUnitHookService, and any other unit gets null. An object from which no ISwUnit
 * failsafe object can be made throws.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.SwUnit;

namespace Siemens.Welrator.Safety.Tia.SwUnit
{
    internal class SafetyUnitHookServiceFactory : AbstractDlc, IBusinessLogicObjectFactory
    {
        private IFeedbackService FeedbackService => Resolve<IFeedbackService>();

        private SafetyUnitHookServiceFactory()
        {
        }

        protected override void OnPostAttach()
        {
            Register<IFeedbackService>(Dlcs.FeedbackService);
        }

        #region IBusinessLogicObjectFactory Members

        public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            IBusinessLogicObject businessLogicObject = null;

            // Checked before TryCreate, so a deleted object returns null instead of reaching the
            // throw below.
            if (coreObject.IsDeleted)
            {
                return businessLogicObject;
            }

            if (FailsafeObjectFactory.TryCreate(coreObject, out ISwUnit swUnit))
            {
                // This is the same test as SafetyUnitHookService.IsSafetySwUnit, so the two must
                // stay in step. Otherwise hooks could be created for units that the hook itself
                // treats as not safety units and lets be copied or deleted.
                if (swUnit.IsSafetyHost
                    && !swUnit.IsSystemLibraryBlocksHost)
                {
                    businessLogicObject = new SafetyUnitHookService(swUnit, FailsafeObjectFactory);
                }
            }
            else
            {
                throw new InvalidOperationException(
                    $"Could not get 'ISwUnit' failsafe object of type {coreObject.GetObjectType().Name}");
            }

            return businessLogicObject;
        }

        #endregion
    }
}
