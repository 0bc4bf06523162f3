// The transfer's device windows (090) as the transfer snap-ins open them for a project's panel: the device list of the
// transfer settings (TransferSnapIn.SettingsDialog), the device maintenance (AppTransferSnapIn.ShowMaintenanceControl)
// and the project upload (AppTransferSnapIn.ShowProjectUploadControl), each on the application's context with the
// device type catalogue (the stand-in panel's type alone, HmiTransferDialog.PanelTypes) and 089's transfer service
// over 091's client to the stand-in panel (stubs/Devices/HmiPanel, on a loopback address), the project's panel
// (080's HmiDevice, reached over Ethernet at the panel's address) selected. hmi-window opens them
// (device-list, device-maintenance, project-upload); hmi-device-maintenance runs the maintenance's restore.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Devices;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Transfer;
using TransferClientLib;

namespace Start.Jobs
{
    static class HmiDeviceMaintenance
    {
        /// <summary>
        /// What the snap-ins open their windows with: the stand-in panel started, the application's (manager) context
        /// with the device type catalogue and the transfer service, the project's panel made by its device manager.
        /// Disposed with the window: the panel stops, the application's context is the one before.
        /// </summary>
        sealed class Application : IDisposable
        {
            public readonly HmiPanel Panel = new HmiPanel(HmiPanelTransfer.StandInPassword).Start();
            public readonly Context Context = new Context(null, null);
            public readonly HmiDevice Device;
            readonly IContext previous = UtahApplication.ManagerContext;

            public Application()
            {
                // The stand-in panel answers on http.
                TransferClient.Instance.Scheme = "http";
                var service = new TransferService();
                Context.AddService(typeof(IDeviceTypeService), new HmiTransferDialog.PanelTypes());
                Context.AddService(typeof(ITransferService), service);
                Context.AddService(typeof(ITransferService2), service);
                Context.AddService(typeof(Siemens.Welrator.Hmi.Utah.Common.Services.ICustomizationService), new Customization());
                UtahApplication.ManagerContext = Context;
                var project = new Context(null, null);
                var managers = new ManagerHost(project);
                project.AddService(typeof(IManagerHost), managers);
                managers.Add(typeof(HmiDevice), new HmiObjectManager(typeof(HmiDevice)));
                Device = (HmiDevice)managers[TypeResolver.Device].CreateHmiObject(HmiObjectHandle.Empty, "HMI_1");
                Device.DeviceType = HmiTransferDialog.PanelTypes.Info.DeviceType;
                Device.GoOnline = true;
                Device.DeviceInterface = new DeviceInterfaceInfo { InterfaceType = "ETHERNET", Parameter1 = "IP", Parameter2 = Panel.Address, Parameter3 = "", Parameter4 = "" };
            }

            public void Dispose()
            {
                UtahApplication.ManagerContext = previous;
                Panel.Dispose();
            }
        }

        /// <summary>The user's settings (the host's customization service, not in this tree): kept while the job runs, none stored before.</summary>
        sealed class Customization : Siemens.Welrator.Hmi.Utah.Common.Services.ICustomizationService
        {
            readonly Dictionary<string, object> settings = new Dictionary<string, object>();

            public object GetSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes customizationType, string name) => GetSetting(customizationType, name, false);

            public object GetSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes customizationType, string name, bool clearEntry)
            {
                string key = customizationType + "/" + name;
                settings.TryGetValue(key, out object value);
                if (clearEntry)
                {
                    settings.Remove(key);
                }
                return value;
            }

            public string GetSettingString(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes customizationType, string name) => GetSetting(customizationType, name) as string ?? string.Empty;

            public int GetSettingInt(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes customizationType, string name) => GetSetting(customizationType, name) is int number ? number : 0;

            public void ClearSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes customizationType, string name) => settings.Remove(customizationType + "/" + name);

            public void SaveSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes customizationType, string name, object objectToStore) => settings[customizationType + "/" + name] = objectToStore;
        }

        /// <summary>The transfer settings' device list with the project's panel added and selected.</summary>
        internal static Control DeviceList()
        {
            var application = new Application();
            var list = new Siemens.Welrator.Hmi.Utah.Transfer.DeviceList(application.Context);
            list.AddDevice(application.Device);
            list.SetSelectedDevice(application.Device);
            list.Disposed += (s, e) => application.Dispose();
            return list;
        }

        /// <summary>The device maintenance for the selected panel: its action tree lists the actions the panel's type offers.</summary>
        internal static Control Maintenance() => Maintenance(new Application());

        static DeviceMaintenanceControl Maintenance(Application application)
        {
            var maintenance = new DeviceMaintenanceControl();
            maintenance.InitDeviceMaintenanceControl(application.Context, application.Device);
            maintenance.ShowDeviceMaintenanceControl(null);
            // Its action tree's first node (the connection page) selected, as a Windows tree view selects it when it takes the
            // focus as the dialog opens (Mono's doesn't): the other pages hidden.
            TreeView tree = Descendants(maintenance).OfType<TreeView>().Single();
            tree.SelectedNode = tree.Nodes.Count > 0 ? tree.Nodes[0] : null;
            maintenance.Disposed += (s, e) => application.Dispose();
            return maintenance;
        }

        /// <summary>The project upload for the selected panel.</summary>
        internal static Control ProjectUpload()
        {
            var application = new Application();
            var upload = new ProjectUploadControl();
            upload.InitDeviceMaintenanceControl(application.Context, application.Device);
            upload.ShowDeviceMaintenanceControl(null);
            upload.Disposed += (s, e) => application.Dispose();
            return upload;
        }

        [Job("hmi-device-maintenance", "PASSWORD FILE - (under xvfb-run -a) the device maintenance of the project's panel (the stand-in panel, password " + HmiPanelTransfer.StandInPassword + "), its restore: "
            + "the restore page selected in its action tree, FILE (a backup of a panel, e.g. panel-backup's) typed as the file to restore from and the restore started, the panel's login answered "
            + "in its password dialog with PASSWORD (asked again: Cancel); then the page's information text and the output's messages")]
        static string Restore(string[] args)
        {
            if (args.Length < 2)
            {
                throw new ArgumentException("usage: hmi-device-maintenance PASSWORD FILE");
            }
            var log = new HmiTransferDialog.Log();
            ErrorService.Clear();
            WindowsFormsTools.OnUiThread(() =>
            {
                using (var application = new Application())
                using (var form = new Form { Text = "maintenance", ClientSize = new System.Drawing.Size(720, 600), StartPosition = FormStartPosition.Manual, Location = new System.Drawing.Point(10, 10) })
                using (var driver = new HmiTransferDialog.Driver(log, new Queue<string>(new[] { args[0] })))
                {
                    // The frame's message boxes: a page's refusal is told in one.
                    application.Context.AddService(typeof(Siemens.Welrator.Hmi.Utah.Common.Services.IUIErrorService), new HmiTextExportImport.MessageBoxes(log));
                    DeviceMaintenanceControl maintenance = Maintenance(application);
                    maintenance.Dock = DockStyle.Fill;
                    form.Controls.Add(maintenance);
                    form.Shown += (s, e) => form.BeginInvoke((Action)(() =>
                    {
                        // The user selects the restore page in the action tree, types the file and starts the restore.
                        TreeView tree = Descendants(maintenance).OfType<TreeView>().Single();
                        log.Add("actions: " + string.Join(", ", All(tree.Nodes).Select(n => ((ITransferComSetttings)n.Tag).GetType().Name)));
                        TreeNode node = All(tree.Nodes).Single(n => n.Tag is ProRestoreControl);
                        tree.SelectedNode = node;
                        var page = (ProRestoreControl)node.Tag;
                        Descendants(page).OfType<TextBox>().Single(t => t.Name == "txtRestorePath").Text = args[1];
                        log.Add($"restore page {(page.Visible ? "shown" : "hidden")}, {(page.Enabled ? "enabled" : "disabled")}, communication settings '{page.CommunicationSettings}', file '{args[1]}'; Start");
                        Descendants(page).OfType<Button>().Single(b => b.Name == "btnStart").PerformClick();
                        string info = Descendants(page).OfType<TextBox>().Single(t => t.Name == "txtInfo").Text;
                        log.Add("information: " + string.Join(" / ", info.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)));
                        form.Close();
                    }));
                    Exception failure = WindowsFormsTools.RunLoop(form);
                    if (failure != null)
                    {
                        throw new InvalidOperationException("the maintenance failed while shown: " + failure.Message, failure);
                    }
                }
                return null;
            });
            // The output window: the page's messages.
            var output = new List<string>();
            var listener = new Listener(output);
            System.Diagnostics.Trace.Listeners.Add(listener);
            try
            {
                ErrorService.ShowOutputWindow();
            }
            finally
            {
                System.Diagnostics.Trace.Listeners.Remove(listener);
            }
            log.AddRange(output.Select(line => "output: " + line));
            return log.ToString();
        }

        sealed class Listener : System.Diagnostics.TraceListener
        {
            readonly List<string> lines;

            public Listener(List<string> lines)
            {
                this.lines = lines;
            }

            public override void Write(string message) => lines.Add(message);

            public override void WriteLine(string message) => lines.Add(message);
        }

        static IEnumerable<TreeNode> All(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        static IEnumerable<Control> Descendants(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
    }
}
