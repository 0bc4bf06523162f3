// Stands in for the host framework's Siemens.Automation.UI.Controls control ErrorProvider, as the PLC languages name it:
// the error provider registered for a control; its rollout asks the listeners for the text to show, and passes on the
// links clicked in it.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls
{
    public class ErrorProvider : System.Windows.Forms.ErrorProvider
    {
        private static readonly Dictionary<Control, ErrorProvider> s_Registered = new Dictionary<Control, ErrorProvider>();

        public event EventHandler<RolloutInfoEventArgs> RolloutInfoRequested;
        public event EventHandler<LinkClickedEventArgs> LinkClicked;

        /// <summary>The provider that shows the control's errors from now on (one per control); nothing for no control.</summary>
        public static void RegisterErrorProvider(Control control, ErrorProvider errorProvider)
        {
            if (control == null)
                return;
            lock (s_Registered)
            {
                UnRegisterErrorProvider(control);
                if (errorProvider != null)
                    s_Registered[control] = errorProvider;
            }
        }

        /// <summary>Drops (and disposes) the provider registered for the control; nothing when there is none.</summary>
        public static void UnRegisterErrorProvider(Control control)
        {
            if (control == null)
                return;
            lock (s_Registered)
            {
                if (s_Registered.TryGetValue(control, out ErrorProvider provider))
                {
                    s_Registered.Remove(control);
                    provider.SetError(control, string.Empty);
                    provider.Dispose();
                }
            }
        }

        /// <summary>The provider registered for the control, null when there is none.</summary>
        public static ErrorProvider GetErrorProvider(Control control)
        {
            lock (s_Registered)
                return control != null && s_Registered.TryGetValue(control, out ErrorProvider provider) ? provider : null;
        }

        /// <summary>The error info (rollout) last set for the control, null when there is none.</summary>
        public static RolloutInfo GetErrorInfo(Control control) => RolloutInfo.GetRollOutInfo(control);

        /// <summary>Keeps the error info for the control; the provider registered for it shows its description unless it is Ok.</summary>
        public static void SetErrorInfo(Control control, RolloutInfo errorInfo)
        {
            errorInfo?.SetRollout(control);
            bool showsError = errorInfo != null && errorInfo.ErrorState != Siemens.Automation.Basics.DataBinding.ErrorState.Ok
                && errorInfo.ErrorState != Siemens.Automation.Basics.DataBinding.ErrorState.NoError;
            GetErrorProvider(control)?.SetError(control, showsError ? errorInfo.ErrorDescription ?? string.Empty : string.Empty);
        }

        /// <summary>Keeps an adapter's error info for the control (as a rollout of its description and state).</summary>
        public static void SetErrorInfo(Control control, Siemens.Automation.Basics.DataBinding.IErrorInfo errorInfo)
        {
            SetErrorInfo(control, errorInfo == null ? null : errorInfo as RolloutInfo ?? new RolloutInfo(errorInfo.ErrorDescription, errorInfo.ErrorState));
        }

        /// <summary>Shows the error of the control with the text the listeners give for its rollout.</summary>
        public void ShowError(Control control, object errorText, Siemens.Automation.Basics.DataBinding.ErrorState errorState)
        {
            var args = new RolloutInfoEventArgs(errorText, errorState);
            RolloutInfoRequested?.Invoke(this, args);
            SetError(control, args.ErrorText ?? string.Empty);
        }

        public void OnLinkClicked(string linkText) => LinkClicked?.Invoke(this, new LinkClickedEventArgs(linkText));
    }
}
