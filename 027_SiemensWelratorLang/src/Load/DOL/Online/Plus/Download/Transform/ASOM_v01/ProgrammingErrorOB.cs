/*
 * Hands the online event ids of a programming-error OB to SetProgrammingError, one call per id.
 * The ids come from the parent OB's GetEventLinks, which matches handled hardware events to online
 * event descriptions by name. Unmatched events never reach the writer.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Utilities;

internal class ProgrammingErrorOB : Transformer<OB>
{
    public ProgrammingErrorOB()
    {
        this.Parent = new OB();
    }

    internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
    {
        Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
        Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
        Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

        // Only an IProgrammingErrorOBWriter is accepted; any other writer makes this throw.
        IProgrammingErrorOBWriter programmingErrorOBWriter = Guard.ThrowIfArgumentIsNotOfType<IProgrammingErrorOBWriter>(simpleWriter, nameof(simpleWriter));

        // On lookup failure its result is returned and the writer is not called.
        var onlineEventLinks = this.Parent.GetEventLinks(esObject, transformator);
        if (onlineEventLinks.Result.Failed)
        {
            return onlineEventLinks.Result;
        }

        foreach (var onlineEventLink in onlineEventLinks.ResultValue)
        {
            // The first failing write ends the loop and is returned.
            var setEventResult = programmingErrorOBWriter.SetProgrammingError((uint)onlineEventLink);
            if (setEventResult.Failed)
            {
                return setEventResult;
            }
        }

        return DataAccessResult.Success();
    }
}
