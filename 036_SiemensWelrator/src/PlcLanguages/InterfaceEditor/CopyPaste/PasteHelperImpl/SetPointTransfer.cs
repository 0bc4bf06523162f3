/*
 * Sets a member's set point to true when the copied flag is true and the property is changeable; a
 * false flag leaves the member unchanged rather than clearing it.
 */
namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste.PasteHelperImpl
{
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    internal sealed class SetPointTransfer : ISinglePropertyTransfer<bool>
    {
        public void Transfer(IMember member, bool value)
        {
            if (!value || member == null || !member.IsChangeable(MemberProperty.SetPoint))
            {
                return;
            }

            member.SetPoint = true;
        }
    }
}
