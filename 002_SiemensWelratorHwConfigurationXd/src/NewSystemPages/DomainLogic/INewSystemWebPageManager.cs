using System.Collections.Generic;
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic
{
    internal interface INewSystemWebPageManager
    {
        IPropertyAdapter GetPropertyAdapter(string propertyName);

        /// <summary>The adapters of the system web pages' settings, by name.</summary>
        IPropertyContainer GetPropertyContainer();
    }
}
