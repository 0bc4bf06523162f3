// Stands in for the host framework's Siemens.Automation.OnlineHelp interface ITipInfoProvider, as the PLC languages name it:
// resolves online-help links ("oh-hlp:...") to tip texts, and shows a link in the help viewer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Siemens.Automation.Basics.FormattedText.Model;

namespace Siemens.Automation.OnlineHelp
{
    public interface ITipInfoProvider : IDisposable
    {
        /// <summary>The tip of the help link; false (and null) when the help holds none.</summary>
        bool TryResolve(string helpLink, CultureInfo culture, out TipInfo tipInfo);

        /// <summary>The text of the help link and the images it names; false when the help holds none.</summary>
        bool Resolve(string helpLink, CultureInfo culture, out string text, out Dictionary<string, Stream> images);

        void ShowLinkInHelpViewer(string helpLink);

        /// <summary>Resolve for a help topic given by its help file and context id (the link "oh-hlp:FILE/ID").</summary>
        bool ResolveHelpReference(Siemens.Automation.Basics.HelpTopicReference helpTopic, CultureInfo culture, out string text, out Dictionary<string, Stream> images);

        /// <summary>From now on links clicked in the notifier's tips are shown in the help viewer.</summary>
        void Register(Siemens.Automation.UI.Controls.IToolTipNotifications<Siemens.Automation.UI.Controls.Grid.GridToolTipInfoEventArgs> notifications);

        /// <summary>From now on links clicked in the tip (e.g. a control's tooltip) are shown in the help viewer.</summary>
        void Register(Siemens.Automation.UI.Controls.ILinkClick notifier);

        /// <summary>From now on a click on the help link label shows its help link (LinkLabelData) in the help viewer.</summary>
        void Register(System.Windows.Forms.Control control);

        /// <summary>Ends what <see cref="Register(System.Windows.Forms.Control)"/> started for the control.</summary>
        void Unregister(System.Windows.Forms.Control control);

        /// <summary>Ends what the grid notifier's Register started.</summary>
        void Unregister(Siemens.Automation.UI.Controls.IToolTipNotifications<Siemens.Automation.UI.Controls.Grid.GridToolTipInfoEventArgs> notifications);
        /// <inheritdoc cref="Register(Siemens.Automation.UI.Controls.IToolTipNotifications{Siemens.Automation.UI.Controls.Grid.GridToolTipInfoEventArgs})"/>
        void Register(Siemens.Automation.UI.Controls.IToolTipNotifications<Siemens.Automation.UI.Controls.ToolTipInfoEventArgs> notifications);

        /// <summary>From now on links clicked in the error provider's tips are shown in the help viewer (the S7-1500 trace).</summary>
        void Register(Siemens.Automation.UI.Controls.ErrorProvider errorProvider);

        /// <summary>Ends what <see cref="Register(Siemens.Automation.UI.Controls.ErrorProvider)"/> started.</summary>
        void Unregister(Siemens.Automation.UI.Controls.ErrorProvider errorProvider);

        /// <summary>Ends the showing of links clicked in the notifier's tips.</summary>
        void Unregister(Siemens.Automation.UI.Controls.IToolTipNotifications<Siemens.Automation.UI.Controls.ToolTipInfoEventArgs> notifications);
    }
}
