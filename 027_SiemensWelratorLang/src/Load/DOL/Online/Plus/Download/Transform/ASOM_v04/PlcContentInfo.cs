/*
 * Extends the v03 PLC content info transformer and chains it to a v04 SWObject parent. After a
 * successful base transformation it records the download timestamp as the last user modification
 * when sync-before-download is set. When sync is off it reports a plain success.
 * LoadableTransformatorConfiguration wraps a new instance of this class in
 * PlcContentInfoLoadableTransformer.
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

    internal class PlcContentInfo : In.PlcContentInfo
    {
        public PlcContentInfo()
        {
            this.Parent = new SWObject();
        }

        #region Translation to AS

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));
            // The writer is checked before the base call, so a writer without IEsSourceInfoWriter
            // throws before anything is written.
            var esSourceInfoWriter = Guard.ThrowIfArgumentIsNotOfType<Out.IEsSourceInfoWriter>(simpleWriter, nameof(simpleWriter));

            // A failed base result is returned at once, and no timestamp is written.
            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (result.Failed)
            {
                return result;
            }

            // The explicit cast throws if the download attributes are of another type.
            if (((Siemens.Welrator.PlcLanguages.BlockLogic.IMDDPlusServiceDownload)transformator.MddService.DownloadAttributes).SyncBeforeDownload)
            {
                // The setter's result becomes the method's result, so a failure to set the
                // timestamp reaches the caller.
                return esSourceInfoWriter.SetLastUserModified(transformator.GetDownloadTimestamp());
            }

            // When sync is off, a new success is returned rather than the base result.
            return DataAccessResult.Success();
        }

        #endregion
    }
}
