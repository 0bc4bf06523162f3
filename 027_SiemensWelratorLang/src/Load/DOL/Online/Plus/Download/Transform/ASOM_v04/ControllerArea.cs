/*
 * Extends the v03 controller-area transformer, passing the area name to the base and chaining to a
 * v04 DataInterface parent. Its transformation runs the base first. If that succeeds and
 * sync-before-download is on, it records the download timestamp as the last user modification.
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

    internal class ControllerArea : In.ControllerArea
    {
        /// <summary>
        /// areaName goes straight to the v03 base. The v04 area classes pass fixed names such as
        /// "IArea" and "S7Timers".
        /// </summary>
        public ControllerArea(string areaName)
            : base(areaName)
        {
            this.Parent = new DataInterface();
        }

        #region Translation to AS

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

            // The typed writer is fetched before the base call, so a writer without
            // IControllerAreaWriter throws before any write happens.
            var swObjectWriter = Guard.ThrowIfArgumentIsNotOfType<Out.IControllerAreaWriter>(simpleWriter, nameof(simpleWriter));

            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (result.Failed)
            {
                return result;
            }

            // The explicit cast throws if the download attributes are of another type. With sync
            // off, result still holds the successful base result.
            if (((Siemens.Welrator.PlcLanguages.BlockLogic.IMDDPlusServiceDownload)transformator.MddService.DownloadAttributes).SyncBeforeDownload)
            {
                // result is overwritten with the setter's result, so a failure to set the
                // timestamp is what the caller sees.
                result = swObjectWriter.SetLastUserModified(transformator.GetDownloadTimestamp());
            }

            return result;
        }

        #endregion
    }
}
