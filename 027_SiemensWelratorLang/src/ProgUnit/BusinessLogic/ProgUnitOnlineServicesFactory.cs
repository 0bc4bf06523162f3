/*
 * Decides per core object whether to attach the online services proxy, returning null when the
 * object's working context has no unit service factory or when that factory can create neither the
 * online cache nor the PLC entity access.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.ProgUnit.BusinessLogic
{
    internal sealed class ProgUnitOnlineServicesFactory : DlcBase, IBusinessLogicObjectFactory
    {
        public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            if (coreObject == null) throw new ArgumentNullException(nameof(coreObject));

            var factory = coreObject.GetWorkingContext().GetUnitServiceFactory();
            if (factory == null)
            {
                return null;
            }

            // Create Proxy only if Cache or PlcAccess is needed
            if (!factory.CanCreateBusinessLogic<ISplSwUnitOnlineCache>(coreObject)
                && !factory.CanCreateBusinessLogic<ISplSwUnitPlcEntityAccess>(coreObject))
            {
                return null;
            }

            // Either service being creatable is enough; the proxy is wired to the shared facade
            // instances and builds the services only when they are requested.
            return new ProgUnitOnlineBlProxy(coreObject, IecplUtilitiesFacade.Instance, CoreExtensionFacade.Instance, WorkingContextExtensionFacade.Instance);
        }

        /// <summary>
        /// Service ID for FlyweightBL factory
        /// </summary>
        internal const string ServiceId = "Siemens.Simatic.Lang.ProgUnit.BusinessLogicFactories.ProgUnitOnlineServicesFactory";
    }
}
