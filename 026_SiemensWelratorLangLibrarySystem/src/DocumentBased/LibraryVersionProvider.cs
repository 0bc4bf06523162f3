/*
 * Looks up the version of a named system library for a software target. It maps the library name
 * to a GUID, converts the target to its core object, asks the version service for a display
 * version and reduces it to major.minor.0. The constructor resolves both services from the working
 * context and throws if either is missing. Disposal unloads both through the context's DLC
 * manager.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    internal class LibraryVersionProvider : ILibraryVersionProvider, IDisposable
    {
        private readonly IDomainToCoreObjectSupport m_DomainToCoreObjectSupport;
        private readonly ILibraryVersionService m_LibraryVersionService;
        private readonly IWorkingContext m_WorkingContext;

        public LibraryVersionProvider(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            IResolver resolver = workingContext.DlcResolver;

            var splSwTargetProvider = "Siemens.Simatic.Lang.SwTarget.SplSwTargetProvider";
            // The core-object support is resolved under a named provider key, while the version
            // service is resolved by type alone.
            m_DomainToCoreObjectSupport = resolver.Get<IDomainToCoreObjectSupport>(splSwTargetProvider) ?? throw new InvalidOperationException($"{nameof(IDomainToCoreObjectSupport)} cannot be null.");
            m_LibraryVersionService = resolver.Get<ILibraryVersionService>() ?? throw new InvalidOperationException($"{nameof(ILibraryVersionService)} cannot be null.");
        }

        public LibraryVersion GetSystemLibraryVersion(ISwTarget target, string libraryName)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            // The double cast throws InvalidCastException unless the target also implements
            // ISplSwTarget.
            var coreObject = m_DomainToCoreObjectSupport.TryGetCoreObject(typeof(ISplSwTarget), (IDomainObject)(ISplSwTarget)target);
            var libraryGuid = LibraryGuidMapper.GetGuid(libraryName);
            // An empty GUID returns null without querying the version service.
            if (libraryGuid == Guid.Empty)
            {
                return null;
            }
            string systemLibraryVersionStr = m_LibraryVersionService.GetVisualizationLibDisplayVersionByLibGuid(coreObject, libraryGuid);
            if (!LibraryDisplayVersion.TryParse(systemLibraryVersionStr, out var libraryDisplayVersion))
            {
                return null;
            }
            // Only major and minor are kept: a display version with Major 2 and Minor 3 becomes
            // "2.3.0".
            return LibraryVersion.Parse(string.Join(".", libraryDisplayVersion.Major, libraryDisplayVersion.Minor, "0"));
        }

        void IDisposable.Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                var dlcManager = m_WorkingContext.DlcManager;
                // Both casts assume the resolved services are DLCs; unloading happens only on
                // explicit disposal, never from a finalizer.
                dlcManager.Unload((IDlc)m_DomainToCoreObjectSupport);
                dlcManager.Unload((IDlc)m_LibraryVersionService);
            }
        }
    }
}
