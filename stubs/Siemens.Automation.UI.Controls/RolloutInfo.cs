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

        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<System.Windows.Forms.Control, RolloutInfo> s_Rollouts =
            new System.Runtime.CompilerServices.ConditionalWeakTable<System.Windows.Forms.Control, RolloutInfo>();

        private System.Windows.Forms.Control m_Control;

        public string AccessibleName { get; set; }

        /// <summary>Whether the tip shows by itself.</summary>
        public bool AutoShow { get; set; }

        public System.Drawing.Point Location { get; set; }

        public int LostFocusCount { get; set; }

        /// <summary>The tip set on the control (SetRollout), or null.</summary>
        public static RolloutInfo GetRollOutInfo(System.Windows.Forms.Control control)
        {
            return control != null && s_Rollouts.TryGetValue(control, out RolloutInfo rolloutInfo) ? rolloutInfo : null;
        }

        /// <summary>Shows the tip at the control from now on.</summary>
        public void SetRollout(System.Windows.Forms.Control control)
        {
            if (m_Control != null)
            {
                s_Rollouts.Remove(m_Control);
            }
            m_Control = control;
            if (control != null)
            {
                s_Rollouts.Remove(control);
                s_Rollouts.Add(control, this);
            }
        }

        private System.Windows.Forms.ToolTip m_ToolTip;

        /// <summary>The text the rollout shows (its description).</summary>
        public string ErrorText
        {
            get { return ErrorDescription; }
            set { ErrorDescription = value; }
        }

        /// <summary>The rollout's width (0: as wide as its text).</summary>
        public int RolloutWidth { get; set; }

        /// <summary>Whether the rollout's tip is shown now.</summary>
        public bool IsDisplayed => m_ToolTip != null;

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
