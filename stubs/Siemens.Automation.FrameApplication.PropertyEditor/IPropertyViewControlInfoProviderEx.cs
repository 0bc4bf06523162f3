// Stands in for the host framework's Siemens.Automation.FrameApplication.PropertyEditor interface
// IPropertyViewControlInfoProviderEx: names, by key, the objects a property page shows for the selected object.
using System.Collections.Generic;

namespace Siemens.Automation.FrameApplication.PropertyEditor
{
    public interface IPropertyViewControlInfoProviderEx
    {
        IReadOnlyDictionary<string, object> GetTargetObjects(object selectedObject, PropertyPageConfiguration propertyPageConfiguration);
    }
}
