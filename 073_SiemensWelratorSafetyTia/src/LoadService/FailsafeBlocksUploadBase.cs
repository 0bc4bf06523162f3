/*
 * Provides the shared checks for failsafe block uploads. It reports HasFCpu from the offline
 * target data and whether the load data lists any objects. It also tests whether any listed object
 * is in the safety domain, using the inherited m_Classifier.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interfaces;
using System.Linq;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class FailsafeBlocksUploadBase : FailsafeUploadBase
    {
        protected FailsafeBlocksUploadBase(ILoadServiceData loadServiceData, IDtoLoadServiceBase dtoLoadServiceBase)
          : base(loadServiceData, dtoLoadServiceBase)
        {
        }

        protected bool IsFailsafeActivated() => LoadServiceData.LoadServiceOfflineTargetData.HasFCpu;

        protected bool HasObjectsToUpload() => LoadServiceData.FLoadData.ObjectsToLoad.Count > 0;

        /// <summary>
        /// An empty object list yields false, since Any has nothing to classify.
        /// </summary>
        protected bool ObjectsToUploadListContainsFBlocks() =>
            LoadServiceData.FLoadData.ObjectsToLoad.Any(IsInDomain);

        protected bool IsInDomain(ICoreObject coreObject) => m_Classifier.IsInDomain(coreObject) == ClassifierResult.IsInDomain;
    }
}
