/*
 * Combines a property container with a command target and adds Reset. The factory creates a
 * wrapper for a given interface grid row.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.InterfaceGrid
{
    public interface IPropertyContainerWrapper : IPropertyContainer, ICommandTarget
    {
        void Reset();
    }

    public interface IPropertyContainerWrapperFactory
    {
        IPropertyContainerWrapper CreatePropertyContainerWrapper(IInterfaceGridObject interfaceGridRow);
    }
}
