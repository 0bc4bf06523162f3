/*
 * Chooses the rename strategy for a declaration by its runtime type. Named-value declarations and
 * named-value-type declarations each get their own strategy. Both strategies are built from the
 * same ident manager and symbol provider. Any other declaration type is rejected with
 * NotSupportedException.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Services.SymbolProvider;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Rename
{
   internal class IdentManagerRenameSupportFactory : IIdentManagerRenameSupportFactory
   {
      private readonly IBaseIdentManagerPrivate m_IdentManager;
      private readonly IIdentSymbolProviderPrivate m_SymbolProvider;
      public IdentManagerRenameSupportFactory(IBaseIdentManagerPrivate identManager, IIdentSymbolProviderPrivate symbolProvider)
      {
         m_IdentManager = identManager ?? throw new ArgumentNullException("identManager");
         m_SymbolProvider = symbolProvider ?? throw new ArgumentNullException("symbolProvider");
      }

      /// <summary>
      /// The named-value check runs first, so a declaration implementing both interfaces gets the
      /// named-value strategy. Every call creates a new strategy object.
      /// </summary>
      public IIdentManagerRenameSupport GetIdentManagerRenameSupport(IDeclaration declaration)
      {
         if (declaration is INamedValueDeclaration)
         {
            return new IdentManagerNamedValueRenameSupport(m_IdentManager, m_SymbolProvider);
         }
         if (declaration is INamedValueTypeDeclaration)
         {
            return new IdentManagerNamedValueTypeRenameSupport(m_IdentManager, m_SymbolProvider);
         }
         throw new NotSupportedException(string.Format("Rename support for declaration type {0} is not available.", declaration.GetType()));
      }
   }
}
