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
        private System.Windows.Forms.ToolTip m_ToolTip;
        private MultiLanguageString m_ErrorText;

        public string AccessibleName { get; set; }

        /// <summary>Whether the tip shows as soon as an error text is set.</summary>
        public bool AutoShow { get; set; }

        public System.Drawing.Point Location { get; set; }

        public int LostFocusCount { get; set; }

        public int RolloutWidth { get; set; }

        /// <summary>The text of the tip; the description of the error.</summary>
        public MultiLanguageString ErrorText
        {
            get { return m_ErrorText; }
            set
            {
                m_ErrorText = value;
                ErrorDescription = value?.ToString();
                if (AutoShow && m_Control != null)
                {
                    ShowRollOutTip(m_Control);
                }
            }
        }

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

        /// <summary>Shows the description as a tip below the control for a few seconds.</summary>
        public void ShowRollOutTip(System.Windows.Forms.Control control)
        {
            if (control == null || string.IsNullOrEmpty(ErrorDescription))
            {
                return;
            }
            HideRollOutTip();
            m_ToolTip = new System.Windows.Forms.ToolTip();
            m_ToolTip.Show(ErrorDescription, control, Location.X, Location.Y + control.Height, 5000);
        }

        public void HideRollOutTip()
        {
            m_ToolTip?.Dispose();
            m_ToolTip = null;
        }
    }
}
