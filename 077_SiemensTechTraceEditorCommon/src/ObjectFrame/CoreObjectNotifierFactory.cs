/*
 * Builds a CoreObjectNotifier for a core object and attaches it to that object under the service
 * cookie before returning it. The cast throws InvalidCastException if the object is not an
 * IBusinessLogicConnector.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.TechTrace.Editor.Common.ObjectFrame
{
    internal sealed class CoreObjectNotifierFactory : AdapterDlcBase, IBusinessLogicObjectFactory
    {
        #region IBusinessLogicObjectFactory Members

        IBusinessLogicObject IBusinessLogicObjectFactory.CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            CoreObjectNotifier businessLogicObject = new CoreObjectNotifier(coreObject, serviceCookie);
            ((IBusinessLogicConnector) coreObject).SetBusinessLogic(serviceCookie, businessLogicObject);
            return businessLogicObject;
        }

        #endregion
    }
}
