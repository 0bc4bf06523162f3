/*
 * Binds a member's nominal value as a string under the PropProduceValue key: reads the relative
 * display of the nominal value and writes through DisplayValue, with a converter for the member's
 * operand type.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
  using System.ComponentModel;

  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

  internal class ValueProperty : MemberPropertyAdapter<string>
  {
    public ValueProperty(UiObjectMember container)
      :
      base(
        container,
        MemberProperty.PropProduceValue,
        m => GetValue(m),
        (m, value) => SetValue(m, value))
    {
      this.SetTypeConverter(new ValueTypeConverter(container.Declaration, this.Member.TypeDataPrivate.OperandType));
    }

    public override bool IsPromptText(ITypeDescriptorContext typeDescriptorContext)
    {
      // Prompt text depends on the start value being empty, not on the nominal value this property
      // shows.
      return string.IsNullOrEmpty(this.Member.GetValue(ValueSource.ValSrcStartValue));
    }

    private static void SetValue(Member m, string value)
    {
      // The FromDialog context is disposed by the using block even on exceptions; when the type
      // data is invalid the value is dropped without notice.
      using (m.Declaration.ValueAccess.SetContext(SetValueContext.FromDialog))
      {
        if (m.TypeDataPrivate.IsValid)
        {
          m.DisplayValue = value;
        }
      }
    }

    private static string GetValue(Member member)
    {
      return member.GetRelativeValueDisplay(ValueSource.ValSrcNominalValue);
    }
  }
}
