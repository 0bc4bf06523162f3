/*
 * Declares one step that takes a member together with its MemberData and returns nothing.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste
{
    internal interface IPropertyTransfer
    {
        void HandleMember(IMember member, MemberData memberData);
    }
}
