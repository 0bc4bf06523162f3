/*
 * Handles symbol rename requests by choosing a rename strategy from the source declaration and
 * then running it. The factory picks the strategy from the declaration's runtime type. The handler
 * keeps no state of its own beyond that factory.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Rename;
using Siemens.Welrator.Lang.Platform.DOLInternal.Rename;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Rename
{
   internal class IdentManagerRenameHandler : IIdentManagerRenameHandler
   {
      private readonly IIdentManagerRenameSupportFactory m_IdentManagerRenameSupportFactory;

      public IdentManagerRenameHandler(IIdentManagerRenameSupportFactory identManagerRenameSupportFactory)
      {
         if (identManagerRenameSupportFactory == null)
         {
            throw new ArgumentNullException("identManagerRenameSupportFactory");
         }
         m_IdentManagerRenameSupportFactory = identManagerRenameSupportFactory;
      }

      /// <summary>
      /// A declaration type the factory does not support raises NotSupportedException before any
      /// rename work starts. The result and any exceptions come straight from the chosen strategy.
      /// </summary>
      public IdentManagerRenameResult RenameSymbols(IDeclaration sourceDeclaration, List<RenameSymbolContext> renameSymbolContexts)
      {
         IIdentManagerRenameSupport identManagerRenameSupport = m_IdentManagerRenameSupportFactory.GetIdentManagerRenameSupport(sourceDeclaration);
         return identManagerRenameSupport.PerformRename(renameSymbolContexts);
      }
   }
}
