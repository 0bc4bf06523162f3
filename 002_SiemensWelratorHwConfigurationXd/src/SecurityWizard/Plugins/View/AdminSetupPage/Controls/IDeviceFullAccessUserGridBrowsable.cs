/*
 * Declares the root browsable of the grid of the device's full-access users, exposing its child
 * entries as one collection.
 */
using System.Collections.Generic;
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal interface IDeviceFullAccessUserGridBrowsable : IBrowsable, IBrowsableTypeInfo
    {
        BrowsableCollection ChildBrowsableCollection { get;}
    }
}
