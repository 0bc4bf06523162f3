/*
 * Extends the v03 event definition transformer and chains it to an ASObjectSimple parent. Its
 * transformation checks all three arguments and then runs the base. On success it writes the
 * download timestamp as the last user modification, but only when sync-before-download is set.
 * When sync is off it reports plain success.
 */
using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;
using In4 = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;
    using Siemens.Welrator.Lang.Utilities;

    internal class EventDefinition : In.EventDefinition
    {
        public EventDefinition()
        {
            this.Parent = new ASObjectSimple();
        }

        #region Translation to AS

        internal override IDataAccessResult TransformEStoAS(
            ICoreObject esObject,
            IASObjectSimpleWriter simpleWriter,
            ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));
            // The writer is fetched before the base call, so a writer without
            // IEventDefinitionWriter throws before anything is written.
            var eventDefinitionWriter = Guard.ThrowIfArgumentIsNotOfType<IEventDefinitionWriter>(simpleWriter, nameof(simpleWriter));

            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (result.Failed)
            {
                return result;
            }

            // The explicit cast throws if the download attributes are not IMDDPlusServiceDownload.
            if (((Siemens.Welrator.PlcLanguages.BlockLogic.IMDDPlusServiceDownload)transformator.MddService.DownloadAttributes).SyncBeforeDownload)
            {
                // This reads the DownloadTimestamp property, where ConstantsGlobal and
                // ControllerArea call GetDownloadTimestamp(). The setter's result is returned as
                // is.
                return eventDefinitionWriter.SetLastUserModified(transformator.DownloadTimestamp);
            }

            // When sync is off, a new success is returned rather than the base result.
            return DataAccessResult.Success();
        }

        #endregion
    }
}
