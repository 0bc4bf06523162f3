/*
 * Processes one interface member into a StringBuilder, starting by default at indentation level 2,
 * one deeper than the member attribute builder's default.
 */
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Text;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal interface ISplInterfaceMemberContentBuilder
    {
        StringBuilder ProcessMember(IMember member, IResourceDocumentContent resourceDocumentContent, int indentationLevel = 2, bool isParentMemberArray = false);
    }
}
