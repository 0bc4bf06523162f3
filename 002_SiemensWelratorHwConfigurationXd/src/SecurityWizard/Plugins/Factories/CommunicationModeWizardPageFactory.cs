/*
 * Creates the communication mode wizard page for a core object and rejects a null one. Unlike the
 * factories built on SecurityWizardFactoryBase, it keeps no working context: Attach ignores its
 * argument and always returns true, and PostAttach does nothing.
 */
#region

using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View;

#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories
{
  internal class CommunicationModeWizardPageFactory : ISecurityWizardPageFactory, IAttachable
    {
    #region Interface impl.

    public bool Attach(IWorkingContext workingContext)
    {
      return true;
    }

    public ISecurityWizardPage CreateSecurityWizardPage(ICoreObject coreObject)
    {
      if (coreObject == null)
      {
        throw new ArgumentNullException(nameof(coreObject));
      }

      return new CommunicationModeWizardPage(coreObject);
    }

    #endregion

    public void PostAttach()
    {
    }
  }
}
