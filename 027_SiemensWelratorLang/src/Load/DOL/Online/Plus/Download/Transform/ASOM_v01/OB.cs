/*
 * Finds the online ids of the hardware events that an event-handling object handles, and is the
 * parent for the event-OB transformers that write those ids. It follows HandledEvent links in
 * reverse and matches each hardware event's name against the online event descriptions from the
 * load context.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.Online;

internal class OB : Transformer<FunctionalObjectWithDB>
{
    public OB()
    {
        this.Parent = new FunctionalObjectWithDB();
    }

    /// <summary>
    /// Virtual, so a subclass can replace the lookup. Returns a failed result with an empty
    /// sequence when the online events cannot be read; otherwise it returns success with the ids in
    /// link order.
    /// </summary>
    internal virtual (IDataAccessResult Result, IEnumerable<OnlineRid> ResultValue) GetEventLinks(ICoreObject esObject,
                                                                                                 ILoadContextWithoutOms transformator)
    {
        Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
        Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

        List<OnlineRid> links = new List<OnlineRid>();

        using (var linkedObjects = esObject.GetLinkedObjects(ControllerEventHandlerData.HandledEvent, GetLinkedObjectsFlags.Reverse))
        {
            // Read after the linked collection is opened; the using block still disposes that
            // collection on the early return.
            var onlineEventsResult = transformator.GetAllOnlineEvents();
            if (onlineEventsResult.result.Failed)
            {
                return (onlineEventsResult.result, Array.Empty<OnlineRid>());
            }

            foreach (ICoreObject hwEvent in linkedObjects)
            {
                string eventName = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.EventNameService.GetEventName(hwEvent);

                // Only the first description whose Name equals eventName is taken. A hardware
                // event with no match adds nothing, and two events with the same name add the same
                // id twice. Example: links "A" and "B" against the description "B" with id 7 give
                // [7].
                foreach (var onlineEventDesc in onlineEventsResult.objectDescriptions.Where(onlineEventDesc => onlineEventDesc.Name == eventName))
                {
                    links.Add((OnlineRid)onlineEventDesc.Id);
                    break;
                }
            }
        }

        return (DataAccessResult.Success(), links);
    }
}
