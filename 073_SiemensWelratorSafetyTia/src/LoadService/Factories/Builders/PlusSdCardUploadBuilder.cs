/*
 * Handles uploads when the connection has a card reader slot. Any such request is accepted if it
 * passes the inherited conflict check, whatever its load type. CreateHandler then chooses the
 * concrete handler: a non-station upload gets a prohibited-upload handler, and a station upload
 * gets the plus-blocks or failsafe station handler, tested in that order. Any other station upload
 * also gets the prohibited handler. Acceptance and handler choice are therefore separate, and the
 * load type only affects which handler is built.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    internal class PlusSdCardUploadBuilder : UploadBuilderBase
    {
        public PlusSdCardUploadBuilder(
            IClassifier classifier,
            ILoadServiceBLFactory downloadServiceBlFactory,
            IFailsafeBasicBlockLogic fBlockLogic,
            IUploadDeterminer uploadDeterminer)
            : base(classifier, downloadServiceBlFactory, fBlockLogic, uploadDeterminer)
        {
        }

        public override IFailsafeUploadBase CreateHandler(ILoadServiceData loadServiceData)
        {
            // The local function holds the ordered early returns that select the handler from the
            // determiner's answers.
            return GetHandlerByLoadType(loadServiceData);

            IFailsafeUploadBase GetHandlerByLoadType(ILoadServiceData serviceData)
            {
                // Non-station uploads are mapped to the prohibited handler before the load type is
                // examined.
                if (!UploadDeterminer.IsStationUpload(serviceData))
                {
                    return LoadServiceBlFactory.CreatePlusSdCardProhibitedUpload(serviceData);
                }

                // Order matters: a request for which both IsPlusBlocksLoadType and
                // IsFailsafeLoadType hold gets the plus-blocks station handler.
                if (UploadDeterminer.IsPlusBlocksLoadType(serviceData))
                {
                    return LoadServiceBlFactory.CreatePlusBlocksStationUpload(serviceData);
                }

                if (UploadDeterminer.IsFailsafeLoadType(serviceData))
                {
                    return LoadServiceBlFactory.CreatePlusSafetyStationUpload(serviceData);
                }

                // A station upload that is neither plus-blocks nor failsafe is also mapped to the
                // prohibited handler.
                return LoadServiceBlFactory.CreatePlusSdCardProhibitedUpload(serviceData);
            }
        }

        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers,
                                                 ILoadServiceData loadServiceData)
        {
            if (CanHandleObjectsToLoad(loadServiceData)
                && !HasIncompatibleRelationToExistingLoadHandler(existingLoadHandlers,
                                                                 loadServiceData.LoadConnection.OfflineTarget))
            {
                return true;
            }

            return false;
        }

        protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
        {
            // Acceptance depends only on a card reader slot being set, not on load type or upload
            // kind.
            return IsCardReaderInitialized(loadServiceData);
        }

        private static bool IsCardReaderInitialized(ILoadServiceData loadServiceData)
        {
            // A null CardReaderSlot makes this builder decline the request.
            return loadServiceData.LoadConnection.CardReaderSlot != null;
        }
    }
}
