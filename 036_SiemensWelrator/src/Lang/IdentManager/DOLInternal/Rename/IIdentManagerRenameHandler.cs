using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLInternal.Rename;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Rename
{
    /// <summary>
    /// Represents the central inner point to call to start the renaming of symbols.
    /// '<see cref="RenameSymbols"/>' is designed to be called by multiple clients. The flow of
    /// symbol renaming from a client's view is as follows:
    /// Client invokes '<see cref="RenameSymbols"/>' to start the renaming process. After that,
    /// '<see cref="ISymbolViewModificationTransaction.IsRenameUnsafe"/>' may be used. When
    /// '<see cref="ISymbolViewModificationTransaction.HasMovedOnStage4"/>' is false, the renaming
    /// did not start due to missing permissions or unsafe-hints. Optionally, it is possible to
    /// enable the user to mark the renaming as safe via
    /// '<see cref="IdentManagerDOLInternalAPI.MarkSymbolRenameSafe"/>' afterwards in case unsafe-hints
    /// exist. After that, '<see cref="RenameSymbols"/>' may be called again, which finally results
    /// in the symbols being renamed.
    /// '<see cref="ISymbolViewModificationTransaction.IsRenameUnsafe"/>' informs whether the
    /// renaming would result in unsafe actions. If there were any errors during the renaming process,
    /// an exception is thrown.
    /// When the renaming succeeded, <see cref="AsyncRenameResult"/>'s '<see cref="AsyncRenameResult.IgnoreUnsafeRenamingHints"/>'
    /// represents whether the unsafe-hints have been ignored.
    /// When an exception was thrown/an error happened, <see cref="AsyncRenameResult"/>'s
    /// '<see cref="AsyncRenameResult.IgnoreUnsafeRenamingHints"/> may be handled in order
    /// to determine whether the blocking unsafe hints should be ignored.
    /// This is done through '<see cref="IdentManagerDOLInternalAPI.MarkSymbolRenameSafe"/>'.
    /// After that, the symbols shall be renamed via another '<see cref="RenameSymbols"/>' call.
    /// </summary>
    public interface IIdentManagerRenameHandler
    {
        /// <summary>
        /// Renames symbols.
        /// </summary>
        /// <param name="sourceDeclaration">Source declaration.</param>
        /// <param name="renameSymbolContexts">Contains the names of the symbols to rename.</param>
        IdentManagerRenameResult RenameSymbols(IDeclaration sourceDeclaration,
            List<RenameSymbolContext> renameSymbolContexts);
    }
}
