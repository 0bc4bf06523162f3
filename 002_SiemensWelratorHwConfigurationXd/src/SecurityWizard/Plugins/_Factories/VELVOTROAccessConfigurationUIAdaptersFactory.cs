/*
 * Same shape as IUmcConnectionServerUIAdapterFactory: one adapter per property-name string, with
 * the set of accepted names fixed by whichever class implements it.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.ModulesFramework;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins
{
    internal interface VELVOTROAccessConfigurationUIAdaptersFactory
    {
        IPropertyAdapter Create(string propertyName);
    }
}
