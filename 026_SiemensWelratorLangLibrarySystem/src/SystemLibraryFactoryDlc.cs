/*
 * Builds the system library once and shares it through an ISystemLibraryState. Preload and Create
 * both start loading through TryLoad, whose double-checked lock lets only one caller start a load;
 * other callers of Create poll the shared state until a library or an exception appears, with the
 * freeze checker limiting the wait. Overwrite swaps in a document library service, and a changed
 * reference makes the next TryLoad load again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// Creates the object representing the system library.
    /// </summary>
    internal class SystemLibraryFactoryDlc : DlcBase, ISystemLibraryFactory, IOverwriteSystemLibraryCreation,
        DOLInternal.ISystemLibraryPreloader
    {
        private bool m_LibraryServiceChanged = false;
        private IDocumentLibraryService m_DocumentLibraryServiceOverwrite;
        private readonly ISystemLibraryState m_State;
        private readonly IThreadFreezeChecker m_ThreadFreezeChecker;

        /// <summary>
        /// Wires in the shared SystemLibraryState and ThreadFreezeChecker singletons.
        /// </summary>
        private SystemLibraryFactoryDlc() : this(SystemLibraryState.Instance, ThreadFreezeChecker.Instance)
        {
        }

        internal SystemLibraryFactoryDlc(ISystemLibraryState state, IThreadFreezeChecker threadFreezeChecker)
        {
            m_State = state ?? throw new ArgumentNullException(nameof(state));
            m_ThreadFreezeChecker = threadFreezeChecker ?? throw new ArgumentNullException(nameof(threadFreezeChecker));
        }

        public void Preload()
        {
            TryLoad();
        }

        /// <inheritdoc/>
        public ISystemLibrary Create()
        {
            // Once loading has started elsewhere TryLoad returns at once, so the loop below waits
            // for that load to finish.
            TryLoad();//can be returned from outer call

            while (m_State.SystemLibrary == null && m_State.Exception == null)
            {
                // Each wait step asks the freeze checker whether progress is still made; a
                // TimeoutException ends the wait when it is not.
                if (!m_ThreadFreezeChecker.IsAlive())
                {
                    throw new TimeoutException("The thread appears to be frozen.");
                }

                m_ThreadFreezeChecker.Sleep();
            }

            // A failed load is rethrown to every caller of Create until a new load clears it.
            if (m_State.Exception != null)
            {
                throw m_State.Exception;
            }

            return m_State.SystemLibrary;
        }

        /// <inheritdoc/>
        public void Overwrite(IDocumentLibraryService documentLibraryService)
        {
            // Passing the same instance again leaves the flag false, so no reload is triggered.
            m_LibraryServiceChanged = !ReferenceEquals(m_DocumentLibraryServiceOverwrite, documentLibraryService);
            m_DocumentLibraryServiceOverwrite = documentLibraryService;
        }

        private void TryLoad()
        {
            // The unlocked check skips the lock on the common path; it is repeated inside the lock
            // because another thread may have started loading in between.
            if (m_State.LoadingStarted && !m_LibraryServiceChanged)
            {
                return;
            }

            lock (m_State.SyncLock)
            {
                if (m_State.LoadingStarted && !m_LibraryServiceChanged)
                {
                    return;
                }

                // Ticks are reset and the earlier exception cleared before LoadingStarted is set,
                // so waiting callers do not see a stale failure.
                m_ThreadFreezeChecker.ResetIncrementTicks();

                m_LibraryServiceChanged = false;
                m_State.Exception = null;
                m_State.LoadingStarted = true;
            }

            // The load runs outside the lock; its outcome goes to the shared state, either as the
            // library or as the caught exception.
            try
            {
                var documentLibraryService = GetDocumentLibraryService();

                var factory = new SystemLibraryFactory(documentLibraryService);

                m_State.SystemLibrary = factory.Create();
            }
            catch (Exception e)
            {
                m_State.Exception = e;
            }
        }

        private IDocumentLibraryService GetDocumentLibraryService()
        {
            // An overwritten service is used as is, with no working context lookup.
            if (m_DocumentLibraryServiceOverwrite != null)
            {
                return m_DocumentLibraryServiceOverwrite;
            }

            var workingContexts = GetSystemLibraryWorkingContexts();
            if (workingContexts == null)
            {
                throw new InvalidOperationException("The working context for the system library was not found.");
            }

            var libService = default(IDocumentLibraryService);
            var result = Result.CreateEmpty();

            // The first context creates the service and each further context loads into it; errors
            // collected so far end the loop with an InvalidOperationException. With no contexts,
            // null is returned.
            foreach (var workingContext in workingContexts)
            {
                var dls = workingContext.DlcResolver.Get<IDocumentLibraryServiceFactory>();
                if (libService == null)
                {
                    var (res, srv) = dls.Create();  //serv is null if res has errors
                    libService = srv;
                    result.Add(res);
                }
                else
                {
                    result.Add(dls.LoadInto(libService));
                }

                if (result.HasErrors)
                {
                    throw new InvalidOperationException("Failed to create the document library service.\n" + result);
                }
            }

            return libService;
        }

        private IEnumerable<IWorkingContext> GetSystemLibraryWorkingContexts()
        {
            // Without the resource manager DLC no contexts can be found, and null is returned.
            var resourceManager = (ISysLibResourceManagerPrivate)WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.SysLibResourceManager");
            if (resourceManager == null)
            {
                return null;
            }

            var coreContexts = resourceManager.GetDocumentSystemLibraryContexts();

            // Null core contexts and contexts without a root object map to null before
            // ExcludeNull; the sequence is lazy and is evaluated by the caller's loop.
            return coreContexts
                .Select(coreContext =>
                {
                    if (coreContext == null)
                    {
                        return null;
                    }

                    var envrionmentRootObject = coreContext.EnvironmentRootObject;
                    if (envrionmentRootObject == null)
                    {
                        return null;
                    }
                    return envrionmentRootObject.GetWorkingContext();
                })
                .ExcludeNull();
        }
    }
}
