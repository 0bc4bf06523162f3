using System;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Decorators
{
  /// <summary>
  /// IPropertyPageSelection decorator which enables a decorated IPropertyPageSelection
  /// to return a fixed and customized TypeName.
  /// </summary>
  public sealed class FixedTypeNameDecorator : PropertyPageSelectionDecorator
  {
    private readonly string m_FixedTypeName;

    public FixedTypeNameDecorator(IPropertyPageSelection decoratedPropertyPageSelection, string fixedTypeName) :
      base(decoratedPropertyPageSelection)
    {
      // An empty string is accepted here; only null is rejected.
      if (fixedTypeName == null)
      {
        throw new ArgumentNullException("fixedTypeName");
      }

      m_FixedTypeName = fixedTypeName;
    }

    public override string TypeName
    {
      get
      {
        return m_FixedTypeName;
      }
    }
  }
}
