using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Decorators
{
  /// <summary>
  /// Decorator of IPropertyPageSelection which passes through all calls to the decorated object
  /// but provides no project text objects.
  /// </summary>
  internal class EmptyDecorator : PropertyPageSelectionDecorator, IPropertyPageSelection
  {
    public EmptyDecorator(IPropertyPageSelection propertyPageSelection) : base(propertyPageSelection)
    {}

    /// <summary>
    /// The explicit interface method takes priority over the base one only when the call goes
    /// through the interface.
    /// </summary>
    IEnumerable<IBrowsable> IProjectTextSelection.GetProjectTextBrowsable()
    {
      return Enumerable.Empty<IBrowsable>();
    }
  }
}
