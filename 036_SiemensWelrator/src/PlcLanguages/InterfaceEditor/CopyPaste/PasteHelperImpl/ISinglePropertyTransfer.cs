/*
 * Generic over the value type T, it applies one value to a given member.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste.PasteHelperImpl
{
    internal interface ISinglePropertyTransfer<T>
    {
        void Transfer(IMember member, T value);
    }
}
