using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Decorators
{
  /// <summary>
  /// This class is a decorator class for an existing IPropertyPageSelection. It modifies any property returned by this[string] 
  /// to be readonly.
  /// </summary>
  /// <remarks>This class wraps an existing IPropertyContainer. 
  /// Get access to the IPropertyContainer is always done by 'propertyContainer[propertyName]'.
  /// Bugs happens by working on IPropertyContainer.Properties as the adapter is NOT readonly.</remarks>
  public sealed class ReadOnlyDecorator : PropertyPageSelectionDecorator
  {
    /// <summary>
    /// Reads go through the read-only container, so adapters taken from the indexer come back
    /// read-only.
    /// </summary>
    private readonly ReadOnlyPropertyContainer m_ReadOnlyPropertyContainer;

    /// <summary>
    /// Construction of this class always demands an IPropertyContainer to be wrapped.
    /// </summary>
    /// <param name="decoratedPropertyPageSelection"> property container whose properties will be modified to be read-only</param>
    public ReadOnlyDecorator(IPropertyPageSelection decoratedPropertyPageSelection) :
            base(decoratedPropertyPageSelection)
    {
      m_ReadOnlyPropertyContainer = new ReadOnlyPropertyContainer(decoratedPropertyPageSelection);
    }

    /// <summary>
    /// Returns IPropertyAdapter of given property name of decorated IPropertyPageSelection object
    /// </summary>
    /// <param name="name">Property name</param>
    /// <returns>IPropertyAdapter</returns>
    public override IPropertyAdapter this[string name]
    {
      get { return m_ReadOnlyPropertyContainer[name]; }
    }

    /// <summary>
    /// Gets the properties of the instance.
    /// </summary>
    /// <returns>The property names of this instance</returns>
    public override IList<string> Properties
    {
      // Only names come from Properties; fetch each adapter through the indexer to get its
      // read-only form.
      get { return m_ReadOnlyPropertyContainer.Properties; }
    }

    public override event EventHandler ObjectChanged
    {
      add { m_ReadOnlyPropertyContainer.ObjectChanged += value; }
      remove { m_ReadOnlyPropertyContainer.ObjectChanged -= value; }
    }
  }
}
