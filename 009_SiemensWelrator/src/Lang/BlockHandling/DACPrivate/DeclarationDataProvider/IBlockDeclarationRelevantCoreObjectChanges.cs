/*
 * Declares callbacks for core object events on a block: copy, pending deletion, name change,
 * namespace flag change and type change; the type change callback also receives the previous block
 * type.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.DeclarationDataProvider
{
    internal interface IBlockDeclarationRelevantCoreObjectChanges
    {
        void OnBlockCopied(ICoreObject coreObject);
        void OnBlockDeleting(ICoreObject coreObject);
        void OnBlockNameChanged(ICoreObject coreObject);
        void OnBlockHasNamespaceChanged(ICoreObject coreObject);
        void OnBlockTypeChanged(ICoreObject coreObject, BlockType oldBlockType);
    }
}
