/*
 * Creates the provider behind the select-or-add-user button on the admin setup page. The provider
 * receives the element found at position 5 of the given core object, together with the resolver.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal class AdminSetupPropertyAdapterProviderFactory : IAdminSetupPropertyAdapterProviderFactory
    {
        ISelectOrAddUserButtonAdapterProvider IAdminSetupPropertyAdapterProviderFactory.CreateSelectOrAddUserButtonAdapterProvider(ICoreObject coreObject, IResolver resolver)
        {
            return new SelectOrAddUserButtonAdapterProvider(
                coreObject.GetElementByPositionNumber(5), resolver);
        }
    }
}
