/*
 * Handles fully qualified block names within a scope object, per ExtendedBlockType. GetUniqueName
 * can reserve the name it returns and ReleaseUniqueName takes one back. Both GetUniqueName and
 * IsNameUnique can include textual references, which are off by default.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLInternal
{
    public interface ILegacyBlockUniquenessService
    {
        string GetUniqueName(ICoreObject scope, string fullyQualifiedName, ExtendedBlockType blockType, bool includeTextualReferences = false, bool reserveName = false);

        void ReleaseUniqueName(ICoreObject scope, string fullyQualifiedName, ExtendedBlockType blockType);

        bool IsNameUnique(ICoreObject scope, string fullyQualifiedName, ExtendedBlockType blockType, bool includeTextualReferences = false);
    }
}
