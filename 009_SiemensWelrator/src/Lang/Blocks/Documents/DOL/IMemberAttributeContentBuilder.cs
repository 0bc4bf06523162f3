/*
 * Writes one interface member's attribute content as a string, defaulting to indentation level 1
 * and to a parent that is not an array.
 */
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal interface IMemberAttributeContentBuilder
    {
        string PrepareContent(IMember member, IResourceDocumentContent resourceDocumentContent, int indentationLevel = 1, bool isParentMemberArray = false);
    }
}
