/*
 * Decides whether a hardware-configuration download can be handled and creates the matching
 * non-failsafe handler in its plus or classic form. CanBuildLoadHandler rejects an empty object
 * list. It then accepts when at least one object is a LoadableHWConfigurationS7Data that is on a
 * plus or classic PLC or in one of three card scopes. CreateHandler picks the form from the card
 * reader slot's file system when a slot is set, and otherwise from whether the offline target is a
 * plus PLC. Existing handlers never block this builder.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Interface.Utilities;
using LoadableHWConfigurationS7Data = global::Siemens.Welrator.Lang.Model.Blocks.LoadableHWConfigurationS7Data;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    /// <summary>
    /// Builder to create a StandardToFailsafeHwcnDownload
    /// </summary>
    class StandardToFailsafeHwcnDownloadBuilder : DownloadBuilderBase
    {
        /// <summary>
        /// Read only by CreateHandler, to get a slot's file system type. The constructor does not
        /// null-check it, so a null service fails only when a card reader slot is present.
        /// </summary>
        private readonly ICardReaderService m_CardReaderService;
        
        internal StandardToFailsafeHwcnDownloadBuilder(IClassifier classifier, ILoadServiceBLFactory downloadServiceBlFactory, IFailsafeBasicBlockLogic fBlockLogic, ICardReaderService cardReaderService)
            : base(classifier, downloadServiceBlFactory, fBlockLogic)
        {
            m_CardReaderService = cardReaderService;
        }

        /// <inheritdoc />
        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ILoadServiceData loadServiceData)
        {
            // An empty ObjectsToLoad is rejected at once. The conflict check always returns false
            // here, so at this step only emptiness can reject.
            if (loadServiceData.FLoadData.ObjectsToLoad.Count == 0 || HasIncompatibleRelationToExistingLoadHandler(existingLoadHandlers, loadServiceData.LoadConnection.OfflineTarget))
            {
                return false;
            }

            if (CanHandleObjectsToLoad(loadServiceData))
                return true;

            return false;
        }

        /// <inheritdoc />
        public override IFailsafeDownloadBase CreateHandler(ILoadServiceData loadServiceData)
        {
            // A card reader slot takes precedence over the offline target: a load to a card is
            // classified by the card's file system, not by the PLC type.
            if (loadServiceData.LoadConnection.CardReaderSlot != null)
            {
                var slotInfo = m_CardReaderService.GetSlotInfo(loadServiceData.LoadConnection.CardReaderSlot);
                // For example, a slot with file system TIA gives the plus HWCN download, and any
                // other file system type gives the classic one.
                if (slotInfo.FileSystemType == EpromFileSystemType.TIA)
                    return LoadServiceBlFactory.CreateNoFailsafePlusHwcnDownload(loadServiceData);
                return LoadServiceBlFactory.CreateNoFailsafeClassicHwcnDownload(loadServiceData);
            }

            // With no slot, a plus PLC target gets the plus form and every other target gets the
            // classic form.
            if (IecplUtilitiesWrapper.GetInstance().IsPlusPLC(loadServiceData.LoadConnection.OfflineTarget))
                return LoadServiceBlFactory.CreateNoFailsafePlusHwcnDownload(loadServiceData);
            return LoadServiceBlFactory.CreateNoFailsafeClassicHwcnDownload(loadServiceData);
        }

        /// <inheritdoc />
        protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
        {
            // An object counts only if it is both a hardware configuration and in one of the five
            // scopes. A block on a plus PLC, or a hardware configuration outside these scopes,
            // does not count.
            return loadServiceData.FLoadData.ObjectsToLoad.Any(
                coreObject => coreObject.GetObjectType().IsTypeOf(typeof(LoadableHWConfigurationS7Data))
                            && (IecplUtilitiesWrapper.GetInstance().IsPlusPLC(coreObject)
                                || IecplUtilitiesWrapper.GetInstance().IsScopeSDCard(coreObject)
                                || IecplUtilitiesWrapper.GetInstance().IsClassicPLC(coreObject)
                                || IecplUtilitiesWrapper.GetInstance().IsScopeMicroMemoryCard(coreObject)
                                || IecplUtilitiesWrapper.GetInstance().IsScopeMemoryCard(coreObject)));
        }

        /// <inheritdoc />
        protected override bool HasIncompatibleRelationToExistingLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ICoreObject offlineDevice)
        {
            // Always false, so existing handlers never stop this builder.
            return false;
        }
    }
}
