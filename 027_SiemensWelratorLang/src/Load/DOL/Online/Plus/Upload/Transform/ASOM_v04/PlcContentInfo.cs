/*
 * Adapts the v03 PlcContentInfo to v04, with a new v04 SWObject as Parent. After its null checks,
 * TransformAStoES runs the v03 transform. When sync before download is set, it also writes the PLC
 * timestamp read under id 8067u into the DownloadTime expando attribute.
 */
using System;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class PlcContentInfo : ASOM_v03.PlcContentInfo {
        public PlcContentInfo() {
            Parent = new SWObject();
        }

        /// <summary>
        /// Fills the DownloadDate in the Model
        /// </summary>
        internal override Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator) {
            Error rtError = new Error();

            // Both null checks return before base runs, each with CompleteCode -3.
            if (null == esInitializer) {
                rtError.CompleteCode = -3;
                return rtError;
            }

            if (null == splAsObject) {
                rtError.CompleteCode = -3;
                return rtError;
            }

            rtError = base.TransformAStoES(splAsObject, esInitializer, transformator);

            // Any base failure is returned as is, and the timestamp read is skipped.
            if (rtError.Failed) {
                return rtError;
            }

            if (((IMDDPlusServiceDownload)((PlusUploadAbstractTransformator)transformator).LoadContextData.MddService.DownloadAttributes).SyncBeforeDownload) {

                (IDataAccessResult resultTime, Timestamp currentTime) = splAsObject.TryGetData<Timestamp>(8067u);

                if (resultTime.Failed) {
                    return resultTime.ToOmspError();
                }

                // A CompleteCode of 10 from the read skips the write without failing the
                // transform.
                if (resultTime.ToOmspError().CompleteCode != 10) {
                    // ConvertPLCToESTime receives the Int64 value cast to ulong, and in the
                    // default unchecked context a negative value wraps to a large ulong.
                    DateTime downloadTime = DateTimeExtensions.ConvertPLCToESTime((ulong)currentTime.Int64Value);
                    esInitializer.SetAttributeValue(typeof(IExpandoInformationData), "DownloadTime", downloadTime);
                }
            }

            return rtError;
        }
    }
}
