/*
 * Writes the pull/plug events an OB handles. The parent OB resolves linked hardware events to
 * online ids by name, and SetPullPlugEvent is called for each id in link order. It returns the
 * first failure, or Success once all ids are written, including when there are none.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Utilities;

internal class PullPlugEventOB : Transformer<OB>
{
    public PullPlugEventOB()
    {
        this.Parent = new OB();
    }

    internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
    {
        Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
        Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
        Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

        // Throws unless the writer implements IPullPlugEventOBWriter.
        IPullPlugEventOBWriter pullPlugEventOBWriter = Guard.ThrowIfArgumentIsNotOfType<IPullPlugEventOBWriter>(simpleWriter, nameof(simpleWriter));

        // Nothing is written if the online events cannot be read.
        var onlineEventLinks = this.Parent.GetEventLinks(esObject, transformator);
        if (onlineEventLinks.Result.Failed)
        {
            return onlineEventLinks.Result;
        }

        foreach (var onlineEventLink in onlineEventLinks.ResultValue)
        {
            var setEventResult = pullPlugEventOBWriter.SetPullPlugEvent((uint)onlineEventLink);
            if (setEventResult.Failed)
            {
                return setEventResult;
            }
        }

        return DataAccessResult.Success();
    }
}
