/*
 * Wraps a property page selection in a chain of decorators chosen by an editor support object. The
 * chain is built in a static helper because it must exist before the base constructor receives it.
 * The optional type-name decorator goes innermost, then the optional extra container, and the
 * equality decorator always goes outermost.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.TechnologicalService;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Decorators
{
  public sealed class LanguageEditorSupportDecorator : PropertyPageSelectionDecorator
  {
    public LanguageEditorSupportDecorator(IPropertyPageSelection decoratedPropertyPageSelection,
      ILanguageEditorSupport languageEditorSupport) : base(
      CreateDecoratedPropertyPageSelection(decoratedPropertyPageSelection, languageEditorSupport))
    {
    }

    private static IPropertyPageSelection CreateDecoratedPropertyPageSelection(
      IPropertyPageSelection propertyPageSelection, ILanguageEditorSupport languageEditorSupport)
    {
      if (languageEditorSupport == null)
      {
        throw new ArgumentNullException(nameof(languageEditorSupport));
      }

      // A null or empty name skips this decorator, so the inner selection keeps its own TypeName.
      string fixedTypeName = languageEditorSupport.GetObjectTypeNameForPropertyTab();
      if (!string.IsNullOrEmpty(fixedTypeName))
      {
        propertyPageSelection = new FixedTypeNameDecorator(propertyPageSelection, fixedTypeName);
      }

      IPropertyContainer additionalPropertyContainer = languageEditorSupport.GetPropertyContainer();
      if (additionalPropertyContainer != null)
      {
        propertyPageSelection =
          new AdditionalPropertyContainerDecorator(propertyPageSelection, additionalPropertyContainer);
      }
     
      // This is always applied last. Using the support object as the equality key makes two such
      // selections unequal when their support objects are different instances.
      propertyPageSelection = new EqualityObjectDecorator(propertyPageSelection, languageEditorSupport);
      return propertyPageSelection;
    }
  }
}
