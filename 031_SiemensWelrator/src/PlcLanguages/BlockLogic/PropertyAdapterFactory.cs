/*
 * Looks up a named property adapter on a member browsable through its IPropertyContainer
 * interface; the cast throws InvalidCastException if the member does not implement it.
 */
using Siemens.Automation.Basics.DataBinding;

using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal class PropertyAdapterFactory
  {
    internal static IPropertyAdapter GetPropertyAdapter(
      MemberBrowsable memberBrowsable,
      string propertyAdapterName)
    {
      return ((IPropertyContainer) memberBrowsable).TryGetAdapter(propertyAdapterName);
    }
  }
}
