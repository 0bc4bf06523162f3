/*
 * Checks alarming settings in an interface phase and a body phase, and both phases take a feedback
 * context.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface IAlarmingSettingsSyntaxCheck
    {
        void ExecuteInterfaceRelevantChecks(IAlarmingSettingsToCheck alarmingSettings, IFeedbackContext feedbackContext);
        void ExecuteBodyRelevantChecks(IAlarmingSettingsToCheck alarmingSettings, IFeedbackContext feedbackContext);
    }
}
