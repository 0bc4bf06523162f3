/*
 * Adapts the v03 EventDefinition to v04, with a new v04 ASObjectSimple as Parent. Its
 * TransformAStoES follows the same order as the other v04 download-time transforms: null checks,
 * then the v03 transform, then, under sync before download, a timestamp read whose value becomes
 * the DownloadTime attribute. It reads data id 7945u, while ConstantsGlobal, ControllerArea,
 * PlcContentInfo and SWObject read 8067u.
 */
using System;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.Internal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.Lang.Platform.Internal.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class EventDefinition : ASOM_v03.EventDefinition {
        public EventDefinition() {
            Parent = new ASObjectSimple();
        }
        
        /// <summary>
        /// Transforms and moves the data from a SPLAsObject to the corresponding ES-Model objects.
        /// </summary>
        internal override Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator) {
            Error rtError = new Error();

            // A null esInitializer or splAsObject gives CompleteCode -3, and the checks run in
            // that order.
            if (null == esInitializer) {
                rtError.CompleteCode = -3;
                return rtError;
            }

            if (null == splAsObject) {
                rtError.CompleteCode = -3;
                return rtError;
            }

            rtError = base.TransformAStoES(splAsObject, esInitializer, transformator);

            if (rtError.Failed) {
                return rtError;
            }

            // SyncBeforeDownload is reached through direct casts of transformator and
            // DownloadAttributes, so a mismatched type throws InvalidCastException.
            if (((IMDDPlusServiceDownload)((PlusUploadAbstractTransformator)transformator).LoadContextData.MddService.DownloadAttributes).SyncBeforeDownload) {

                (IDataAccessResult resultTime, Timestamp currentTime) = splAsObject.TryGetData<Timestamp>(7945u);

                if (resultTime.Failed) {
                    return resultTime.ToOmspError();
                }

                // A non-failed read whose converted code is 10 stores nothing, and every other
                // non-failed code stores the time.
                if (resultTime.ToOmspError().CompleteCode != 10) {
                    DateTime downloadTime = DateTimeExtensions.ConvertPLCToESTime((ulong)currentTime.Int64Value);
                    esInitializer.SetAttributeValue(typeof(IExpandoInformationData), "DownloadTime", downloadTime);
                }
            }

            return rtError;
        }
    }
}
