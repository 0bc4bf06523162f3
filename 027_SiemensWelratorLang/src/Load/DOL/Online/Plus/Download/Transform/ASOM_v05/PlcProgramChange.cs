/*
 * Fills a program-change record with three values in a fixed order. First comes the offline
 * culture ID list from the load context. Next is a download GUID newly created for each call. Last
 * is the station GUID derived from the offline target. EStoAS forwards to TransformEStoAS, which
 * writes through a VelvoTroProgramChangeWriter and stops at the first write that fails.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v05;
using Siemens.Welrator.Lang.Utilities;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class PlcProgramChange : Transformer<ASObjectSimple>
    {
        public PlcProgramChange()
        {
            Parent = new ASObjectSimple();
        }

        public override IDataAccessResult EStoAS(ICoreObject esObject, IASObjectSimpleWriter writer, Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.ILoadContextWithoutOms transformator)
            => TransformEStoAS(esObject, writer, transformator);

        /// <summary>
        /// esObject is never read here, so only the writer and the load context are checked for
        /// null.
        /// </summary>
        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

            // Throws unless the writer is a VelvoTroProgramChangeWriter. The check happens before
            // any value is fetched.
            var writer = Guard.ThrowIfArgumentIsNotOfType<VelvoTroProgramChangeWriter>(simpleWriter, nameof(simpleWriter));

            var cultureList = transformator.GetOfflineCultureIDs();
            var dataAccessResult = writer.SetCultureList(cultureList);

            if (dataAccessResult.Failed)
            {
                // could not transform list of culture IDs
                return dataAccessResult;
            }

            // A new service instance is created on each call. The download GUID is created afresh
            // each time, so two transforms never write the same one.
            var foldedGuidService = new Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.FoldedGuidService();
            var guid = foldedGuidService.CreateUniqueFoldedDownloadGuid();
            dataAccessResult = writer.SetDownloadGUID(guid);
            if (dataAccessResult.Failed)
            {
                // could not transform download GUID
                return dataAccessResult;
            }

            // The station GUID depends only on transformator.OfflineTarget. Its write result is
            // the method's final result.
            guid = foldedGuidService.GetFoldedStationGuidFromTarget(transformator.OfflineTarget);
            return writer.SetStationGUID(guid);
        }
    }
}
