/*
 * Looks up a property adapter by name through its single method,
 * GetPropertyAdapterStateIndependently.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public interface IStateIndependentPropertyContainer
    {
        IPropertyAdapter GetPropertyAdapterStateIndependently(string name);
    }
}
