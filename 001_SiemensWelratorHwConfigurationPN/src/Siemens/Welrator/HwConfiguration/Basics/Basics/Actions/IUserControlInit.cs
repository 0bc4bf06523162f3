using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// A user control that an editor page creates by name and then initializes with the property
    /// adapters and parameters of the page.
    /// </summary>
    public interface IUserControlInit
    {
        void Initialize(IList<IPropertyAdapter> propertyAdapters, NameObjectCollection parameters);
    }
}
