// Job of the HMI group's motion link (079) as the motion-control workbench runs it: the workbench (the host program,
// stand-in MotionWorkbench) loads the link, creates its tree handler, compile, online and drag-and-drop managers
// and its command map and connects each to the snap-in's integration; then it hands them its commands: check
// and compile the project (CompileManager: the consistency check through 089's transfer service, the compile
// through the runtime compiler, the start's stand-in Es2rtService), take it online and offline (OnlineManager:
// each HMI device's version check through the transfer service, the devices' online states), download it (the
// OnlineManager: the compile's runtime output through the transfer service to each device going online, the
// panel's login asked by the HMI application's transfer manager, 090's transfer snap-in) and drop objects of
// its navigator onto the HMI project (TreeDragDropManager: the workbench's object record on the clipboard, whether
// the link takes it) and delete a device folder (the tree handler, through the workbench's Delete command as
// the command map gives its id). The HMI project is the project context's device manager with 080's HmiDevice objects, each
// reached at the stand-in panel (stubs/Devices/HmiPanel) unless an address is given; the device folders are shown
// in the navigator as the tree handler shows a created device's folder (the project's folder tree is no part here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Devices;
using MCOEMWorkbenchLib;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.ES2RT;
using Siemens.Welrator.Hmi.Utah.ES2RT.Interfaces;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.TIA.Simotion;
using Siemens.Welrator.Hmi.Utah.Transfer;
using TransferClientLib;

namespace Start.Jobs
{
    static class HmiMotionManagers
    {
        static readonly string[] Steps = { "check", "compile", "rebuild", "online", "offline", "download" };

        [Job("hmi-motion-link", "[--project FOLDER] [--password PASSWORD] DEVICE... STEP... - (under xvfb-run -a) the motion workbench's commands to the HMI link's managers: DEVICE is NAME[@ADDRESS][=offline], an HMI device of the project, "
            + "reached at the stand-in panel (password " + HmiPanelTransfer.StandInPassword + ") or at ADDRESS, going online unless =offline; the panel's login is answered with PASSWORD (none, or asked again, cancels it); STEP is check (the consistency check: each device going online is checked at its panel, one that doesn't answer is "
            + "inconsistent), compile or rebuild (the runtime compiler's stand-in compiles FOLDER; none, or an empty one, fails), online (each device going online has its version checked at its panel; "
            + "one not going online is told so), offline, download (the project's compiled runtime output transferred to each device going online; the panel's login asked by the HMI application's transfer manager, "
            + "the transfer snap-in, whose password dialog gets PASSWORD typed and OK, asked again Cancel; without a compile before there is nothing to transfer), drop=NAME[,move] (the workbench puts its navigator item NAME on the clipboard, copied or moved: the effect the link reads and whether it takes "
            + "the objects: only HMI items of its tree or the workbench's technology objects and programs) or delete=NAME (the navigator's delete of the device folder NAME: the tree handler has the "
            + "workbench delete it by its own Delete command, the command map's static id). Each command's result, progress, finish code and online states are printed as the workbench gets them")]
        static string MotionLink(string[] args)
        {
            string projectFolder = null, password = null;
            while (args.Length > 1 && (args[0] == "--project" || args[0] == "--password"))
            {
                if (args[0] == "--project")
                {
                    projectFolder = args[1];
                }
                else
                {
                    password = args[1];
                }
                args = args.Skip(2).ToArray();
            }
            string[] devices = args.Where(a => !IsStep(a)).ToArray();
            string[] steps = args.Where(IsStep).ToArray();
            if (devices.Length == 0 || steps.Length == 0)
            {
                throw new ArgumentException("usage: hmi-motion-link [--project FOLDER] [--password PASSWORD] NAME[@ADDRESS][=offline]... check|compile|rebuild|online|offline|download|drop=NAME[,move]|delete=NAME...");
            }
            var log = new List<string>();
            using (HmiPanel panel = new HmiPanel(HmiPanelTransfer.StandInPassword).Start())
            {
                // The stand-in panel answers on http.
                TransferClient.Instance.Scheme = "http";
                ErrorService.Clear();
                return WindowsFormsTools.OnUiThread(() =>
                {
                    // The HMI application's snap-in context with its snap-in host and the transfer snap-in (090), the
                    // application's transfer manager, whose password dialog a download's login is asked with.
                    var snapIns = new SnapInContext(null, null, new Context(null, null));
                    var snapInHost = new SnapInHost(snapIns);
                    snapIns.AddService(typeof(ISnapInHost), snapInHost);
                    snapIns.AttachServices(new ArrayList { new ServiceStartupEntry(typeof(Siemens.Welrator.Hmi.Utah.Framework.Resources.ResourceManager)) }, true);
                    snapInHost.AttachServices(new ArrayList { new ServiceStartupEntry(typeof(TransferSnapIn)) }, true);
                    // The HMI project: its context (under the application's) with the device manager, the transfer service and the runtime compiler.
                    var project = new Context(snapIns, null);
                    var managers = new ManagerHost(project);
                    project.AddService(typeof(IManagerHost), managers);
                    managers.Add(typeof(HmiDevice), new HmiObjectManager(typeof(HmiDevice)));
                    var transfer = new TransferService();
                    // The panel's login, as the HMI application's transfer dialog asks it: the password is typed; asked
                    // again (the panel refused it), the dialog is cancelled.
                    transfer.TransferServiceInput += (reason, caption) => string.IsNullOrEmpty(reason) ? password : null;
                    project.AddService(typeof(ITransferService), transfer);
                    project.AddService(typeof(IEs2rtService), new Es2rtService(projectFolder ?? string.Empty));
                    UtahApplication.MainProjectContext = project;
                    // The HMI application's context, with its formatter service (the drag-and-drop manager registers with it).
                    var application = new Context(null, null);
                    application.AddService(typeof(IManagerHost), managers);
                    application.AddService(typeof(IFormatterService), new MergerPlugins());
                    var workbench = new MotionWorkbench(application, new IntegratedUtahProjectList(managers, null, null), log);
                    try
                    {
                        // The link's parts, created and connected as the snap-in does when the workbench has loaded it.
                        var tree = new TreeHandler();
                        workbench.TreeHandler = tree;
                        ((IOEMConnection)tree).Connect(workbench);
                        var commandMap = new CommandMap();
                        workbench.CommandMap = commandMap;
                        ((IOEMConnection)commandMap).Connect(workbench);
                        var online = new OnlineManager();
                        workbench.OnlineManager = online;
                        ((IOEMConnection)online).Connect(workbench);
                        var compiler = new CompileManager();
                        ((IOEMConnection)compiler).Connect(workbench);
                        var dragDrop = new TreeDragDropManager();
                        workbench.TreeDragDropManager = dragDrop;
                        ((IOEMConnection)dragDrop).Connect(workbench);
                        Add(log, $"connected: tree handler {((IOEMConnection)tree).IsConnected}, online manager {((IOEMConnection)online).IsConnected} "
                            + $"({workbench.Host.Registered.Count} interface registered), compile manager {((IOEMConnection)compiler).IsConnected}, drag-and-drop manager {((IOEMConnection)dragDrop).IsConnected}");

                        // The project's devices, each with its folder in the navigator under the HMI project's item.
                        Guid root = HmiMotionLink.IdOf("HMI root folder");
                        var projectItem = new TreeItem(HmiMotionLink.IdOf("HMI project"), root, TreeHandler.CLSID_TYPE_HmiPROJECT, TreeItem.HmiProjectLevel, tree.OEM_ESObjectID_PmGlobCommon,
                            "HMI", "HMI", TreeItem.HmiProject, null, null, null, FolderEditorTypes.None);
                        tree.ItemList.Add(projectItem);
                        tree.InsertItem(projectItem, true);
                        foreach (string spec in devices)
                        {
                            string name = spec.Split('@', '=')[0];
                            var device = (HmiDevice)managers[TypeResolver.Device].CreateHmiObject(HmiObjectHandle.Empty, name);
                            device.GoOnline = !spec.EndsWith("=offline", StringComparison.Ordinal);
                            string address = spec.Contains("@") ? spec.Substring(spec.IndexOf('@') + 1).Split('=')[0] : panel.Address;
                            device.DeviceInterface = new DeviceInterfaceInfo { InterfaceType = "ETHERNET", Parameter1 = "IP", Parameter2 = address, Parameter3 = "", Parameter4 = "" };
                            // The device's folder as CreateFolder makes it: its type from the type map, the device as its instance.
                            string folderType = TypeResolver.Device + TreeItem.FolderInstanceSystem + "(0)";
                            var folder = new TreeItem(projectItem.ProjectID, HmiMotionLink.IdOf("folder " + name), tree.ItemTypes.CreateSimotionTypeGuid(folderType), 1, root,
                                name, name, folderType, null, null, null, FolderEditorTypes.None);
                            folder.HmiObjectId = device.Id;
                            tree.ItemList.Add(folder);
                            tree.InsertItem(folder, true);
                            Add(log, $"device {name}: {(device.GoOnline ? "goes online" : "stays offline")}{(spec.Contains("@") ? " at " + address : "")}, folder {workbench.Navigator.NameOf(folder.ObjectID)} in the navigator");
                        }

                        var progress = new MotionWorkbench.ProgressDisplay();
                        foreach (string step in steps)
                        {
                            uint ret;
                            int finished = workbench.Finished.Count;
                            switch (step.Split('=')[0])
                            {
                                case "check":
                                    ((IMCOEM_OemCompiler)compiler).CheckProjectAsynch(progress, out ret);
                                    Add(log, $"check: {(ErrorCodes)ret}");
                                    break;
                                case "compile":
                                    ((IMCOEM_OemCompiler)compiler).BuildProjectAsynch(progress, out ret);
                                    Add(log, $"compile: {(ErrorCodes)ret}");
                                    WaitForFinish(workbench, finished, log);
                                    break;
                                case "rebuild":
                                    ((IMCOEM_OemCompiler)compiler).RebuildProjectAsynch(progress, out ret);
                                    Add(log, $"rebuild: {(ErrorCodes)ret}");
                                    WaitForFinish(workbench, finished, log);
                                    break;
                                case "online":
                                    ((IMCOEM_OemOnline)online).EnableOnlineProject(progress, out ret);
                                    workbench.Host.OnlineState = 1;
                                    Add(log, $"online: {(ErrorCodes)ret}");
                                    break;
                                case "offline":
                                    ((IMCOEM_OemOnline)online).DisableOnlineProject(progress, out ret);
                                    workbench.Host.OnlineState = 0;
                                    Add(log, $"offline: {(ErrorCodes)ret}");
                                    break;
                                case "download":
                                    // The transfer snap-in's password dialog, worked as a user would.
                                    var dialogs = new HmiTransferDialog.Log();
                                    using (new HmiTransferDialog.Driver(dialogs, new Queue<string>(password == null ? new string[0] : new[] { password })))
                                    {
                                        ((IMCOEM_OemDownload)online).DownloadProject(progress, out ret);
                                    }
                                    if (dialogs.ToString().Length > 0)
                                    {
                                        Add(log, "  " + dialogs.ToString().Replace(Environment.NewLine, Environment.NewLine + "  "));
                                    }
                                    Add(log, $"download: {(ErrorCodes)ret}");
                                    break;
                                case "drop":
                                    Drop(step.Substring(5), workbench, dragDrop, project, log);
                                    break;
                                case "delete":
                                    // The user deletes the item in the navigator: the workbench tells the tree's sinks.
                                    Guid item = HmiMotionLink.IdOf("folder " + step.Substring(7));
                                    Guid type = workbench.Navigator.TypeOf(item);
                                    workbench.Navigator.Selected = item;
                                    Add(log, $"delete {step.Substring(7)}: {(tree.ItemList.GetTreeItem(item) == null ? "not an item of the HMI link" : "the workbench tells the tree")}");
                                    foreach (IMCOEM_TreeEvents sink in workbench.Navigator.Sinks.OfType<IMCOEM_TreeEvents>().ToArray())
                                    {
                                        sink.ItemDeleted(ref item, ref type);
                                    }
                                    Add(log, $"  {step.Substring(7)} {(workbench.Navigator.NameOf(item) == null ? "not" : "still")} in the navigator");
                                    break;
                            }
                            if (Steps.Contains(step))
                            {
                                if ((step == "check" || step == "online" || step == "offline" || step == "download") && workbench.Finished.Count == finished)
                                {
                                    Add(log, "  no finish reported");
                                }
                                Add(log, $"  abort button: {(progress.Sinks.Any() ? "connected" : "released")}");
                            }
                        }
                    }
                    finally
                    {
                        snapInHost.DetachServices();
                        transfer.CleanUp();
                        UtahApplication.MainProjectContext = null;
                    }
                    // The output: the link's and the compiler's messages.
                    lock (log)
                    {
                        return string.Join(Environment.NewLine, log.Concat(Output().Select(line => "output: " + line)));
                    }
                });
            }
        }

        /// <summary>Adds a line to the job's log (the compiler's finish comes on its own thread).</summary>
        static void Add(List<string> log, string line)
        {
            lock (log)
            {
                log.Add(line);
            }
        }

        static bool IsStep(string arg)
        {
            return Steps.Contains(arg) || arg.StartsWith("drop=", StringComparison.Ordinal) || arg.StartsWith("delete=", StringComparison.Ordinal);
        }

        /// <summary>Waits for the command's finish (the compiler ends on its own thread).</summary>
        static void WaitForFinish(MotionWorkbench workbench, int finished, List<string> log)
        {
            lock (workbench.Finished)
            {
                DateTime until = DateTime.Now.AddSeconds(30);
                while (workbench.Finished.Count == finished && DateTime.Now < until)
                {
                    Monitor.Wait(workbench.Finished, 200);
                }
            }
            if (workbench.Finished.Count == finished)
            {
                Add(log, "  no finish within 30 s");
            }
        }

        /// <summary>
        /// The workbench's drag of its navigator item: its object record (copy or move, the count, the ids and type ids
        /// of up to 100 objects, a state per object) on the clipboard in its format; what the link reads of it.
        /// </summary>
        static void Drop(string what, MotionWorkbench workbench, TreeDragDropManager dragDrop, IContext project, List<string> log)
        {
            string name = what.Split(',')[0];
            bool move = what.EndsWith(",move", StringComparison.Ordinal);
            Guid id = HmiMotionLink.IdOf("folder " + name);
            var record = new MemoryStream();
            using (var writer = new BinaryWriter(record, System.Text.Encoding.ASCII, true))
            {
                writer.Write(move ? 1 : 0);
                writer.Write(1);
                var ids = new byte[1600];
                var types = new byte[1600];
                id.ToByteArray().CopyTo(ids, 0);
                workbench.Navigator.TypeOf(id).ToByteArray().CopyTo(types, 0);
                writer.Write(ids);
                writer.Write(types);
                // __UMC_SELECTED
                writer.Write(8);
            }
            var data = new DataObject();
            data.SetData(workbench.GetConstant(5), record.ToArray());
            UtahClipboard.SetDataObject(data);
            DragDropEffects effect = ((ITreeDragDropManager)dragDrop).GetDragDropEffect();
            bool taken = ((IMergerPlugin)dragDrop).CanHandle(data, project, string.Empty);
            Add(log, $"drop {name} ({(move ? "move" : "copy")}): effect {effect}, {(taken ? "taken by the HMI link" : "not taken by the HMI link")}");
        }

        static IEnumerable<string> Output()
        {
            var output = new StringListener();
            System.Diagnostics.Trace.Listeners.Add(output);
            try
            {
                ErrorService.ShowOutputWindow();
            }
            finally
            {
                System.Diagnostics.Trace.Listeners.Remove(output);
            }
            return output.Lines;
        }

        sealed class StringListener : System.Diagnostics.TraceListener
        {
            public readonly List<string> Lines = new List<string>();

            public override void Write(string message)
            {
                Lines.Add(message);
            }

            public override void WriteLine(string message)
            {
                Lines.Add(message);
            }
        }

        /// <summary>
        /// The HMI application's formatter service as far as the link's drag-and-drop manager uses it on Connect: it
        /// keeps the merger plug-ins registered. The copy-paste formatter and the project merger are not in this tree.
        /// </summary>
        sealed class MergerPlugins : IFormatterService
        {
            public readonly List<IMergerPlugin> Plugins = new List<IMergerPlugin>();

            public void RegisterMergerPlugin(IMergerPlugin plugin)
            {
                Plugins.Add(plugin);
            }

            public void UnregisterMergerPlugin(IMergerPlugin plugin)
            {
                Plugins.Remove(plugin);
            }

            public IUtahFormatter GetFormatter(IContext context) => throw NotHere();

            public IUtahFormatter GetFormatter(IContext context, string commandId) => throw NotHere();

            public IProjectMerger GetProjectMerger(IContext context) => throw NotHere();

            public IProjectMerger GetProjectMerger(IContext context, IDataObject dataObject) => throw NotHere();

            public IDataObject CreateDataObject() => throw NotHere();

            public IDataObject GetClipboardData() => throw NotHere();

            public void SetClipboardData(IDataObject dataObject, bool copy, string commandId) => throw NotHere();

            static Exception NotHere()
            {
                return new NotSupportedException("The HMI application's copy-paste formatter is not here.");
            }
        }
    }
}
