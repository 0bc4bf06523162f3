/*
 * Contract for a disposable builder of the overview table. Through the alias, the TableLayoutPanel
 * it returns is the automation UI controls' layout panel, not the Windows Forms one.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System;
using Label = Siemens.Automation.UI.Controls.Label;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Theming;
using TableLayoutPanel = Siemens.Automation.UI.Controls.Layout.TableLayoutPanel;
using scrolltable = Siemens.Automation.UI.Controls.Layout.TableLayoutPanel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    /// <summary>
    /// As an IDisposable, a builder can be held in a using block around the call that creates the
    /// control.
    /// </summary>
    internal interface IOverviewControlBuilder : System.IDisposable
    {
        TableLayoutPanel CreateOverviewControl();
    }
}
