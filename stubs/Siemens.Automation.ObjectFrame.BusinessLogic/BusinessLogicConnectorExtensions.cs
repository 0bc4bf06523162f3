// Stands in for the host framework's object frame: the business logic of an object set and asked for by the id of the
// service (factory) it belongs to, as by that service's cookie.
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public static class BusinessLogicConnectorExtensions
    {
        public static void SetBusinessLogic(this IBusinessLogicConnector connector, string serviceId, IBusinessLogicObject businessLogic)
        {
            connector.SetBusinessLogic(CoreContext.BusinessLogicCookie(serviceId), businessLogic);
        }

        public static bool HasBusinessLogic(this IBusinessLogicConnector connector, string serviceId)
        {
            return connector.GetBusinessLogic(serviceId) != null;
        }

        public static bool HasBusinessLogic(this IBusinessLogicConnector connector)
        {
            return connector.GetBusinessLogic() != null;
        }

        public static bool HasBusinessLogic(this IBusinessLogicConnector connector, int serviceCookie)
        {
            return connector.GetBusinessLogic(serviceCookie) != null;
        }

        /// <summary>Sets the business logic of no particular service (kept under the cookie 0).</summary>
        public static void SetBusinessLogic(this IBusinessLogicConnector connector, IBusinessLogicObject businessLogic)
        {
            connector.SetBusinessLogic(0, businessLogic);
        }
    }
}
