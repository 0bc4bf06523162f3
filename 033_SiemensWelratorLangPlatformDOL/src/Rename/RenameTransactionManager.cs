/*
 * Groups a rename into one unit of work. BeginTransaction opens an SPL transaction and registers
 * each declaration's project object with its ident manager in modify mode, collecting every
 * returned handle. The manager itself is returned as the transaction handle. Disposing it releases
 * the handles in the order they were added, then empties the list so the instance can begin
 * another transaction.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOL.Workflow.Rename;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.Platform.DOL.Rename
{
    /// <summary>
    /// TIA-specific implementation of rename transaction manager
    /// </summary>
    public sealed class RenameTransactionManager : IRenameTransactionManager, IDisposable
    {
        private readonly Siemens.Welrator.Lang.SharedServices.Transactions.ISplTransactionManager m_SplTransactionManager;
        private readonly List<IDisposable> m_Disposables;
        private readonly ICoreContext m_CoreContext;

        public RenameTransactionManager(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // The SPL transaction manager and the project context are resolved once here and
            // reused for every transaction.
            m_SplTransactionManager = workingContext.DlcResolver
                .Get<Siemens.Welrator.Lang.SharedServices.Transactions.ISplTransactionManager>();
            
            // Get project context using existing toolbox extension
            var corePersistence = workingContext.GetCorePersistence();
            m_CoreContext = corePersistence.ProjectContext;
            
            m_Disposables = new List<IDisposable>();
        }

        public IDisposable BeginTransaction(IList<IDeclaration> declarations)
        {
            if (declarations == null)
            {
                throw new ArgumentNullException(nameof(declarations));
            }

            // Open SPL transaction
            m_Disposables.Add(m_SplTransactionManager.OpenTransaction());

            // Register all declaration identifiers for modification
            foreach (var declaration in declarations)
            {
                // Each declaration's Location is parsed as an object id and looked up in the
                // project context to find the core object whose ident manager gets registered.
                var declarationObjectId = ObjectId.Parse(declaration.Location);
                var coreObject = m_CoreContext.LookupInstance(declarationObjectId);

                var identManagerExternal = IdentManagerUtilities.GetIdentManager(coreObject);
                m_Disposables.Add(identManagerExternal.Register(IdentManagerRegisterMode.Modify));
            }

            // If parsing or registration throws partway through, the handles already added stay in
            // the list until Dispose is called.
            return this; // Transaction commits when this object is disposed
        }


        public void Dispose()
        {
            // Dispose all transactions
            foreach (var disposable in m_Disposables)
            {
                // Disposal follows insertion order, so within one BeginTransaction the SPL
                // transaction handle is disposed before that call's ident manager registrations.
                disposable.Dispose();
            }

            m_Disposables.Clear();
        }
    }
}
