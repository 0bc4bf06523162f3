/*
 * Extends the v03 SWObject transformer and chains it to an ASObjectES parent. Its transformation
 * guards all three arguments, runs the base and stops on failure. With sync-before-download set,
 * it writes the download timestamp as the last user modification. ConstantsGlobal, DataInterface
 * and PlcContentInfo use this class as their parent.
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

    internal class SWObject : In.SWObject
    {
        public SWObject()
        {
            this.Parent = new ASObjectES();
        }

        #region Translation to AS

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));
            // The writer is fetched before the base call, so a writer without ISwObjectWriter
            // throws before anything is written.
            var swObjectWriter = Guard.ThrowIfArgumentIsNotOfType<ISwObjectWriter>(simpleWriter, nameof(simpleWriter));

            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (result.Failed)
            {
                return result;
            }

            // The explicit cast throws if the download attributes are not IMDDPlusServiceDownload.
            if (((Siemens.Welrator.PlcLanguages.BlockLogic.IMDDPlusServiceDownload)transformator.MddService.DownloadAttributes).SyncBeforeDownload)
            {
                // This reads the DownloadTimestamp property, and the setter's result is returned
                // as is.
                return swObjectWriter.SetLastUserModified(transformator.DownloadTimestamp);
            }

            // When sync is off, a new success is returned rather than the base result.
            return DataAccessResult.Success();
        }

        #endregion
    }
}
