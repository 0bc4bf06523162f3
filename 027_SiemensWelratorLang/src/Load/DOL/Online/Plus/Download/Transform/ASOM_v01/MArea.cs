/*
 * Writes the remanence size of the marker area into an M-area writer. The size comes from the tag
 * service for the offline target's MARKER address range, and the parent is a ControllerArea named
 * "MArea".
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Utilities;

internal class MArea : Transformer<ControllerArea>
{
    public MArea()
    {
        this.Parent = new ControllerArea(nameof(MArea));
    }

    internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
    {
        Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
        Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

        // Throws unless the writer implements IMAreaWriter, so this transformer accepts only
        // M-area writers.
        IMAreaWriter mAreaWriter = Guard.ThrowIfArgumentIsNotOfType<IMAreaWriter>(simpleWriter, nameof(simpleWriter));

        int retainMemorySize = transformator.TagService.GetRetainMemorySize(transformator.OfflineTarget, SimaticAddressRange.MARKER);

        IDataAccessResult retainMemorySizeResult = mAreaWriter.SetRemanence((uint)retainMemorySize);
        // A failed write is returned unchanged; on success a new Success result is returned
        // instead of the writer's own.
        if (retainMemorySizeResult.Failed)
        {
            return retainMemorySizeResult;
        }

        return DataAccessResult.Success();
    }
}
