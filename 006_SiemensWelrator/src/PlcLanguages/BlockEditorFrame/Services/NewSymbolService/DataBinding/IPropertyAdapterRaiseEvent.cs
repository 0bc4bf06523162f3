/*
 * Extends IPropertyAdapter with a RaisePropertyChanged call, without parameters, that the owner
 * can invoke directly.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.DataBinding
{
    public interface IPropertyAdapterRaiseEvent : IPropertyAdapter
    {
        void RaisePropertyChanged();
    }
}
