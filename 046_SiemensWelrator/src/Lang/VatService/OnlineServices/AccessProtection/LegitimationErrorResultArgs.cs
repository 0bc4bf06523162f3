using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.VatService.OnlineServices.AccessProtection
{
    /// <summary>
    /// Argument type used to pass legitimization errors as result of certain
/// <see cref="ILegitimateVarTableOnlineAccess.LegitimationErrorEvent" />.
    /// </summary>
    internal class LegitimationErrorResultArgs
    {
        /// <summary>
        /// Holds the message in case of legitimization errors.
        /// </summary>
        public IMessageCell ErrorMessage { get; }

        /// <summary>
        /// Gets JobType of the legitimization error.
        /// </summary>
        public JobType JobType { get; }

        /// <summary>
        /// Creates a new instance of <see cref="LegitimationErrorResultArgs" />.
        /// </summary>
        /// <param name="jobType">JobType of the legitimization error.</param>
        /// <param name="errorMessage">Message of the legitimization error.</param>
        public LegitimationErrorResultArgs(JobType jobType, IMessageCell errorMessage)
        {
            // No null check is made here. VatDeviceAccess only builds these args with a non-null
            // message.
            JobType = jobType;
            ErrorMessage = errorMessage;
        }
    }
}
