/*
 * Adds to the stop-mode folder download a step that recreates event objects on the controller. It
 * looks up object 10u under the session's proxy root. Then, for each download event whose compare
 * state is dlModified, it creates a new child of the mapped class, passing the event's rid, and
 * names it. The guard on the looked-up object is released in a finally block on every return path,
 * including exceptions. The method returns false on the first failed lookup or creation and true
 * otherwise.
 */
using System;
using System.Linq;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.LoaderInterface;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    /// <summary>
    /// Class which implements PLC1200 specific steps within the plus folder download.
    /// </summary>
    public class PLC1200FolderDLStrategy : PlusFolderDownloadStopStrategy
    {
        internal PLC1200FolderDLStrategy(IPlusLoadContext plusLoadContext) : base(plusLoadContext) { }

        /// <summary>
        /// Modify folder download event configuration, from last modified to all events that are 
        /// in the plu load context and are marked as modified.
        /// </summary>
        protected bool ApplyFolderDownloadEventPatch()
        {
            // The proxy root is cast to Object so that GetObjectFromID can be called on it.
            var rootlevel = this.LoadContext.LoadConnection.ClientSession.ProxyObjectRoot;
            Siemens.Automation.OMSPlus.Managed.Error error = new Siemens.Automation.OMSPlus.Managed.Error();
            Siemens.Automation.OMSPlus.Managed.GuardedObject omsObject = null;
            try
            {
                //get parent object of the event trace configuration
                error = ((Siemens.Automation.OMSPlus.Managed.Object)rootlevel).GetObjectFromID(10u, ref omsObject);
                // A failed lookup returns false before any event is touched; the finally block
                // still runs and releases omsObject only if the lookup set it.
                if (error.Failed)
                {
                    return false;
                }

                //get all events object that should be downloaded
                var eventsToDlAsModified = this.LoadContextData.DownloadItems.Values
                    .Where(obj => obj is PlusLoadContextData.PlusDownloadEvent && obj.CompareState == PlusDownloadCompareState.dlModified);
                // Events in any other compare state are left out, so only modified events get a
                // new object.
                foreach (var element in eventsToDlAsModified)
                {
                    // Events whose Id is not an OnlineRid have nothing to place against and are
                    // skipped.
                    var id = element.Id as OnlineRid;
                    if (id == null)
                        continue;

                    // Both values are set only by the switch; unmapped ids hit the default case
                    // and skip the create, so these initial values never reach CreateChildObject.
                    uint eventClassId = 0u;
                    string newEventObjectName = string.Empty;

                    //create for each event a new object with correct name
                    switch ((uint)id)
                    {
                        // Each case pairs an event rid with the class rid and name of the object
                        // to create; twelve ids are mapped, for example rid 96 creates class 2059u
                        // named ProgramCycle.
                        case 96:
                            eventClassId = 2059u;
                            newEventObjectName = "ProgramCycle";
                            break;
                        case 103:
                            eventClassId = 2027u;
                            newEventObjectName = "DiagnosticError";
                            break;
                        case 105:
                            eventClassId = 2046u;
                            newEventObjectName = "PeripheralAccessError";
                            break;
                        case 111:
                            eventClassId = 2056u;
                            newEventObjectName = "ProfileEvent";
                            break;
                        case 104:
                            eventClassId = 2062u;
                            newEventObjectName = "PullPlugEvent";
                            break;
                        case 106:
                            eventClassId = 2065u;
                            newEventObjectName = "RackStationFailure";
                            break;
                        case 107:
                            eventClassId = 2070u;
                            newEventObjectName = "StartupEvent";
                            break;
                        case 108:
                            eventClassId = 2107u;
                            newEventObjectName = "ProgrammingError";
                            break;
                        case 109:
                            eventClassId = 2110u;
                            newEventObjectName = "IOaccessError";
                            break;
                        case 112:
                            eventClassId = 2075u;
                            newEventObjectName = "StatusEvent";
                            break;
                        case 113:
                            eventClassId = 2104u;
                            newEventObjectName = "UpdateEvent";
                            break;
                        case 102:
                            eventClassId = 2091u;
                            newEventObjectName = "TimeError";
                            break;
                        default:
                            // A continue inside the switch applies to the enclosing foreach, so
                            // unmapped event ids are skipped.
                            continue;
                    }

                    Siemens.Automation.OMSPlus.Managed.Object tempObject = null;
                    var objectPlacement = new ObjectPlacement();
                    objectPlacement.NewPosition = PlacementHint.plcInFrontChild;
                    //1. create new event object
                    error = omsObject.ObjectGuarded.CreateChildObject(new Siemens.Automation.OMSPlus.Managed.Rid(eventClassId),
                        ref tempObject,
                        new Composition(),
                        objectPlacement,
                        (Siemens.Automation.OMSPlus.Managed.Rid)id
                        );
                    // A creation failure returns false at once; objects already created for
                    // earlier events in this loop are not removed here.
                    if (error.Failed)
                    {
                        return false;
                    }
                    //2. set correct name
                    tempObject.Name = newEventObjectName;
                }
            }
            finally
            {
                // Releasing here frees the guard obtained by the lookup on every exit, including
                // the early false returns.
                if (omsObject != null)
                {
                    omsObject.ReleaseGuard();
                }

            }
            return true;
        }
    }
}
