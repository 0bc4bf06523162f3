using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// Interface for the factory of offline model change observers.
    /// </summary>
    internal interface IModelChangeObserverFactory
    {
        /// <summary>
        /// Gets FingerprintChangeObserver
        /// </summary>
        IOfflineModelChangeObserver<ISoftwareBlock> GetFingerprintChangeObserver(ISwControllerTarget offlineTarget);

        /// <summary>
        /// Gets DocumentFingerprintChangeObserver
        /// </summary>
        IOfflineModelChangeObserver<SplDocument> GetDocumentFingerprintChangeObserver(ISwControllerTarget offlineTarget);

        /// <summary>
        /// Gets OBEventChangeObserver
        /// </summary>
        IOfflineModelChangeObserver<ISoftwareBlock> GetOBEventChangeObserver(ISwControllerTarget offlineTarget);
      
        /// <summary>
        /// Gets OfflineSwBlockChangeObserver
        /// </summary>
        IOfflineSwBlockChangeObserver GetOfflineSwBlockChangeObserver(ISwControllerTarget offlineTarget);

        /// <summary>
        /// Gets OfflineTargetTagObserver
        /// </summary>
        IOfflineTargetTagObserver GetOfflineTargetTagObserver(ISwControllerTarget offlineTarget);
    }
}
