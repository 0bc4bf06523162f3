/*
 * Passes the copied value, including null, to the member's SetValue unless the member is null or
 * its value property is not changeable.
 */
namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste.PasteHelperImpl
{
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    internal sealed class ValueTransfer : ISinglePropertyTransfer<string>
    {
        public void Transfer(IMember member, string value)
        {
            if (member == null || !member.IsChangeable(MemberProperty.Value))
            {
                return;
            }

            member.SetValue(value, false);
        }
    }
}
