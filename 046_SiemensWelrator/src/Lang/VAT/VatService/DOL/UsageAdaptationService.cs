using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Rename;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLInternal.Rename;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.VAT.VatService.DOL
{
	  /// <summary>
	  /// Interacts with IdentManager to adapt the usage model during rename one Usage in Vat
	  /// </summary>
	  internal class UsageAdaptationService : ISymbolUsageAdaptationSupport
	  {
      /// <summary>
      /// The CoreContext
      /// </summary>
      private ICoreContext m_CoreContext;

		  /// <summary>
		  /// Initializes a new instance of the <see cref="UsageAdaptationService"/> class.
		  /// </summary>
		  /// <param name="context">The opns context to use</param>
		  public UsageAdaptationService(ICoreContext context)
		  {
        m_CoreContext = context ?? throw new ArgumentNullException("context");
		  }
        
		    /// <summary>
		    /// Updates the data of subsystems based on a usageIdentDeclaration and renames
        /// the corresponding symbol in distributed usage store.
		    /// </summary>
		    /// <param name="target">The target to get the UsageModel for.</param>
		    /// <param name="usageDeclaration">The usageDeclaration to use for the selected renameSymbol context.</param>
		    /// <param name="renameSymbolContexts">The Ident Manager rename symbol context.</param>
		    /// <returns><c>true</c> if updating is successful, otherwise <c>false</c>.</returns>
		    bool ISymbolUsageAdaptationSupport.UpdateSymbols(ISwTarget target, IDeclaration usageDeclaration, List<RenameSymbolContext> renameSymbolContexts)
        {
            // Only target and usageDeclaration are checked; renameSymbolContexts goes to
            // RenameSymbol unchecked, and target is not used past this check.
            if (target == null)
          {
            throw new ArgumentNullException("target");
          }

          if (usageDeclaration == null)
          {
            throw new ArgumentNullException("usageDeclaration");
          }

          // Starts at true so the AND leaves the rename outcome as the only thing that decides the
          // result.
          bool result = true;

          result &= RenameSymbol(usageDeclaration, renameSymbolContexts);

          return result;
        }

        /// <summary>
        /// renames all Idents from a distributed usage store
        /// </summary>
        /// <param name="usageDeclaration">The usage declaration whose location identifies the watch table.</param>
        /// <param name="renameSymbolContexts">The Ident Manager rename symbol context.</param>
        /// <returns><c>true</c> if updating is successful, otherwise <c>false</c>.</returns>
        private bool RenameSymbol(IDeclaration usageDeclaration, List<RenameSymbolContext> renameSymbolContexts)
        {
          //To update the Distributed Usage Store
          ObjectId vatId = ObjectId.Parse(usageDeclaration.Location);
          // The declaration's Location holds the watch table's object id as text; that table is
          // the object the ident manager is resolved from.
          ICoreObject vatCoreObject = m_CoreContext.LookupInstance(vatId);

          // Get Identmanager and renamehandler
          IIdentManagerExternal identManager = IdentManagerUtilities.GetIdentManager(vatCoreObject);
          // The rename handler is not on the external interface, so it is fetched through the
          // ident manager's service provider.
          IIdentManagerRenameHandler identManagerRenameHandler = (IIdentManagerRenameHandler)((IServiceProvider)identManager).GetService(typeof(IIdentManagerRenameHandler));

          // The first context supplies the source declaration for the whole batch, so the list
          // must hold at least one entry or indexing throws.
          IdentManagerRenameResult result = identManagerRenameHandler.RenameSymbols(renameSymbolContexts[0].SourceDeclaration, renameSymbolContexts);

          // Only the handler's success flag is passed back to the caller.
          return result.IsRenameSuccessful;        
      }
	  }
}
