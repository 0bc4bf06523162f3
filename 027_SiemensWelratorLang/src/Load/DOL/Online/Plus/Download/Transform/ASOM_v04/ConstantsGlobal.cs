/*
 * Extends the v03 global-constants transformer and chains it to a v04 SWObject parent. When the
 * base transformation succeeds and sync-before-download is on, it records the download timestamp
 * as the last user modification through the source-info writer. Otherwise it hands back the base
 * result as it is.
 */
using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;
    using Siemens.Welrator.Lang.Utilities;

    internal class ConstantsGlobal : In.ConstantsGlobal
    {
        public ConstantsGlobal()
        {
            this.Parent = new SWObject();
        }

        #region Translation to AS

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));
            // The writer's type is checked before the base call, so a writer without
            // IEsSourceInfoWriter throws before anything is written.
            var esSourceInfoWriter = Guard.ThrowIfArgumentIsNotOfType<Out.IEsSourceInfoWriter>(simpleWriter, nameof(simpleWriter));

            // A failed base result is returned at once, so no timestamp is set on a half-written
            // object.
            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (result.Failed)
            {
                return result;
            }

            // The explicit cast throws if the download attributes are of another type. With sync
            // off, the successful base result is returned unchanged.
            if (!((Siemens.Welrator.PlcLanguages.BlockLogic.IMDDPlusServiceDownload)transformator.MddService.DownloadAttributes).SyncBeforeDownload)
            {
                return result;
            }

            // The setter's own result is returned, so a failure to set the timestamp reaches the
            // caller.
            return esSourceInfoWriter.SetLastUserModified(transformator.GetDownloadTimestamp());
        }

        #endregion
    }
}
