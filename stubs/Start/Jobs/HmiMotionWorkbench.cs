// Stand-in for the host program of the HMI group's motion link (079): the motion-control workbench that loads the
// link and hands its parts the snap-in's integration (IOEMSimotion with IOEMSimotionIntegration): its snap-in host
// (project, online state, project navigator, the registry of the interfaces the link serves, its stream server),
// the project navigator (the tree manager that shows the items, the tree's event connection point) and the progress
// display a command runs with (its abort button a connection point). What the link tells the workbench (progress,
// finish, online states, message boxes, the node types it takes) is written to the job's log. The workbench keeps
// no project file here: a stream it is asked for is not there, and it stores none; it gives out no project object
// and no extra settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using MCOEMWorkbenchLib;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.TIA.Simotion;

namespace Start.Jobs
{
    /// <summary>The workbench's side of the snap-in's integration, as the link's parts get it on Connect.</summary>
    sealed class MotionWorkbench : IOEMSimotion, IOEMSimotionIntegration, IUtahInterfaces, IMCOEM_SnapIn, IMessageTarget
    {
        /// <summary>The workbench's own Delete command (the frame's Edit/Delete; the id is the standard one of Windows frames).</summary>
        public const int DeleteCommand = 0xE120;

        /// <summary>The storage error of a stream the project doesn't hold, and of one it can't store.</summary>
        const int StreamNotFound = unchecked((int)0x80030002), AccessDenied = unchecked((int)0x80030005);

        readonly IContext applicationContext;
        readonly List<string> log;

        public MotionWorkbench(IContext applicationContext, IntegratedUtahProjectList projects, List<string> log)
        {
            this.applicationContext = applicationContext;
            IntegratedUtahProjects = projects;
            this.log = log;
            Host = new SnapInHost(this);
            Navigator = new ProjectNavigator();
        }

        /// <summary>The snap-in host, with the workbench's stream server and interface registry.</summary>
        public SnapInHost Host { get; }

        public ProjectNavigator Navigator { get; }

        /// <summary>The link's parts the workbench holds (set as they are created).</summary>
        public ITreeHandler TreeHandler { get; set; }

        public IOnlineManager OnlineManager { get; set; }

        public ITreeDragDropManager TreeDragDropManager { get; set; }

        public ICommandMap CommandMap { get; set; }

        /// <summary>The result codes of the finished commands, in order.</summary>
        public List<uint> Finished { get; } = new List<uint>();


        void Log(string line)
        {
            lock (log)
            {
                log.Add(line);
            }
        }

        #region IOEMSimotionIntegration

        public IntegratedUtahProjectList IntegratedUtahProjects { get; }

        public IScreenModuleHandler ScreenModuleHandler => null;

        public IOEMSymbolHandler SymbolHandler => null;

        public IResourceGenerator FrameGenerator => null;

        public IResourceGenerator EditFrameGenerator => null;

        public IResourceGenerator MenuGenerator => null;

        public string CheckConsistencySuccessText => "HMI project: consistent";

        public bool IgnoreNextSave { get; set; }

        public MCOEMBasisESLib.IMCOEM_ProcessProgress OEMProgressBar { get; set; }

        public void FireProcessProgress(object sender, ProgressEventArgs e)
        {
            Log($"  progress {e.Percent}%");
        }

        public void FireProcessFinish(object sender, StatusEventArgs e)
        {
            Log($"  finished: {(ErrorCodes)e.Status} ({e.Status})");
            lock (Finished)
            {
                Finished.Add(e.Status);
                System.Threading.Monitor.PulseAll(Finished);
            }
        }

        public void FireOnlineStateEvent(object sender, OnlineStateEventArgs e)
        {
            string item = Navigator.NameOf(e.Device);
            Log($"  online state of {(item ?? (e.Device == Guid.Empty ? "no tree item" : e.Device.ToString()))}: {e.State}");
        }

        public void FreezeMemoryZeroPercent()
        {
        }

        public void RefreshMemoryToolbar()
        {
        }

        /// <summary>The workbench's named constants: 5 and 6 its clipboard formats of objects and symbols, 7 the extra setting of HMI download.</summary>
        public string GetConstant(uint id)
        {
            switch (id)
            {
                case 5:
                    return "CF_UTAH_SIMOTION";
                case 6:
                    return "CF_UTAH_SIMOTION_SYMBOLS";
                case ConstantsID.PropertyCheckExtraSettingsDownloadHMI:
                    return "CHECK_EXTRA_SETTINGS_DOWNLOAD_HMI";
                default:
                    throw new ArgumentOutOfRangeException(nameof(id), id, "no constant of the workbench");
            }
        }

        public Guid GetGUIDForType(uint oemType)
        {
            return HmiMotionLink.IdOf("workbench type " + oemType.ToString(CultureInfo.InvariantCulture));
        }

        public Guid GetGuidForPmGlobCommon()
        {
            return HmiMotionLink.IdOf("workbench global object");
        }

        public int MessageBox(MsgBoxCaptions caption, uint type, uint icon, MsgBoxMessages[] lines)
        {
            Log($"  message box {caption}: {string.Join(" ", lines)}");
            return 1;
        }

        #endregion

        #region IOEMSimotion

        public IMCOEM_SnapInHost OEMSnapInHost => Host;

        public IMCOEM_SnapInHostInstall OEMSnapInHostInstall => null;

        public object ProjectPtr => null;

        public CultureInfo CurrentSimotionLanguage => CultureInfo.CurrentUICulture;

        public bool HasProjectNavigatorFocus => true;

        /// <summary>The workbench's own objects of a kind (2 technology objects, 5 programs): the project here has none.</summary>
        public Guid[] GetBasisESInstances(uint kind)
        {
            return new Guid[0];
        }

        public string GetObjectName(Guid id)
        {
            return Navigator.NameOf(id) ?? string.Empty;
        }

        public Guid GetTypeId(Guid objectId)
        {
            return Navigator.TypeOf(objectId);
        }

        public BasisESTypeInfo GetBasisESTypeInfo(Guid typeId)
        {
            return new BasisESTypeInfo();
        }

        public BasisESTypeInfo[] GetBasisESTypeInfos(uint kind)
        {
            return new BasisESTypeInfo[0];
        }

        public MCOEMBasisESLib.S7OD GetS7OD(Guid id)
        {
            throw new NotSupportedException("The workbench holds no S7 station here.");
        }

        public void GetSelectedObjectRaw(out Guid projectId, out Guid managerId)
        {
            projectId = Navigator.Selected;
            managerId = Navigator.TypeOf(Navigator.Selected);
        }

        public int Dirty { get; set; }

        /// <summary>The workbench would draw the nodes of the type with the icons given: nothing is drawn here.</summary>
        public void SetTypeResponsibility(Guid typeId, Guid parentTypeId, string enhancedHmiType, System.Drawing.Icon closedIcon, System.Drawing.Icon openIcon,
            System.Drawing.Icon overlayIcon, System.Drawing.Icon openOverlayIcon, uint flags, bool isDeviceFolder)
        {
        }

        #endregion

        public IContext ApplicationContext => applicationContext;

        /// <summary>The workbench's own commands sent to it: Delete removes the item selected in the navigator, with its children.</summary>
        public bool ProcessWMCommand(ref System.Windows.Forms.Message m)
        {
            int id = m.WParam.ToInt32();
            if (id != DeleteCommand)
            {
                Log($"  workbench command {id}: no command of the workbench");
                return false;
            }
            Guid selected = Navigator.Selected;
            string name = Navigator.NameOf(selected);
            Navigator.DelItemWithGUIDs(ref selected);
            Log($"  workbench command {id} (Delete): navigator item {name} deleted");
            return true;
        }

        void IMCOEM_SnapIn.GetCLSID(out string clsid)
        {
            clsid = GetType().GUID.ToString("B");
        }

        void IMCOEM_SnapIn.IsDirty(out int isDirty)
        {
            isDirty = Dirty;
        }

        /// <summary>The workbench as the snap-in's host.</summary>
        public sealed class SnapInHost : IMCOEM_SnapInHost, IMCOEM_RegisterWithInterface, IMCOEM_WBServer
        {
            readonly MotionWorkbench workbench;

            public SnapInHost(MotionWorkbench workbench)
            {
                this.workbench = workbench;
            }

            /// <summary>The project's online state (1 online).</summary>
            public uint OnlineState { get; set; }

            /// <summary>The interfaces the snap-in registered it serves.</summary>
            public List<Guid> Registered { get; } = new List<Guid>();

            public void GetActiveSnapIn(ref object ppSnapIn)
            {
                ppSnapIn = workbench;
            }

            public void GetProjectOnlineState(ref uint state)
            {
                state = OnlineState;
            }

            public void GetProjectPath(ref string pszProjectPath)
            {
                pszProjectPath = string.Empty;
            }

            /// <summary>The workbench project is an object of the workbench's own: none here.</summary>
            public void GetProject(ref object ppProject)
            {
                ppProject = null;
            }

            public void GetProjectNavigator(out object ppProjectNavigator)
            {
                ppProjectNavigator = workbench.Navigator;
            }

            public void Register(Guid snapIn, Guid iid, int flags)
            {
                Registered.Add(iid);
            }

            public void OpenReadIStreamEx(string pszName, ref MCOEMWorkbenchLib.IStream ppStream, int version, int flags)
            {
                throw new COMException($"the project holds no stream {pszName}", StreamNotFound);
            }

            public void OpenWriteIStreamEx(string pszName, ref MCOEMWorkbenchLib.IStream ppStream, int version, int flags)
            {
                throw new COMException($"the project is not stored here: stream {pszName} not written", AccessDenied);
            }

            /// <summary>The workbench has no extra settings here.</summary>
            public void GetWorkbenchProperties(OEM_UMCWorkbenchProperties property, ref object ppPropertyBag)
            {
                ppPropertyBag = null;
            }

            public void GetFrameHWND(ref IntPtr hwnd)
            {
                hwnd = IntPtr.Zero;
            }
        }

        /// <summary>The project navigator: its tree manager keeps the items by object id; the tree's events go to the sinks advised.</summary>
        public sealed class ProjectNavigator : ConnectionPoints, IMCOEM_Tree, IMCOEM_TreeManSnapIn
        {
            readonly Dictionary<Guid, OEM_UMCTreeManItemData> items = new Dictionary<Guid, OEM_UMCTreeManItemData>();
            readonly Dictionary<Guid, Guid> parents = new Dictionary<Guid, Guid>();

            public ProjectNavigator() : base(typeof(IMCOEM_TreeEvents))
            {
            }

            /// <summary>The object selected in the navigator.</summary>
            public Guid Selected { get; set; }

            public string NameOf(Guid id)
            {
                return items.TryGetValue(id, out OEM_UMCTreeManItemData data) ? data.bstrObjName : null;
            }

            public Guid TypeOf(Guid id)
            {
                return items.TryGetValue(id, out OEM_UMCTreeManItemData data) ? data.guidObjType : Guid.Empty;
            }

            /// <summary>The state flags the item shows (its online state, among others).</summary>
            public int StateOf(Guid id)
            {
                return items.TryGetValue(id, out OEM_UMCTreeManItemData data) ? data.lStateFlags : 0;
            }

            public void GetTreeMan(out object ppTreeMan)
            {
                ppTreeMan = this;
            }

            public void ExpandTreeItemByObjectID(Guid objectId)
            {
            }

            public void AddItemWithGUIDs(ref OEM_UMCTreeManItemData pItemData, ref Guid parent)
            {
                items[pItemData.guidObj] = pItemData;
                parents[pItemData.guidObj] = parent;
            }

            public void DelItemWithGUIDs(ref Guid item)
            {
                if (!items.ContainsKey(item))
                {
                    throw new COMException($"no item {item} in the navigator", unchecked((int)0x80070057));
                }
                Guid parent = item;
                foreach (Guid child in parents.Where(p => p.Value == parent).Select(p => p.Key).ToArray())
                {
                    Guid id = child;
                    DelItemWithGUIDs(ref id);
                }
                items.Remove(item);
                parents.Remove(item);
            }

            public void GetDataFromObjGUID(ref Guid item, out IntPtr ppItemData)
            {
                if (!items.TryGetValue(item, out OEM_UMCTreeManItemData data))
                {
                    throw new COMException($"no item {item} in the navigator", unchecked((int)0x80070057));
                }
                ppItemData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(OEM_UMCTreeManItemData)));
                Marshal.StructureToPtr(data, ppItemData, false);
            }

            public void SetDataFromObjGUID(ref Guid item, OEM_UMCTreeManItemData itemData)
            {
                if (!items.ContainsKey(item))
                {
                    throw new COMException($"no item {item} in the navigator", unchecked((int)0x80070057));
                }
                items[item] = itemData;
            }
        }

        /// <summary>The progress display a command runs with; its abort button tells the sinks advised.</summary>
        public sealed class ProgressDisplay : ConnectionPoints, MCOEMBasisESLib.IMCOEM_ProcessProgress
        {
            public ProgressDisplay() : base(typeof(IMCOEM_AsyncServerEvents))
            {
            }
        }

        /// <summary>One connection point per event interface: the sinks advised, by cookie.</summary>
        public class ConnectionPoints : IConnectionPointContainer
        {
            readonly Point point;

            protected ConnectionPoints(Type events)
            {
                point = new Point(this, events.GUID);
            }

            /// <summary>The sinks connected now.</summary>
            public IEnumerable<object> Sinks => point.Sinks.Values;

            public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
            {
                if (riid != point.Iid)
                {
                    // CONNECT_E_NOCONNECTION
                    throw new COMException($"no connection point for {riid}", unchecked((int)0x80040200));
                }
                ppCP = point;
            }

            public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
            {
                throw new NotSupportedException("The workbench's connection points are found by interface.");
            }

            sealed class Point : IConnectionPoint
            {
                readonly IConnectionPointContainer container;
                int last;

                public Point(IConnectionPointContainer container, Guid iid)
                {
                    this.container = container;
                    Iid = iid;
                }

                public Guid Iid { get; }

                public Dictionary<int, object> Sinks { get; } = new Dictionary<int, object>();

                public void GetConnectionInterface(out Guid pIID)
                {
                    pIID = Iid;
                }

                public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
                {
                    ppCPC = container;
                }

                public void Advise(object pUnkSink, out int pdwCookie)
                {
                    pdwCookie = ++last;
                    Sinks[pdwCookie] = pUnkSink;
                }

                public void Unadvise(int dwCookie)
                {
                    if (!Sinks.Remove(dwCookie))
                    {
                        // CONNECT_E_NOCONNECTION
                        throw new COMException($"no connection {dwCookie}", unchecked((int)0x80040200));
                    }
                }

                public void EnumConnections(out IEnumConnections ppEnum)
                {
                    throw new NotSupportedException("The workbench's connections are not enumerated.");
                }
            }
        }
    }
}
