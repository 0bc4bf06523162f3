/*
 * Decides whether a software download of blocks or user types can be handled and creates the
 * matching non-failsafe handler in its plus or classic form. CanBuildLoadHandler rejects an empty
 * object list. It then accepts when some object is a block or UserTypeData on a plus or classic
 * PLC or in one of three card scopes, or when the determiner reports a software-unit download. The
 * plus safety builder declines that software-unit case. CreateHandler chooses plus or classic from
 * the card reader slot's file system if a slot is set, and otherwise from whether the offline
 * target is a plus PLC.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.SafetyBase;
using Siemens.Automation.DomainServices.Common;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    /// <summary>
    /// Builder to create a StandardToFailsafeSoftwareDownload
    /// </summary>
    class StandardToFailsafeSoftwareDownloadBuilder : DownloadBuilderBase
    {
        /// <summary>
        /// Read only by CreateHandler, to get the file system type of the card reader slot.
        /// </summary>
        private readonly ICardReaderService m_CardReaderService;
        /// <summary>
        /// Not null-checked. It is called only when no object qualifies by itself.
        /// </summary>
        private readonly IDownloadDeterminer m_DownloadDeterminer;

        /// <summary>
        /// Constructor
        /// </summary>
        internal StandardToFailsafeSoftwareDownloadBuilder(IClassifier classifier, ILoadServiceBLFactory downloadServiceBlFactory, IFailsafeBasicBlockLogic fBlockLogic, ICardReaderService cardReaderService, IDownloadDeterminer downloadDeterminer)
            : base(classifier, downloadServiceBlFactory, fBlockLogic)
        {
            m_CardReaderService = cardReaderService;
            m_DownloadDeterminer = downloadDeterminer;
        }

        /// <inheritdoc />
        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ILoadServiceData loadServiceData)
        {
            // This emptiness check runs before the software-unit test, so a software-unit download
            // with no objects is still rejected.
            if (loadServiceData.FLoadData.ObjectsToLoad.Count == 0 || HasIncompatibleRelationToExistingLoadHandler(existingLoadHandlers, loadServiceData.LoadConnection.OfflineTarget))
            {
                return false;
            }

            return CanHandleObjectsToLoad(loadServiceData);
        }

        /// <inheritdoc />
        public override IFailsafeDownloadBase CreateHandler(ILoadServiceData loadServiceData)
        {
            // A set card reader slot decides the form from the card's file system, whatever the
            // offline target is.
            if (loadServiceData.LoadConnection.CardReaderSlot != null)
            {
                var slotInfo = m_CardReaderService.GetSlotInfo(loadServiceData.LoadConnection.CardReaderSlot);
                // A TIA file system gives the plus software download, and every other file system
                // type gives the classic one.
                if (slotInfo.FileSystemType == EpromFileSystemType.TIA)
                    return LoadServiceBlFactory.CreateNoFailsafePlusSoftwareDownload(loadServiceData);
                return LoadServiceBlFactory.CreateNoFailsafeClassicSoftwareDownload(loadServiceData);
            }

            // With no slot, only a plus PLC target gets the plus form; every other target gets the
            // classic form.
            if (IecplUtilitiesWrapper.GetInstance().IsPlusPLC(loadServiceData.LoadConnection.OfflineTarget))
                return LoadServiceBlFactory.CreateNoFailsafePlusSoftwareDownload(loadServiceData);
            return LoadServiceBlFactory.CreateNoFailsafeClassicSoftwareDownload(loadServiceData);
        }

        /// <inheritdoc />
        protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
        {
            // Any stops at the first object that qualifies, so the determiner is consulted only
            // when no block or user type matches.
            return loadServiceData.FLoadData.ObjectsToLoad.Any(CanHandleObjectToLoad) || m_DownloadDeterminer.IsSwUnitDownload(loadServiceData);
        }

        private bool CanHandleObjectToLoad(ICoreObject loadableObject)
        {
            // The type test and the target test must both pass. For example, a UserTypeData on a
            // classic PLC gives true, while a block outside the five scopes gives false.
            return (FBlockLogic.IsBlock(loadableObject) || loadableObject.IsTypeOf(typeof(UserTypeData))) && CheckTarget(loadableObject);
        }

        /// <summary>
        /// Fetches the wrapper instance once and reuses it for up to five scope checks, stopping at
        /// the first match.
        /// </summary>
        private static bool CheckTarget(ICoreObject loadableObject)
        {
            var iecplUtilitiesWrapper = IecplUtilitiesWrapper.GetInstance();

            return iecplUtilitiesWrapper.IsPlusPLC(loadableObject) || iecplUtilitiesWrapper.IsScopeSDCard(loadableObject)
                    || iecplUtilitiesWrapper.IsClassicPLC(loadableObject) || iecplUtilitiesWrapper.IsScopeMicroMemoryCard(loadableObject)
                    || iecplUtilitiesWrapper.IsScopeMemoryCard(loadableObject);
        }

        /// <inheritdoc />
        protected override bool HasIncompatibleRelationToExistingLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ICoreObject offlineDevice)
        {
            // Always false, so existing handlers never stop this builder.
            return false;
        }
    }
}
