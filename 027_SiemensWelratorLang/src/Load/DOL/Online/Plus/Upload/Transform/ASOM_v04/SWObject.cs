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
    class SWObject : ASOM_v03.SWObject {
        public SWObject() {
            // SWObject takes its shared mapping from this version's ASObjectES.
            Parent = new ASObjectES();
        }

        /// <summary>
        /// Transforms and moves the data from a SPLAsObject to the corresponding ES-Model objects.
        /// </summary>
        internal override Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator) {
            Error rtError = new Error();
            // The transformator is checked first and gets its own code, -105, because the cast
            // below needs it.
            if (null == transformator) {
                rtError.CompleteCode = -105;
                return rtError;
            }

            // Null object or initializer returns -3 before the base transform runs.
            if (null == splAsObject) {
                rtError.CompleteCode = -3;
                return rtError;
            }

            if (null == esInitializer) {
                rtError.CompleteCode = -3;
                return rtError;
            }

            // All operations, that are done on the base class should be done first. If all go well, do the new transformation for this instance.
            rtError = base.TransformAStoES(splAsObject, esInitializer, transformator);
            if (rtError.Failed) {
                return rtError;
            }

            // The transformator must be a PlusUploadAbstractTransformator, or the cast throws. The
            // block runs only when the download is set to synchronise first.
            if (((IMDDPlusServiceDownload)((PlusUploadAbstractTransformator)transformator).LoadContextData.MddService.DownloadAttributes).SyncBeforeDownload) {
                // The timestamp is read and its result is checked before the download time is set;
                // code 10 leaves it unset.
                var readResult = splAsObject.TryGetData<Timestamp>(8067u);
                if (readResult.Item1.Failed) {
                    return readResult.Item1.ToOmspError();
                }
                if (readResult.Item1.ToOmspError().CompleteCode != 10) {
                    ulong plcTime = (ulong)readResult.Item2.Int64Value;
                    DateTime downloadTime = DateTimeExtensions.ConvertPLCToESTime(plcTime);
                    esInitializer.SetAttributeValue(typeof(IExpandoInformationData), "DownloadTime", downloadTime);
                }
            }

            return rtError;
        }
    }
}
