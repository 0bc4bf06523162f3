/*
 * ASOM_v04 type instance mapping: runs the ASOM_v03 base transformation and stops on its failure.
 * When the download attributes ask for sync before download, it also writes the transformator's
 * download timestamp as the last-modified time through an IEsSourceInfoWriter. The parent is a new
 * SWObject.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04 
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
    using Siemens.Welrator.Lang.Utilities;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    internal class TypeInstanceMapping : Load.DOL.Online.Plus.Download.Transform.ASOM_v03.TypeInstanceMapping
    {
        public TypeInstanceMapping()
        {
            this.Parent = new SWObject();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            // esObject is not null-checked here; it is only passed on to the base transformation.
            Guard.ThrowIfArgumentIsNull<IASObjectSimpleWriter>(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull<ILoadContextWithoutOms>(transformator, nameof(transformator));

            var esSourceInfoWriter = Guard.ThrowIfArgumentIsNotOfType<IEsSourceInfoWriter>(simpleWriter, nameof(simpleWriter));
            var result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (result.Failed)
            {
                return result;
            }

            // A DownloadAttributes value of another type throws at this cast, and with
            // SyncBeforeDownload false the base result is returned unchanged.
            if (!((IMDDPlusServiceDownload)transformator.MddService.DownloadAttributes).SyncBeforeDownload)
                return result;

            return esSourceInfoWriter.SetLastModified(transformator.GetDownloadTimestamp());
        }
    }
}
