/*
 * Each check turns the input into a string, tests it, and writes the outcome into the error info
 * before returning the same result. For addresses, a strict dotted-quad test runs first, and only
 * then the framework IP parser.
 */
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Constant;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Validator
{
    /// <summary>
    /// Checks a syslog server's address (an IPv4 address of four dotted decimal numbers, not 0.0.0.0) and port
    /// (a number 1..65535). A failed check sets the error state and, as description, the id of the feedback
    /// message (SysLogConstants); a passed check clears both.
    /// </summary>
    internal class SysLogValidator : IValidate
    {
        bool IValidate.ValidateSysLogAddress(object inputAddress, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo, out SysLogAddressType addressType)
        {
            // The address type is set to IP before the check runs, so the out value is assigned
            // even when validation fails.
            addressType = SysLogAddressType.IP;
            string text = inputAddress?.ToString();
            bool valid = IsIpV4Address(text);
            SetError(errorInfo, valid, SysLogConstants.InvalidAddressFeedbackId);
            return valid;
        }

        bool IValidate.ValidateSysLogPort(object inputPort, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            string text = inputPort?.ToString();
            // NumberStyles.None rejects signs, spaces and separators. Parsing into ushort caps the
            // value at 65535, and the extra test excludes 0: "443" passes, while "0", "65536" and
            // " 80" fail.
            bool valid = ushort.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out ushort port) && port > 0;
            SetError(errorInfo, valid, SysLogConstants.InvalidPortNoFeedbackId);
            return valid;
        }

        private static bool IsIpV4Address(string text)
        {
            if (string.IsNullOrEmpty(text) || text.Split('.').Length != 4)
            {
                return false;
            }
            foreach (string part in text.Split('.'))
            {
                if (part.Length == 0 || part.Length > 3 || !byte.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out _))
                {
                    return false;
                }
            }
            return IPAddress.TryParse(text, out IPAddress address) && address.AddressFamily == AddressFamily.InterNetwork
                   && !address.Equals(IPAddress.Any);
        }

        private static void SetError(IErrorInfo errorInfo, bool valid, string feedbackId)
        {
            // Without an error info object, the check only returns its result.
            if (errorInfo == null)
            {
                return;
            }
            errorInfo.ErrorState = valid ? ErrorState.NoError : ErrorState.Error;
            errorInfo.ErrorDescription = valid ? string.Empty : feedbackId;
        }
    }
}
