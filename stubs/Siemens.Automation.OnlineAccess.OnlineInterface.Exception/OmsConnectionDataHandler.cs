// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface.Exception class OmsConnectionDataHandler.
namespace Siemens.Automation.OnlineAccess.OnlineInterface.Exception
{
    public class OmsConnectionDataHandler
    {
    }
}
