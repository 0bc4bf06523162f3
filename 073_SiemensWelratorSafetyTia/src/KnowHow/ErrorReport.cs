/*
 * Holds one feedback entry whose service id, message and parameter array are set once by the
 * constructor and then only read. FailsafeArraySupplier fills it with a message id and that
 * message's arguments.
 */
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    internal class ErrorReport : IErrorReport
    {
        #region IErrorReport Members

        public string ServiceId { get; }
        public string ErrorMessage { get; }
        public object[] MessageParameterList { get; }

        public ErrorReport(string serviceId, string errorMessage, object[] messageParameterList)
        {
            ServiceId = serviceId;
            ErrorMessage = errorMessage;
            MessageParameterList = messageParameterList;
        }

        #endregion
    }
}
