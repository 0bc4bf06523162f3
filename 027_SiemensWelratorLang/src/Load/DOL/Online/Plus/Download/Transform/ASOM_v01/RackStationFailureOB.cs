/*
 * Writes a rack/station-failure OB in two steps. The inherited transformation runs first, then
 * each online event id from the parent OB's GetEventLinks goes to SetRackStationFailure. The first
 * failure in either step is returned at once.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Utilities;

internal class RackStationFailureOB : Transformer<OB>
{
    public RackStationFailureOB()
    {
        this.Parent = new OB();
    }

    internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
    {
        Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
        Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
        Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

        // The type check comes first, so the base step only ever receives an
        // IRackStationFailureOBWriter.
        IRackStationFailureOBWriter rackStationFailureOBWriter = Guard.ThrowIfArgumentIsNotOfType<IRackStationFailureOBWriter>(simpleWriter, nameof(simpleWriter));
            
        // If the base step fails, events are neither looked up nor written.
        var result = base.TransformEStoAS(esObject, rackStationFailureOBWriter, transformator);
        if (result.Failed)
        {
            return result;
        }

        var onlineEventLinks = this.Parent.GetEventLinks(esObject, transformator);
        if (onlineEventLinks.Result.Failed)
        {
            return onlineEventLinks.Result;
        }

        // Ids are written in link order; with no links the method returns Success after the base
        // step alone.
        foreach (var onlineEventLink in onlineEventLinks.ResultValue)
        {
            var setEventResult = rackStationFailureOBWriter.SetRackStationFailure((uint)onlineEventLink);
            if (setEventResult.Failed)
            {
                return setEventResult;
            }
        }

        return DataAccessResult.Success();
    }
}
