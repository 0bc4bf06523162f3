// Stands in for the host framework's object frame helper that hands out the business logic attached to an object under
// the id of its factory.
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public static class BusinessLogicConnectorHelper
    {
        /// <summary>The object's business logic of the factory as T; null if the object has none of that type.</summary>
        public static T GetBusinessLogic<T>(ICoreObject coreObject, string factoryId) where T : class
        {
            return (coreObject as IBusinessLogicConnector)?.GetBusinessLogic(factoryId) as T;
        }
    }
}
