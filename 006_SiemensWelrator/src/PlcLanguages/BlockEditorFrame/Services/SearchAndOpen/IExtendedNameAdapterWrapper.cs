/*
 * Wraps the lookup of the extended-name property adapter for a browsable object, given the generic
 * browser that goes with it.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchAndOpen
{
    internal interface IExtendedNameAdapterWrapper
    {
        IPropertyAdapter GetExtendedNameAdapter(IBrowsable browsable, IGenericBrowser genericBrowser);
    }
}
