/*
 * Supplies a member's documentation comment from the named value type its type data references;
 * members of library blocks or IDBs, and types with no named value type, get an empty string.
 */
using System;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    internal class DocumentCommentProvider : IDocumentCommentProvider
    {
        public string GetDocumentComment(IMember member)
        {
            if (member == null)
                throw new ArgumentNullException(nameof(member));

            string comment = string.Empty;
            ITypeData typeData = member.TypeData;

            if (typeData.ReferencesNamedValueType)
            {
                var block = Utilities.GetLine(member).Declaration;
                if (block.IsLibraryBlockOrIDB)
                {
                    return comment;
                }
                var namedType = typeData.TryGetNamedValueType();
                // If no named value type is found, this yields null, so the method can return null
                // rather than an empty string.
                comment = namedType?.Comment;
            }

            return comment;
        }
    }
}
