/*
 * Registers the program-cycle events an OB handles with its writer. The parent OB turns the linked
 * hardware events into online ids, and each id goes to SetProgramCycle. A failure of the lookup or
 * of any write is returned at once.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Utilities;

internal class ProgramCycleOB : Transformer<OB>
{
    public ProgramCycleOB()
    {
        this.Parent = new OB();
    }

    internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
    {
        Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
        Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
        Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

        // Throws unless simpleWriter implements IProgramCycleOBWriter.
        IProgramCycleOBWriter programCycleOBWriter = Guard.ThrowIfArgumentIsNotOfType<IProgramCycleOBWriter>(simpleWriter, nameof(simpleWriter));

        var onlineEventLinks = this.Parent.GetEventLinks(esObject, transformator);
        if (onlineEventLinks.Result.Failed)
        {
            return onlineEventLinks.Result;
        }

        // Each OnlineRid is cast to uint for the writer. Writes happen in link order and are not
        // undone if a later one fails; no links means Success with no write.
        foreach (var onlineEventLink in onlineEventLinks.ResultValue)
        {
            var setEventResult = programCycleOBWriter.SetProgramCycle((uint)onlineEventLink);
            if (setEventResult.Failed)
            {
                return setEventResult;
            }
        }

        return DataAccessResult.Success();
    }
}
