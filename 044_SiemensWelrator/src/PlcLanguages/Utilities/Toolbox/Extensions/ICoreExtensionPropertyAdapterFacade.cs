using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
  /// <summary>
  /// This interface is used by views to access property adapters in a different context.
  /// </summary>
  public interface ICoreExtensionPropertyAdapterFacade
  {
    /// <summary>
    /// Tries to get a property adapter by a name. If both failed it returns <c>null</c>.
    /// </summary>
    IPropertyAdapter TryGetPropertyAdapter(ICoreObject coreObject, string name);

    /// <summary>
    /// Tries to get the property value of a property adapter. If <c>coreObject</c>, or the named property adapter doesn't exists, it returns <c>null</c>.
    /// </summary>
    object TryGetPropertyValue(ICoreObject coreObject, string name);

    /// <summary>
    /// Gets the property value of a property adapter. If a requested property adapter is a list, the getter will provide only the first list item.
    /// </summary>
    T GetPropertyValue<T>(ICoreObject coreObject, string propertyName, out bool isPropertyExist) where T : class;

    /// <summary>
    /// Gets the property value of a property adapter. If a requested property adapter is a list, the getter will provide only the first list item.
    /// </summary>
    T GetPropertyValue<T>(ICoreObject coreObject, string propertyName);
  }
}
