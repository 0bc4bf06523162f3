/*
 * Lazily builds and caches one document library elements info provider for this DLC. The first
 * call to CreateDocumentLibraryElementsInfoProvider loads a domain-to-core-object support and a
 * target info cache from the DLC manager and wraps them in a library predicate factory. It then
 * resolves a system library factory, picks a library version handler and hands all three to
 * DocumentLibraryElementsInfoProviderFactory; later calls return the stored provider. The version
 * handler comes from the library persistence context while a PLC library generation application
 * context is running, and from this DLC's own working context otherwise.
 */
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo;
using Siemens.Welrator.Lang.SwTarget.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Toolbox = Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using DlcBase = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcBase;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// <para>
    /// Implementation of the DLC factory to inject a <see cref="IDocumentLibraryElementsInfoProvider"/> instance into a DLC.
    /// </para>
    /// </summary>
    class DocumentLibraryElementsInfoProviderFactoryDlc : DlcBase, IDocumentLibraryElementsInfoProviderFactory
    {
        /// <summary>
        /// Null until the first build completes, then kept and never reset, so every later call
        /// returns this same provider.
        /// </summary>
        IDocumentLibraryElementsInfoProvider m_ElementsInfoProvider;

        public IDocumentLibraryElementsInfoProvider CreateDocumentLibraryElementsInfoProvider()
        {
            if (m_ElementsInfoProvider != null)
            {
                return m_ElementsInfoProvider;
            }

            Automation.DomainObject.ObjectFrameLegacy.IDomainToCoreObjectSupport domainToCoreObjectSupport =
                (Automation.DomainObject.ObjectFrameLegacy.IDomainToCoreObjectSupport)WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.SwTarget.SplSwTargetProvider");

            ITargetInfoCache targetInfoCache = (ITargetInfoCache)WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.TargetInfoCache", true);

            var libPredicateFactory = new DocumentBased.LibraryPredicateFactory(domainToCoreObjectSupport, targetInfoCache);

            ISystemLibraryFactory systemLibraryFactory = WorkingContext.DlcResolver.Get<ISystemLibraryFactory>();

            ILibraryVersionHandler libraryVersionProvider = GetLibraryVersionProvider();

            var elementsInfoProviderFactory = new DocumentLibraryElementsInfoProviderFactory(systemLibraryFactory, libPredicateFactory, libraryVersionProvider);

            // The field is only assigned after every load and resolve above has succeeded; if one
            // of them throws, it stays null and the next call starts over.
            m_ElementsInfoProvider = elementsInfoProviderFactory.CreateDocumentLibraryElementsInfoProvider();

            return m_ElementsInfoProvider;
        }

        private ILibraryVersionHandler GetLibraryVersionProvider()
        {
            var hasPlcLibraryGenerationContext = Siemens.Welrator.Lang.Toolbox.ApplicationContext.ApplicationContext<Siemens.Welrator.Lang.Toolbox.ApplicationContext.PlcLibraryGeneration>.IsRunning;

            // The generation context decides which working context supplies the version handler;
            // in that case the resolved ISystemLibraryElementSelectionService is returned as the
            // ILibraryVersionHandler.
            if (hasPlcLibraryGenerationContext)
            {
                //we need to use the first universe root ObjectFrame.ICoreObjectsContext which is associated with a 
                //system library with generation infos (versions etc...)

                var tiaProject = (Automation.ProjectManager.ITiaProject)WorkingContext.DlcResolver.Get<Automation.ProjectManager.ITiaProject>();

                var persistence = tiaProject.WorkingContext.TryLoadDlc<Automation.ObjectFrame.ICorePersistence>("Siemens.Automation.ObjectFrame.CorePersistence");

                // Goes from the project through core persistence to the library context and its
                // environment root's working context, so the service comes from the library side
                // rather than from this DLC.
                var coreContext = persistence.LibraryContext;

                var workingContext = coreContext.EnvironmentRootObject.GetWorkingContext();

                return workingContext.DlcResolver.Get <DOLExternal.LibraryInfo.ISystemLibraryElementSelectionService>();
            }
            else
            {
                return WorkingContext.DlcResolver.Get<ILibraryVersionHandler>();
            }
        }
    }
}
