/*
 * A single lookup that maps a string member id to an IMember.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste.PasteHelperImpl
{
    internal interface IArrayMemberLookup
    {
        IMember Lookup(string memberId);
    }
}
