/*
 * Creates a named property adapter over a business-logic container; the optional
 * isFailsafeSupported argument is false when omitted.
 */
using Siemens.Automation.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.PropertyAdapters
{
    interface IProtectionPropertyAdapterFactory
    {
        IPropertyAdapter CreatePropertyAdapter(string propertyName, IPropertyContainer blPropertyContainer, bool isFailsafeSupported = false);
    }
}
