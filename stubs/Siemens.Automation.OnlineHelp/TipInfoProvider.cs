// Stands in for the host framework's Siemens.Automation.OnlineHelp class TipInfoProvider, as the PLC languages name it.
// No online help is installed beside the start, so no help link resolves and there is no help viewer to show one in.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Siemens.Automation.Basics.FormattedText.Model;

namespace Siemens.Automation.OnlineHelp
{
    /// <summary>
    /// Every help link resolves to nothing here: TryResolve and Resolve return false with a null
    /// tip or text (Resolve also hands back an empty image dictionary), ResolveHelpReference builds
    /// the "oh-hlp:FILE/ID" link and goes through Resolve, and ShowLinkInHelpViewer does nothing.
    /// The Register overloads hook each grid or tooltip notifier's, error provider's or link
    /// label's LinkClicked to that viewer call, and keep the handler in a dictionary keyed by the
    /// object so the matching Unregister can detach that same handler. A second Register of the
    /// same object adds nothing.
    /// </summary>
    public class TipInfoProvider : ITipInfoProvider
    {
        public bool TryResolve(string helpLink, CultureInfo culture, out TipInfo tipInfo)
        {
            tipInfo = null;
            return false;
        }

        public bool Resolve(string helpLink, CultureInfo culture, out string text, out Dictionary<string, Stream> images)
        {
            text = null;
            images = new Dictionary<string, Stream>();
            return false;
        }

        public void ShowLinkInHelpViewer(string helpLink)
        {
        }

        /// <summary>Shows the help of a context's link (as ShowLinkInHelpViewer).</summary>
        public void ShowContextHelp(string helpLink) => ShowLinkInHelpViewer(helpLink);

        /// <summary>Shows the help topic of the link ("oh-hlp:file/id") in the help viewer.</summary>
        public void ShowLinkFromHelpTopic(string helpLink) => ShowLinkInHelpViewer(helpLink);

        public bool ResolveHelpReference(Siemens.Automation.Basics.HelpTopicReference helpTopic, CultureInfo culture, out string text, out Dictionary<string, Stream> images)
            => Resolve(helpTopic == null ? null : "oh-hlp:" + helpTopic.HelpFileName + "/" + helpTopic.ContextId, culture, out text, out images);

        public void Register(Siemens.Automation.UI.Controls.IToolTipNotifications<Siemens.Automation.UI.Controls.Grid.GridToolTipInfoEventArgs> notifications)
        {
            if (notifications != null && !m_Notifiers.ContainsKey(notifications))
            {
                System.EventHandler<Siemens.Automation.UI.Controls.LinkClickedEventArgs> handler = (sender, e) => ShowLinkInHelpViewer(e?.LinkText);
                notifications.LinkClicked += handler;
                m_Notifiers.Add(notifications, handler);
            }
        }

        /// <summary>Ends what the grid notifier's Register started (063's F-address grid on dispose).</summary>
        public void Unregister(Siemens.Automation.UI.Controls.IToolTipNotifications<Siemens.Automation.UI.Controls.Grid.GridToolTipInfoEventArgs> notifications)
        {
            if (notifications != null && m_Notifiers.TryGetValue(notifications, out var handler))
            {
                notifications.LinkClicked -= (System.EventHandler<Siemens.Automation.UI.Controls.LinkClickedEventArgs>)handler;
                m_Notifiers.Remove(notifications);
            }
        }

        public void Register(Siemens.Automation.UI.Controls.ILinkClick notifier)
        {
            if (notifier != null)
                notifier.LinkClicked += (sender, e) => ShowLinkInHelpViewer(e?.LinkText);
        }

        private readonly Dictionary<System.Windows.Forms.Control, System.EventHandler<Siemens.Automation.UI.Controls.LinkEventArgs>> m_LinkLabels =
            new Dictionary<System.Windows.Forms.Control, System.EventHandler<Siemens.Automation.UI.Controls.LinkEventArgs>>();

        public void Register(System.Windows.Forms.Control control)
        {
            if (control is Siemens.Automation.UI.Controls.LinkLabel linkLabel && !m_LinkLabels.ContainsKey(linkLabel))
            {
                System.EventHandler<Siemens.Automation.UI.Controls.LinkEventArgs> handler = (sender, e) => ShowLinkInHelpViewer(linkLabel.LinkLabelData as string);
                linkLabel.LinkClicked += handler;
                m_LinkLabels.Add(linkLabel, handler);
            }
        }

        public void Unregister(System.Windows.Forms.Control control)
        {
            if (control is Siemens.Automation.UI.Controls.LinkLabel linkLabel && m_LinkLabels.TryGetValue(linkLabel, out var handler))
            {
                linkLabel.LinkClicked -= handler;
                m_LinkLabels.Remove(linkLabel);
            }
        }

        private readonly Dictionary<object, System.Delegate> m_Notifiers = new Dictionary<object, System.Delegate>();

        public void Register(Siemens.Automation.UI.Controls.IToolTipNotifications<Siemens.Automation.UI.Controls.ToolTipInfoEventArgs> notifications)
        {
            if (notifications != null && !m_Notifiers.ContainsKey(notifications))
            {
                System.EventHandler<Siemens.Automation.UI.Controls.LinkClickedEventArgs> handler = (sender, e) => ShowLinkInHelpViewer(e?.LinkText);
                notifications.LinkClicked += handler;
                m_Notifiers.Add(notifications, handler);
            }
        }

        public void Unregister(Siemens.Automation.UI.Controls.IToolTipNotifications<Siemens.Automation.UI.Controls.ToolTipInfoEventArgs> notifications)
        {
            if (notifications != null && m_Notifiers.TryGetValue(notifications, out var handler))
            {
                notifications.LinkClicked -= (System.EventHandler<Siemens.Automation.UI.Controls.LinkClickedEventArgs>)handler;
                m_Notifiers.Remove(notifications);
            }
        }

        public void Register(Siemens.Automation.UI.Controls.ErrorProvider errorProvider)
        {
            if (errorProvider != null && !m_Notifiers.ContainsKey(errorProvider))
            {
                System.EventHandler<Siemens.Automation.UI.Controls.LinkClickedEventArgs> handler = (sender, e) => ShowLinkInHelpViewer(e?.LinkText);
                errorProvider.LinkClicked += handler;
                m_Notifiers.Add(errorProvider, handler);
            }
        }

        public void Unregister(Siemens.Automation.UI.Controls.ErrorProvider errorProvider)
        {
            if (errorProvider != null && m_Notifiers.TryGetValue(errorProvider, out var handler))
            {
                errorProvider.LinkClicked -= (System.EventHandler<Siemens.Automation.UI.Controls.LinkClickedEventArgs>)handler;
                m_Notifiers.Remove(errorProvider);
            }
        }

        public void Dispose()
        {
        }
    }
}
