/*
 * Writes the process-event configuration of an OB from the hardware events it handles. Unlike the
 * other event OBs, it does not map event names to online ids. It takes the RID directly from each
 * hardware event's IProcessEventAttributes set and writes it with SetProcessEventConfig.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.HwConfiguration.Model;

using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Utilities;

internal class ProcessEventOB : Transformer<OB>
{
    public ProcessEventOB()
    {
        this.Parent = new OB();
    }

    internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
    {
        Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
        Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
        Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

        IProcessEventOBWriter processEventOBWriter = Guard.ThrowIfArgumentIsNotOfType<IProcessEventOBWriter>(simpleWriter, nameof(simpleWriter));

        // The collection is disposed at the end of the block, also on an early return after a
        // failed write.
        using (ICoreObjectCollection linkedHwEvents = this.GetlinkedHwEvents(esObject))
        {
            foreach (ICoreObject hwEvent in linkedHwEvents)
            {
                IProcessEventAttributes hwEventData = this.GetHwEventData(hwEvent);
                // Hardware events without an IProcessEventAttributes set are skipped, because the
                // as-cast gives null.
                if (hwEventData is null)
                {
                    continue;
                }

                // The first failed write ends the method; RIDs already written are not undone
                // here.
                IDataAccessResult setConfigResult = processEventOBWriter.SetProcessEventConfig(hwEventData.RID);
                if (setConfigResult.Failed)
                {
                    return setConfigResult;
                }
            }
        }

        return DataAccessResult.Success();
    }

    private ICoreObjectCollection GetlinkedHwEvents(ICoreObject esObject)
    {
        // Uses the same reverse HandledEvent query as OB.GetEventLinks, so it returns the objects
        // that link to this OB as their handled event.
        return esObject.GetLinkedObjects(ControllerEventHandlerData.HandledEvent, GetLinkedObjectsFlags.Reverse);
    }

    private IProcessEventAttributes GetHwEventData(ICoreObject hwEvent)
    {
        return hwEvent.GetAttributeSet(typeof(IProcessEventAttributes)) as IProcessEventAttributes;
    }
}
