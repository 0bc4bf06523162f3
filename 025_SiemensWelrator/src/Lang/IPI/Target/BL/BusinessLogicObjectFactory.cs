/*
 * Plugs IPI target business logic into the object frame: attaching registers an IpiTargetBlFactory
 * as the working context's ITargetBlFactory service, and each later request builds a proxy through
 * that service.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.IPI.BL;

namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    internal sealed class BusinessLogicObjectFactory : AbstractDlc, IBusinessLogicObjectFactory
    {
        protected override bool OnAttach()
        {
            WorkingContext.AddService(typeof (ITargetBlFactory), new IpiTargetBlFactory(WorkingContext));
            return true;
        }

        protected override IDlc OnRequestNewInstance()
        {
            return new BusinessLogicObjectFactory();
        }

        public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            // Needs OnAttach to have registered the service first; the proxy is bound to the core
            // object under the caller's cookie before it is returned, even when it is null for an
            // unhandled type.
            IIpiBusinessLogicObject bl = WorkingContext.GetService<ITargetBlFactory>().CreateBusinessLogicObject(coreObject);
            ((IBusinessLogicConnector)coreObject).SetBusinessLogic(serviceCookie, bl);
            return bl;
        }
    }
}
