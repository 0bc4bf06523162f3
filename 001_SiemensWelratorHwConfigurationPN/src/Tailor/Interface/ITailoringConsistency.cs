/*
 * Contract for the tailoring consistency check, offered with a flag to skip the topology check and
 * as a shorter overload that has no such flag.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.Interface
{
    internal interface ITailoringConsistency
    {
        void CheckConsistency(ICheckConsistencyMethodData consistencyFeedbackMethodData, string feedbackServiceId, bool omitTopologyCheck);
        void CheckConsistency(ICheckConsistencyMethodData consistencyFeedbackMethodData, string feedbackServiceId);

    }
}
