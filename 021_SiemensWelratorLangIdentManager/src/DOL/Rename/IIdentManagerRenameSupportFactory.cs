/*
 * Declares a factory returning the rename support to use for a given declaration.
 */
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Rename
{
    internal interface IIdentManagerRenameSupportFactory
    {
        IIdentManagerRenameSupport GetIdentManagerRenameSupport(IDeclaration declaration);
    }
}
