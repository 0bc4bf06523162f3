// Stands in for the host framework's Siemens.Automation.UI.Controls.RolloutInfo: the result of a
// validation (its error state and description).
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

using Siemens.Automation.CommonServices;

namespace Siemens.Automation.UI.Controls
{
    public class RolloutInfo : IErrorInfo
    {
        public RolloutInfo()
        {
        }

        public RolloutInfo(string errorDescription, ErrorState errorState)
        {
            ErrorDescription = errorDescription;
            ErrorState = errorState;
        }

        public string ErrorDescription { get; set; }
        public ErrorState ErrorState { get; set; }

        private System.Windows.Forms.ToolTip m_ToolTip;

        /// <summary>The text the rollout shows (its description).</summary>
        public string ErrorText
        {
            get { return ErrorDescription; }
            set { ErrorDescription = value; }
        }

        /// <summary>The rollout's width (0: as wide as its text).</summary>
        public int RolloutWidth { get; set; }

        /// <summary>Hides the tip the rollout shows.</summary>
        public void HideRollOutTip()
        {
            m_ToolTip?.Dispose();
            m_ToolTip = null;
        }

        /// <summary>Shows the description as a tip below the control for a few seconds.</summary>
        public void ShowRollOutTip(System.Windows.Forms.Control control)
        {
            if (control == null || string.IsNullOrEmpty(ErrorDescription))
            {
                return;
            }
            HideRollOutTip();
            var toolTip = m_ToolTip = new System.Windows.Forms.ToolTip();
            toolTip.Show(ErrorDescription, control, 0, control.Height, 5000);
        }
    }
}
