/*
 * Shows the safety-mode deactivation timeout, which is kept in minutes, as whole hours. An edited
 * hour count is written back with the leftover minutes kept.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.UI
{
    internal class HoursTimeoutAdapter : BaseTimeoutAdapter
    {
        #region ctor
        public HoursTimeoutAdapter(Control control, ISafetyView safetyView, IFProgramSettings fSettings)
            : base(control, safetyView, fSettings)
        {

        }
        #endregion

        #region Adapter overwrites

        protected override string CommandId => "S7FP.ChangeSafetyModeDeactivationTimeOut";

        protected override uint ReturnValue()
        {
            // Integer division drops the leftover minutes; for example, 150 minutes shows as 2
            // hours.
            return FCpu.FProgramSettings.SafetyModeDeactivationTimeOut / 60;
        }

        protected override uint GetTimeoutInMinutes(uint uiValue)
        {
            uint minutes = FCpu.FProgramSettings.SafetyModeDeactivationTimeOut % 60;
            // For example, with 150 minutes stored and 3 hours entered: 150 % 60 = 30, so the
            // result is 3 * 60 + 30 = 210 minutes.
            return (uiValue * 60) + minutes;
        }
        #endregion
    }
}
