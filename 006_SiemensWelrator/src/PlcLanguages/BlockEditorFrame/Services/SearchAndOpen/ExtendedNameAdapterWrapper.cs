/*
 * Fetches the extended-name property adapter for a browsable object through IBrowsableExtender,
 * and returns null instead of calling it when the object is null.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchAndOpen
{
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
    using IBrowsableExtender = Siemens.Automation.CommonServices.GenericBrowser.Extensions.IBrowsableExtender;

    /// <summary>
    /// Wrapper class for IBrowsableExtender.ExtendedNameAdapter to solve a dependency problem.
    /// </summary>
    internal class ExtendedNameAdapterWrapper : IExtendedNameAdapterWrapper
    {
        public IPropertyAdapter GetExtendedNameAdapter(IBrowsable browsable, IGenericBrowser genericBrowser)
        {
            if (browsable == null)
            {
                return null;
            }

            // genericBrowser is passed on as given, without a null check.
            return IBrowsableExtender.ExtendedNameAdapter(browsable, genericBrowser);
        }
    }
}
