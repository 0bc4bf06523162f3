using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// A user control that a property page shows in a placeholder: it binds to the adapters of the container, with the
    /// parameters the page hands on (working context, object, IO type ...).
    /// </summary>
    public interface ICustomControlInitialize
    {
        void Initialize(IPropertyContainer propertyContainer, NameObjectCollection parameters);
    }
}
