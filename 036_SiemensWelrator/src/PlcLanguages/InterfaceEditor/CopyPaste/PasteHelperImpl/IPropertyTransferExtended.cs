/*
 * Takes the same member and MemberData arguments as IPropertyTransfer but returns a sequence of
 * IMatchingPair results.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste.PasteHelperImpl
{
    internal interface IPropertyTransferExtended
    {
        IEnumerable<IMatchingPair> HandleMember(IMember member, MemberData memberData);
    }
}
