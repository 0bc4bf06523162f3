/*
 * Card-reader download strategy that prepares objects in the device model before handing over to
 * the base card-reader download. It first runs ApplyFolderDownloadEventPatch, which creates a
 * named event folder under the object fetched with ID 10 for download events marked for deletion,
 * until one creation fails. It then creates two named child objects at the start of the container
 * fetched with OmsDefines.PlcProgramId. base.DoDownload is reached only when that fetch succeeds.
 * Each guarded object is fetched, used and released inside its own try/finally.
 */
using System.Linq;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.Deployment.PlcLanguages.Share.Intrausage;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    public class CardReader1200V3DownloadStrategy : CardReaderDownloadStrategy
    {
        internal CardReader1200V3DownloadStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext) { }

        /// <summary>
        /// Returns false without calling the base download when the PLC program object can't be
        /// fetched. A failed child creation only skips the naming, and the download still continues
        /// to base.DoDownload.
        /// </summary>
        public override bool DoDownload(int id)
        {
            // Runs before the PLC program object is fetched, so the event folders are created
            // before the base download starts.
            ApplyFolderDownloadEventPatch();
            GuardedObject plcProgramFolder = null;

            try
            {
                Error err = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(OmsDefines.PlcProgramId, ref plcProgramFolder);
                if (err.Failed)
                {
                    return false;
                }

                // Reused as the target of both creations below, so each name is set on the object
                // that the preceding successful call produced.
                Object appCreatedFolder = null;
                // One placement hint, container start, is shared by both creations.
                var placementPlcProgramFolder = new ObjectPlacement
                {
                    NewPosition = PlacementHint.PlacementContainerStart
                };

                err = plcProgramFolder.ObjectGuarded.CreateChildObject(new Rid(4265), ref appCreatedFolder, new Composition(), placementPlcProgramFolder, new Rid(15));
                if (err.Succeeded)
                {
                    appCreatedFolder.Name = "SWObjectsAppCreated";
                }

                err = plcProgramFolder.ObjectGuarded.CreateChildObject(new Rid(2623), ref appCreatedFolder, new Composition(), placementPlcProgramFolder, new Rid(85));
                if (err.Succeeded)
                {
                    appCreatedFolder.Name = "RuntimeMeters";
                }
            }
            finally
            {
                // Runs on every exit, including the early return, so the guard taken by
                // GetObjectFromID is not left held.
                if (plcProgramFolder != null)
                {
                    plcProgramFolder.ReleaseGuard();
                }
            }

            return base.DoDownload(id);
        }

        /// <summary>
        /// Returns false if the event category object can't be fetched or if any folder creation
        /// fails; the loop then stops and folders created so far stay in place. Returns true
        /// otherwise, including when no deleted events are present.
        /// </summary>
        protected bool ApplyFolderDownloadEventPatch()
        {
            Error err = new Error();
            GuardedObject eventCategory = null;

            try
            {
                err = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(10, ref eventCategory);
                if (err.Failed)
                {
                    return false;
                }

                // Only PlusDownloadEvent items whose compare state is Delete are considered; all
                // other download items are ignored.
                var events = LoadContextData.DownloadItems.Values.Where(obj => obj is PlusLoadContextData.PlusDownloadEvent && obj.CompareState == PlusDownloadCompareState.Delete);
                foreach (var plusDownloadItem in events)
                {
                    // Items whose Id is not an OnlineRid are skipped without ending the loop.
                    OnlineRid eventRid = plusDownloadItem.Id as OnlineRid;
                    if (eventRid == null)
                    {
                        continue;
                    }

                    uint eventFolderRid = 0;
                    string eventFolderName = string.Empty;

                    // Maps the event RID to the RID and name of its folder; for example, event RID
                    // 103 creates a folder with RID 2027 named DiagnosticError.
                    switch ((uint)eventRid)
                    {
                        case 96:
                            eventFolderRid = 2059;
                            eventFolderName = "ProgramCycle";
                            break;
                        case 107:
                            eventFolderRid = 2070;
                            eventFolderName = "StartupEvent";
                            break;
                        case 102:
                            eventFolderRid = 2091;
                            eventFolderName = "TimeError";
                            break;
                        case 103:
                            eventFolderRid = 2027;
                            eventFolderName = "DiagnosticError";
                            break;
                        case 104:
                            eventFolderRid = 2062;
                            eventFolderName = "PullPlugEvent";
                            break;
                        case 105:
                            eventFolderRid = 2046;
                            eventFolderName = "PeripheralAccessError";
                            break;
                        case 106:
                            eventFolderRid = 2065;
                            eventFolderName = "RackStationFailure";
                            break;
                        case 108:
                            eventFolderRid = 2107;
                            eventFolderName = "ProgrammingError";
                            break;
                        case 109:
                            eventFolderRid = 2110;
                            eventFolderName = "IOaccessError";
                            break;
                        case 112:
                            eventFolderRid = 2075;
                            eventFolderName = "StatusEvent";
                            break;
                        case 113:
                            eventFolderRid = 2104;
                            eventFolderName = "UpdateEvent";
                            break;
                        case 111:
                            eventFolderRid = 2056;
                            eventFolderName = "ProfileEvent";
                            break;
                        // RIDs without an entry in the table produce no folder and do not end the
                        // loop.
                        default:
                            continue;
                    }

                    Object eventFolder = null;
                    var placementEventFolder = new ObjectPlacement
                    {
                        NewPosition = PlacementHint.PlacementContainerStart
                    };
                    // The folder is created from the table RID, placed at the container start,
                    // with the event RID passed as the last argument.
                    err = eventCategory.ObjectGuarded.CreateChildObject(new Rid(eventFolderRid), ref eventFolder, new Composition(), placementEventFolder, new Rid((uint)eventRid));
                    if (err.Failed)
                    {
                        return false;
                    }

                    // Reached only after a successful creation, so the name is set only on a
                    // folder that was created.
                    eventFolder.Name = eventFolderName;
                }
            }
            finally
            {
                // Release object
                if (eventCategory != null)
                {
                    eventCategory.ReleaseGuard();
                }
            }

            return true;
        }
    }
}
