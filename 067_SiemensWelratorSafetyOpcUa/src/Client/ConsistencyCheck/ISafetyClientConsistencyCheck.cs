using System.Collections.Generic;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using IBaseData = global::Siemens.Welrator.OpcUa.Base.Types.IBaseData;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    /// <summary>
    /// Checks run in order: pre check, then frame check, then single consumer checks.
    /// </summary>
    public interface ISafetyClientConsistencyCheck
    {
        /// <summary>
        /// Runs the consistency pre checks for consumers
        /// </summary>
        /// <param name="compileFeedback">The feedback of the check is added to this FeedbackCollection</param>
        /// <param name="fCpu">The failsafe CPU</param>
        /// <returns>True if there is a consumer, false if there are none.</returns>
        bool RunPreCheck(IMessagePathFactory compileFeedback, IFCpu fCpu);

        /// <summary>
        /// Executes the frame check function for all consumers.
        /// </summary>
        /// <param name="validConsumerDatas">All consumers that can passed the tests</param>
        /// <param name="baseDatas">All baseDatas that should be checked</param>
        /// <returns>The feedback for the all consumers</returns>
        OpcUaFeedbackResult RunFrameCheck(IEnumerable<IBaseData> baseDatas, out IEnumerable<IBaseData> validConsumerDatas);

        /// <summary>
        /// Executes the check methods for the consumer and adds related checks.
        /// </summary>
        /// <param name="consumer">The consumer to check</param>
        bool RunSingleConsumerCheck(IFOpcUaConsumer consumer, out OpcUaFeedbackResult feedback);
    }
}
