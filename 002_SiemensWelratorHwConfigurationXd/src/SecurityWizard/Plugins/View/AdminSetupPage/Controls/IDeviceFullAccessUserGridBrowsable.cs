using System.Collections.Generic;
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication.Domain;
using Siemens.Automation.ObjectFrame.DataSorting;
using Siemens.Automation.UI.Controls.Grid.DataProvider;
using Siemens.Automation.UI.Controls.Grid.View;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal interface IDeviceFullAccessUserGridBrowsable
    {
        BrowsableCollection ChildBrowsableCollection { get;}
    }
}
