/*
 * Adapts the v03 ConstantsGlobal to v04, with a new v04 SWObject as Parent. TransformAStoES checks
 * esInitializer and splAsObject, then delegates to the v03 transform. Only if that succeeds and
 * the download attributes set SyncBeforeDownload does it copy a PLC timestamp into the model as
 * DownloadTime.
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
    class ConstantsGlobal : ASOM_v03.ConstantsGlobal {
        public ConstantsGlobal() {
            Parent = new SWObject();
        }

        /// <summary>
        /// Transforms and moves the data from a SPLAsObject to the corresponding ES-Model objects.
        /// </summary>
        internal override Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator) {
            Error rtError = new Error();

            if (null == esInitializer) {
                rtError.CompleteCode = -3;
                return rtError;
            }

            if (null == splAsObject) {
                rtError.CompleteCode = -3;
                return rtError;
            }

            // The base result overwrites the fresh Error, so the method's final success value
            // comes from base.
            rtError = base.TransformAStoES(splAsObject, esInitializer, transformator);

            if (rtError.Failed) {
                return rtError;
            }

            // When SyncBeforeDownload is false, the method returns the base result without reading
            // any data.
            if (((IMDDPlusServiceDownload)((PlusUploadAbstractTransformator)transformator).LoadContextData.MddService.DownloadAttributes).SyncBeforeDownload) {

                (IDataAccessResult resultTime, Timestamp currentTime) = splAsObject.TryGetData<Timestamp>(8067u);

                // A failed read is converted with ToOmspError and returned, which discards the
                // base success.
                if (resultTime.Failed) {
                    return resultTime.ToOmspError();
                }

                if (resultTime.ToOmspError().CompleteCode != 10) {
                    DateTime downloadTime = DateTimeExtensions.ConvertPLCToESTime((ulong)currentTime.Int64Value);
                    esInitializer.SetAttributeValue(typeof(IExpandoInformationData), "DownloadTime", downloadTime);
                }
            }

            // Neither the read nor SetAttributeValue changes rtError, so success still returns the
            // base result.
            return rtError;
        }
    }
}
