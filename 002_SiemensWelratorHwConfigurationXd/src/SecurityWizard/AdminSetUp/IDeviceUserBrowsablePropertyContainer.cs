/*
 * Declares a container that gathers property adapters through Add, one adapter per call.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal interface IDeviceUserBrowsablePropertyContainer
    {
        void Add(IPropertyAdapter adapter);
    }
}
