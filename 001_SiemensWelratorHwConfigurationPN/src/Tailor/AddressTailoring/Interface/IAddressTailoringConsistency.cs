/*
 * Contract for an address tailoring consistency check that takes the check's method data and a
 * feedback service id.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.AddressTailoring.Interface
{
    internal interface IAddressTailoringConsistency
    {
        void CheckConsistency(ICheckConsistencyMethodData consistencyFeedbackMethodData, string feedbackServiceId);
    }
}
