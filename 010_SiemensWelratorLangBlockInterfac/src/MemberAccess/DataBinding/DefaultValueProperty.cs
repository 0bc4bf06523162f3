/*
 * Exposes a member's DefaultValue under the PropProduceValue key; the owner-aspect hook returns
 * null, so no error comes from that aspect.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

  internal class DefaultValueProperty : MemberPropertyAdapter<string>
  {
    public DefaultValueProperty(UiObjectMember container)
      : base(container, MemberProperty.PropProduceValue, m => m.DefaultValue)
    {
    }

    protected override ICompileMessage GetErrorFromOwnerAspect()
    {
      return null;
    }
  }
}
