/*
 * Combines the type library, the stored ident repository and change buffering into one storage
 * manager. It adds loading and unloading of XML part content, a full load, flushing, shutdown and
 * clearing of dirty buffers. It also adds external link synchronization for an ident and a
 * consistency check whose depth follows IsDeepCheckRequired.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces {
    internal interface IIdentStorageManager : IIdentManagerTypeLibrary, IIdentStorageRepository, IIdentChangeHandling {

        void UnloadContent_XmlPartStorage();
        void PerformFullLoad();
        void EnsureDataIsLoaded_OfAllXmlParts();
        void ClearDirtyBuffers();

        void Flush();
        void Shutdown();
        void SynchronizeExternalLinkOfIdent( IIdent identBl, bool isRelevantForNotifications );
        CheckResult CheckDataConsistency();
        bool IsDeepCheckRequired { get; set; }
        void TEMPORARY_ReloadFILCMeta();
    }
}
