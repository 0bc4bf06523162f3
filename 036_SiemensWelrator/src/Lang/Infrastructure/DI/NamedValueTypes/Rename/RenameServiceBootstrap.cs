using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Platform.DOL.Workflow.Rename;
using Siemens.Welrator.Lang.Platform.DOLInternal.Rename;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Infrastructure.DI.NamedValueTypes.Rename
{
    /// <summary>
    /// Builds the rename service of the rename workflow. The service renames what the document's rename support names
    /// (a named value type or a named value): it looks the old names up in the software target's semantic tree, adapts
    /// every usage there through the usage adaptation of the declaration that holds it and lets the rename support
    /// adapt the document's source, all in one transaction over the declarations involved.
    /// </summary>
    internal static class RenameServiceBootstrap
    {
        public static IRenameService CreateRenameService(ISwTarget swTarget, IRenameSupport renameSupport, IWorkingContext workingContext, IRenameTransactionManager renameTransactionManager)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }
            return new RenameService(swTarget, renameSupport, workingContext.DlcResolver.Get<ISemanticTreeFactory>(), renameTransactionManager);
        }

        private sealed class RenameService : IRenameService
        {
            private readonly ISwTarget m_SwTarget;
            private readonly IRenameSupport m_RenameSupport;
            private readonly ISemanticTreeFactory m_SemanticTreeFactory;
            private readonly IRenameTransactionManager m_RenameTransactionManager;

            public RenameService(ISwTarget swTarget, IRenameSupport renameSupport, ISemanticTreeFactory semanticTreeFactory, IRenameTransactionManager renameTransactionManager)
            {
                m_SwTarget = swTarget ?? throw new ArgumentNullException(nameof(swTarget));
                m_RenameSupport = renameSupport ?? throw new ArgumentNullException(nameof(renameSupport));
                m_SemanticTreeFactory = semanticTreeFactory ?? throw new ArgumentNullException(nameof(semanticTreeFactory));
                m_RenameTransactionManager = renameTransactionManager ?? throw new ArgumentNullException(nameof(renameTransactionManager));
            }

            /// <summary>
            /// Failed when the token can't be renamed, the new name is refused, the target has no semantic tree or a
            /// usage or the source can't be adapted; Cancelled when the rename support names nothing to rename.
            /// </summary>
            public RenameResult PerformRename(RenameScope renameScope)
            {
                RenameSupportResult support = m_RenameSupport.IsRenameSupported(renameScope.RenameToken);
                if (!support.IsSupported || !m_RenameSupport.ValidateValue(support.SupportedToken, renameScope.NewName).IsValid)
                {
                    return RenameResult.Failed;
                }

                List<RenameContext> renames = m_RenameSupport.GetEntitiesToRename(support.SupportedToken, renameScope.NewName).ToList();
                if (renames.Count == 0)
                {
                    return RenameResult.Cancelled;
                }

                IScope scope = (m_SemanticTreeFactory.CreateSemanticTree(m_SwTarget, true)?.RootDeclaration as IScopeGivingDeclaration)?.LocalScope;
                if (scope == null)
                {
                    return RenameResult.Failed;
                }

                // Each usage of a renamed declaration, grouped by the declaration that holds the usage.
                List<IDeclaration> renamedDeclarations = new List<IDeclaration>();
                List<RenameSymbolContext> usages = new List<RenameSymbolContext>();
                foreach (RenameContext rename in renames)
                {
                    foreach (IDeclaration declaration in scope.LookupDeclarations<IDeclaration>(rename.OldEntityName, LookupStrategy.Global))
                    {
                        renamedDeclarations.Add(declaration);
                        usages.AddRange(declaration.ReferencedBy.Select(symbol => new RenameSymbolContext(rename.OldEntityName, rename.NewEntityName, declaration, symbol)));
                    }
                }
                List<IGrouping<IDeclaration, RenameSymbolContext>> usagesByDeclaration = usages.GroupBy(usage => usage.ReferencedSymbol.ParentDeclaration).ToList();

                bool succeeded = true;
                using (m_RenameTransactionManager.BeginTransaction(renamedDeclarations.Concat(usagesByDeclaration.Select(group => group.Key)).Distinct().ToList()))
                {
                    foreach (IGrouping<IDeclaration, RenameSymbolContext> group in usagesByDeclaration)
                    {
                        ISymbolUsageAdaptationSupport adaptation = m_SemanticTreeFactory.GetDeclarationDataProvider(group.Key.DeclarationDataProviderId)?.GetService<ISymbolUsageAdaptationSupport>();
                        succeeded &= adaptation != null && adaptation.UpdateSymbols(m_SwTarget, group.Key, group.ToList());
                    }

                    if (m_RenameSupport is ISourceAdaptationSupport sourceAdaptation)
                    {
                        succeeded &= sourceAdaptation.AdaptSource(renameScope);
                    }
                }
                return succeeded ? RenameResult.Succeeded : RenameResult.Failed;
            }
        }
    }
}
