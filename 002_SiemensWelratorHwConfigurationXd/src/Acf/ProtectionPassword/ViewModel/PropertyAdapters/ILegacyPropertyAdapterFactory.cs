/*
 * Builds one property adapter by name over a business-logic property container;
 * isFailsafeSupported is optional, so callers that omit it pass false.
 */
using Siemens.Automation.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.PropertyAdapters
{
    interface ILegacyPropertyAdapterFactory
    {
        IPropertyAdapter CreateLegacyPropertyAdapter(string propertyName, IPropertyContainer blPropertyContainer, bool isFailsafeSupported = false);
    }
}
