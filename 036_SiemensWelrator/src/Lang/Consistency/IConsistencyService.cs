/*
 * Declares a single upload-time check-and-repair call on a core object, which reports through a
 * feedback context and returns a bool.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Consistency
{
    public interface IConsistencyService
    {
        bool CheckAndRepairOnUpload(ICoreObject checkObject, IFeedbackContext feedbackContext);
    }
}
