/*
 * Extends a property page selection with an extra property container. It builds one composite
 * container from the decorated selection and the extra container, then routes property lookup, the
 * property name list and change-event subscriptions through that composite. Members not overridden
 * here, such as TypeName or equality, stay with the base decorator.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Decorators
{
  /// <summary>
  /// Adds an additional property container to the stack of property containers
  /// from the decorated IPropertyPageSelection - essentially extending the e.g. 
  /// property tab contents.
  /// </summary>
  public sealed class AdditionalPropertyContainerDecorator : PropertyPageSelectionDecorator
  {
    private readonly IPropertyContainer m_CompositePropertyContainer;

    public AdditionalPropertyContainerDecorator(IPropertyPageSelection decoratedPropertyPageSelection,
      IPropertyContainer additionalPropertyContainer)
      : base(decoratedPropertyPageSelection)
    {
      // Only the extra container is null-checked here. The decorated selection goes to the base
      // constructor and to the composite without a check in this class.
      if (additionalPropertyContainer == null)
      {
        throw new ArgumentNullException(nameof(additionalPropertyContainer));
      }

      m_CompositePropertyContainer = new CompositePropertyContainer(decoratedPropertyPageSelection,
        additionalPropertyContainer);
    }

    public override IPropertyAdapter this[string name]
    {
      get { return m_CompositePropertyContainer[name]; }
    }

    public override IList<string> Properties
    {
      get { return m_CompositePropertyContainer.Properties; }
    }

    public override event EventHandler ObjectChanged
    {
      add { m_CompositePropertyContainer.ObjectChanged += value; }
      remove { m_CompositePropertyContainer.ObjectChanged -= value; }
    }
  }
}
