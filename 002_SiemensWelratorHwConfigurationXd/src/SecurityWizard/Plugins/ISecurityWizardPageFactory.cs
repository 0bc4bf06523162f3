/*
 * Declares a factory that creates one security wizard page for a given core object on each call.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins
{
    internal interface ISecurityWizardPageFactory
    {
        ISecurityWizardPage CreateSecurityWizardPage(ICoreObject coreObject);
    }
}
