/*
 * Writes the PLC content record into an ES source-info writer during download. The caller passes a
 * simple writer that must also be an IEsSourceInfoWriter, and the load context supplies the
 * timestamp and the content bytes. EStoAS forwards to TransformEStoAS. TransformEStoAS sets the
 * last-modified time, then the main container, then the load memory size, and stops at the first
 * failed result.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockInterface.Adapter.SplOmsPlus;
using Siemens.Welrator.Lang.BlockInterface.Adapter.SplOmsPlus.Assignments;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.Assignments;
using Siemens.Welrator.Lang.Documents.DocumentService.TIA;
using Siemens.Welrator.Lang.Documents.DocumentService.TIA.Internal;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang.Loader.PlcContent.Providers;
using Siemens.Welrator.Lang.Loader.PlcContent.Tags;
using Siemens.Welrator.Lang.Loader.PlcContent.Tags.TagAttributes;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Extensions;
using Siemens.Welrator.Lang.Model.Utilities;
using Siemens.Welrator.Lang.Online.UDT;
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.Lang.Toolbox.Tia.Download;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Toolbox.Tia.Infrastructure;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using ValueContainer = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ValueContainer;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    internal class PlcContentInfo : Transformer<SWObject>
    {
        public PlcContentInfo()
        {
            // This runs after the base constructor, so the ASOM_v02 SWObject declared in this
            // namespace is the Parent the instance keeps.
            Parent = new SWObject();
        }

        public override IDataAccessResult EStoAS(ICoreObject esObject, IASObjectSimpleWriter writer, ILoadContextWithoutOms transformator)
        {
            return TransformEStoAS(esObject, writer, transformator);
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            // Both checks run before any write, so a null argument throws instead of leaving a
            // partly written record.
            Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
            Guard.ThrowIfArgumentIsNull(transformator, "transformator");

            // This throws when the writer lacks the source-info interface; otherwise the cast
            // result is used for all three setters.
            var writer = Guard.ThrowIfArgumentIsNotOfType<IEsSourceInfoWriter>(simpleWriter, "simpleWriter");

            var result = writer.SetLastModified(transformator.DownloadTimestamp);
            if (result.Failed) return result;

            // Each failed step returns its own result at once, so later setters are not called.
            // The content fetched here is both the stored container and the source of the size.
            var plcContent = transformator.GetPlcContent();
            result = writer.SetMainContainer(plcContent);
            if (result.Failed) return result;

            // The load memory size is the content length; for example, 2048 bytes gives 2048.
            result = writer.SetLoadMemorySize((uint)plcContent.Length);
            return result;
        }
    }
}
