/*
 * Timeout adapter that works on the part of the deactivation timeout left over after dividing by
 * 60, reading and writing it through the settings of the base class's FCpu.
 */
using Siemens.Welrator.Safety.Core.Common.SafetyCpu.FOM.Monitoring;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.UI
{
    internal class MinutesTimeoutAdapter : BaseTimeoutAdapter
    {
        public MinutesTimeoutAdapter(Control control, ISafetyView safetyView, IFProgramSettings fSettings) : base(control, safetyView, fSettings)
        {
        }

        protected override string CommandId => "S7FP.ChangeSafetyModeDeactivationTimeOut";

        protected override uint ReturnValue()
        {
            // Integer remainder, so a stored 135 shows as 15.
            return FCpu.FProgramSettings.SafetyModeDeactivationTimeOut % 60;
        }

        protected override uint GetTimeoutInMinutes(uint uiValue)
        {
            // Integer division drops the remainder and keeps the whole multiples of 60, then adds
            // the entered value: a stored 135 with input 30 gives 120 + 30 = 150.
            return (FCpu.FProgramSettings.SafetyModeDeactivationTimeOut / 60) * 60 + uiValue;
        }
    }
}
