// Stand-in for the host framework: Siemens.Automation.DomainServices exception ConnectException, raised when the
// connection service cannot connect to an online target; it names the service and the code of the failure.
namespace Siemens.Automation.DomainServices
{
    public class ConnectException : OnlineException
    {
        public ConnectException(int errorServiceID, int errorCode, string message) : base(errorCode, 0, message)
        {
            ErrorServiceID = errorServiceID;
        }

        public int ErrorServiceID { get; }
    }
}
