// Job of the HMI group's transfer as the transfer snap-in (090) runs it: the frame's Transfer command for the
// project, whose devices (080's HmiDevice, in the project's device manager) that take part are checked (their
// transfer settings: an Ethernet address that is no host name is refused), compiled through the snap-in's compile
// queue by the runtime compiler (the host program's: stand-in Siemens.Welrator.Hmi.Utah.ES2RT.Es2rtService, which
// compiles the project folder given) and transferred through 089's transfer service and 091's client to the stand-in
// panel (stubs/Devices/HmiPanel, on a loopback address), with the snap-in's progress dialog and its password dialog
// for the panel's login, worked as a user would (PASSWORD typed and OK; asked again, Cancel). The snap-in's settings
// dialogs (device list, communication settings) can't open under Mono: their device grid's cell editor rests on UI
// automation types Mono lacks. The job does the framework's part: the snap-in's contexts and host, the main window,
// the progress dialog service (080's progress dialog), the device type catalogue and the application's configuration.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Devices;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.ES2RT;
using Siemens.Welrator.Hmi.Utah.ES2RT.Interfaces;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Transfer;
using TransferClientLib;

namespace Start.Jobs
{
    static class HmiTransferDialog
    {
        [Job("hmi-transfer-dialog", "PASSWORD PROJECTFOLDER [ADDRESS] - (under xvfb-run -a) the transfer snap-in's Transfer command for a project whose panel is reached over Ethernet at ADDRESS (else at the stand-in panel's): "
            + "the snap-in checks the settings (an address that is no host name is refused), opens its progress dialog, compiles the project (the runtime compiler's stand-in copies the files of PROJECTFOLDER as the "
            + "runtime output; a missing or empty folder fails the compile) and transfers it to the stand-in panel (password " + HmiPanelTransfer.StandInPassword + "), whose login its password dialog asks for: "
            + "PASSWORD is typed and OK pressed (an empty one the dialog refuses), asked again Cancel; then the snap-in's output")]
        static string Transfer(string[] args)
        {
            if (args.Length < 2)
            {
                throw new ArgumentException("usage: hmi-transfer-dialog PASSWORD PROJECTFOLDER [ADDRESS]");
            }
            var log = new Log();
            using (HmiPanel panel = new HmiPanel(HmiPanelTransfer.StandInPassword).Start())
            {
                // The stand-in panel answers on http.
                TransferClient.Instance.Scheme = "http";
                string address = args.Length > 2 ? args[2] : panel.Address;
                var passwords = new Queue<string>(new[] { args[0] });
                ErrorService.Clear();
                WindowsFormsTools.OnUiThread(() =>
                {
                    using (var frame = new Frame())
                    {
                        // The application's snap-in context, which is also its manager context, with the snap-in host; the project's context.
                        var context = new SnapInContext(null, null, new Context(null, null));
                        var host = new SnapInHost(context);
                        context.AddService(typeof(ISnapInHost), host);
                        context.AttachServices(new ArrayList { new ServiceStartupEntry(typeof(Siemens.Welrator.Hmi.Utah.Framework.Resources.ResourceManager)) }, true);
                        var progress = new ProgressDialogs(frame, log);
                        var service = new TransferService();
                        context.AddService(typeof(IWorkbenchFrame), frame);
                        context.AddService(typeof(IConfiguration), new Configuration());
                        context.AddService(typeof(IDeviceTypeService), new PanelTypes());
                        context.AddService(typeof(IProgressDialogService), progress);
                        context.AddService(typeof(ITransferService), service);
                        context.AddService(typeof(ITransferService2), service);
                        context.AddService(typeof(IEs2rtService), new Es2rtService(args[1]));
                        UtahApplication.SnapinContext = context;
                        UtahApplication.ManagerContext = context;
                        host.AttachServices(new ArrayList { new ServiceStartupEntry(typeof(AppTransferSnapIn)), new ServiceStartupEntry(typeof(TransferSnapIn)) }, true);
                        // The project open: its managers, the device manager holding its panel, which takes part in transfers, reached over Ethernet at the address.
                        var project = new Context(null, null);
                        var managers = new ManagerHost(project);
                        project.AddService(typeof(IManagerHost), managers);
                        managers.Add(typeof(HmiDevice), new HmiObjectManager(typeof(HmiDevice)));
                        UtahApplication.MainProjectContext = project;
                        var device = (HmiDevice)managers[TypeResolver.Device].CreateHmiObject(HmiObjectHandle.Empty, "HMI_1");
                        device.DeviceType = typeof(PanelProxy);
                        device.GoOnline = true;
                        device.DeviceInterface = new DeviceInterfaceInfo { InterfaceType = "ETHERNET", Parameter1 = "IP", Parameter2 = address, Parameter3 = "", Parameter4 = "" };
                        using (var driver = new Driver(log, passwords))
                        {
                            var watch = new System.Windows.Forms.Timer { Interval = 200 };
                            DateTime until = DateTime.Now.AddMinutes(1);
                            frame.Shown += (sender, e) => frame.BeginInvoke((Action)(() =>
                            {
                                // The frame's transfer command (menu or tool bar), routed to the snap-in that handles it.
                                var snapIn = (TransferSnapIn)host[typeof(ITransferManager).FullName];
                                log.Add($"command Transfer.Transfer: the project's device {device.Name} ({device.DeviceInterface.InterfaceType} '{device.DeviceInterface.Parameter2}'), by the {snapIn.GetType().Name}");
                                snapIn.OnCommand(frame, new CommandArgs("Transfer.Transfer"));
                                // The run has ended when no dialog of it is open any more and nothing new is shown for 2 s (between
                                // the password dialog and the next progress dialog none is open); it stays when only its progress
                                // dialog is open and shows nothing new for 5 s (or a minute on).
                                string last = null;
                                DateTime since = DateTime.Now;
                                watch.Tick += (s, t) =>
                                {
                                    if (log.ToString() != last)
                                    {
                                        last = log.ToString();
                                        since = DateTime.Now;
                                    }
                                    bool ended = !progress.Open && Application.OpenForms.Count == 1 && DateTime.Now > since.AddSeconds(2);
                                    bool stays = progress.Open && Application.OpenForms.Count == 2 && DateTime.Now > since.AddSeconds(5);
                                    if (ended || stays || DateTime.Now > until)
                                    {
                                        watch.Stop();
                                        log.Add(ended ? "the transfer has ended" : stays ? "the transfer stays: its progress dialog shows nothing new for 5 s" : "the transfer has not ended after a minute");
                                        frame.Close();
                                    }
                                };
                                watch.Start();
                            }));
                            Exception failure;
                            try
                            {
                                failure = WindowsFormsTools.RunLoop(frame);
                            }
                            finally
                            {
                                watch.Dispose();
                                host.DetachServices();
                                UtahApplication.SnapinContext = UtahApplication.ManagerContext = UtahApplication.MainProjectContext = null;
                            }
                            if (failure != null)
                            {
                                throw new InvalidOperationException("the transfer failed while its windows were shown: " + failure.Message, failure);
                            }
                        }
                        log.Add($"device: {device.DeviceInterface.InterfaceType} {device.DeviceInterface.Parameter2}, last download {(device.DateLastDownload == default(DateTime) ? "none" : "now")}");
                    }
                    return null;
                });
            }
            // The output window: the snap-in's and the compiler's messages.
            var output = new StringListener();
            Trace.Listeners.Add(output);
            try
            {
                ErrorService.ShowOutputWindow();
            }
            finally
            {
                Trace.Listeners.Remove(output);
            }
            log.AddRange(output.Lines.Select(line => "output: " + line));
            return log.ToString();
        }

        /// <summary>The lines of the job, from any thread.</summary>
        internal sealed class Log
        {
            readonly List<string> lines = new List<string>();

            public void Add(string line)
            {
                lock (lines)
                {
                    lines.Add(line.Replace(Environment.NewLine, ", "));
                }
            }

            public void AddRange(IEnumerable<string> more)
            {
                lock (lines)
                {
                    lines.AddRange(more.Select(line => line.Replace(Environment.NewLine, ", ")));
                }
            }

            public override string ToString()
            {
                lock (lines)
                {
                    return string.Join(Environment.NewLine, lines);
                }
            }
        }

        sealed class StringListener : TraceListener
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
        /// The user: watches the windows open and works the transfer's dialogs as they come (on each dialog's own
        /// thread), clicking their buttons: the password dialog gets the next password typed and OK (Cancel where it
        /// refuses it), or Cancel once they are used up; another dialog Cancel.
        /// </summary>
        internal sealed class Driver : IDisposable
        {
            readonly Log log;
            readonly Queue<string> passwords;
            readonly HashSet<Form> seen = new HashSet<Form>();
            readonly Thread thread;
            volatile bool stop;

            public Driver(Log log, Queue<string> passwords)
            {
                this.log = log;
                this.passwords = passwords;
                thread = new Thread(Watch) { IsBackground = true };
                thread.Start();
            }

            public void Dispose()
            {
                stop = true;
                thread.Join();
            }

            void Watch()
            {
                while (!stop)
                {
                    Thread.Sleep(200);
                    Form[] open;
                    try
                    {
                        open = Application.OpenForms.Cast<Form>().ToArray();
                    }
                    catch (InvalidOperationException)
                    {
                        continue;
                    }
                    foreach (SimpleDialog dialog in open.OfType<SimpleDialog>().Where(d => d.IsHandleCreated && d.Visible && seen.Add(d)))
                    {
                        dialog.BeginInvoke((Action)(() => Work(dialog)));
                    }
                }
            }

            void Work(SimpleDialog dialog)
            {
                Control[] all = Descendants(dialog).ToArray();
                var password = all.OfType<ProAuthorizeControl>().FirstOrDefault();
                if (password != null)
                {
                    string answer = passwords.Count > 0 ? passwords.Dequeue() : null;
                    log.Add($"password dialog '{dialog.Text}' shown: '{password.Message}', {string.Join(", ", all.Where(c => c.Parent == password).Select(c => $"{c.GetType().Name} {c.Name}"))}; "
                        + (answer == null ? "Cancel" : $"typed '{new string('*', answer.Length)}', OK"));
                    if (answer != null)
                    {
                        password.Input = answer;
                        Press(all, DialogResult.OK);
                        if (dialog.DialogResult == DialogResult.OK)
                        {
                            return;
                        }
                        log.Add("  refused by the dialog (it stays open); Cancel");
                    }
                    Press(all, DialogResult.Cancel);
                }
                else
                {
                    log.Add($"dialog '{dialog.Text}' shown; Cancel");
                    Press(all, DialogResult.Cancel);
                }
            }

            /// <summary>Clicks the dialog's button of the result.</summary>
            static void Press(Control[] all, DialogResult result)
            {
                all.OfType<Button>().Single(b => b.DialogResult == result).PerformClick();
            }

            static IEnumerable<Control> Descendants(Control control)
            {
                return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
            }
        }

        /// <summary>The frame's main window (the workbench is not in this tree): the owner of the dialogs, on the job's UI thread.</summary>
        internal sealed class Frame : Form, IWorkbenchFrame
        {
            public Frame()
            {
                Text = "HMI";
                StartPosition = FormStartPosition.Manual;
                Location = new Point(0, 0);
                ClientSize = new Size(320, 200);
            }

            public Form MainFrame => this;

            public IWin32Window MainWindow => this;

            IContainer IWorkbenchFrame.Components => null;

            public bool Exiting => false;

            public bool Locked { get; set; }

            public bool IsSessionEndingCanceled => false;

            public CultureInfo[] InstalledUtahCultures => new[] { CultureInfo.CurrentUICulture };

            public CultureInfo[] LanguageChoice => InstalledUtahCultures;

            public CultureInfo[] PossibleCultures => InstalledUtahCultures;

            public CultureInfo NextUICulture => CultureInfo.CurrentUICulture;

            public CultureSwitchResults CanSwitch(CultureInfo newCulture) => throw new NotSupportedException("no caller");

            public void SaveCurrentUserLanguage() => throw new NotSupportedException("no caller");

            public bool DispatchCommand(CommandArgs args, bool fDeferred) => throw new NotSupportedException("no caller");

            public void RegisterForSpecificMessage(int message, EventHandler handler) => throw new NotSupportedException("no caller");

            public void UnRegisterForSpecificMessage(int message, EventHandler handler) => throw new NotSupportedException("no caller");

            public void MinimizeWorkbenchFrame() => WindowState = FormWindowState.Minimized;

            public void RefreshFloatingWindow(string resId) => throw new NotSupportedException("no caller");

            public void SetName(string newName, string filePath) => Text = newName;

            public DevExpress.XtraBars.ToolbarForm.ToolbarFormControl ToolbarControl => null;

            public DevExpress.XtraBars.BarStaticItem StaticItem => null;
        }

        /// <summary>
        /// The frame's progress dialog service: 080's progress dialog per resource id, shown (over the main window) on
        /// the main window's thread; what it shows goes to the job's lines.
        /// </summary>
        internal sealed class ProgressDialogs : IProgressDialogService
        {
            const string Default = "Create.New.ProgressDialog";
            readonly Form frame;
            readonly Log log;
            readonly Dictionary<string, ProgressDialog> dialogs = new Dictionary<string, ProgressDialog>();
            readonly Dictionary<string, string> shown = new Dictionary<string, string>();

            public ProgressDialogs(Form frame, Log log)
            {
                this.frame = frame;
                this.log = log;
            }

            /// <summary>Whether a progress dialog is open.</summary>
            public bool Open
            {
                get
                {
                    lock (dialogs)
                    {
                        return dialogs.Count > 0;
                    }
                }
            }

            public IProgressDialog Create(string title) => Create(Default, title, null, false);

            public IProgressDialog Create(string resID, string title) => Create(resID, title, null, false);

            public IProgressDialog Create(string title, bool skipShow) => Create(Default, title, null, skipShow);

            public IProgressDialog Create(string resID, string title, bool skipShow) => Create(resID, title, null, skipShow);

            public IProgressDialog Create(string resID, string title, CancelEventHandler cancelEventHandler, bool skipShow)
            {
                ProgressDialog dialog;
                lock (dialogs)
                {
                    if (!dialogs.TryGetValue(resID, out dialog))
                    {
                        dialogs[resID] = dialog = new ProgressDialog(resID);
                    }
                }
                if (cancelEventHandler != null)
                {
                    dialog.OnCancel += cancelEventHandler;
                    dialog.AllowCancel = true;
                }
                // Texts the tree's resources don't hold come as null: the dialog shows them empty.
                dialog.Title = title ?? string.Empty;
                dialog.CurrentActivity = title ?? string.Empty;
                log.Add($"progress dialog '{title}' opened");
                if (!skipShow)
                {
                    OnFrame(() => dialog.Show(null));
                }
                return dialog;
            }

            public void Init(int steps) => Init(Default, steps, string.Empty, false);

            public void Init(string resID, int steps) => Init(resID, steps, string.Empty, false);

            public void Init(int steps, string title, bool showDialog) => Init(Default, steps, title, showDialog);

            public void Init(string resID, int steps, string title, bool showDialog)
            {
                ProgressDialog dialog = Find(resID);
                if (dialog != null)
                {
                    OnFrame(() =>
                    {
                        if (!string.IsNullOrEmpty(title))
                        {
                            dialog.Title = title;
                        }
                        dialog.SetRange(0, steps);
                        if (showDialog)
                        {
                            dialog.Show(null);
                        }
                    });
                }
            }

            public void Update(int val, string actionText) => Update(Default, val, actionText);

            /// <summary>As the frame's: a step of 0 counts one on, -1 keeps the value.</summary>
            public void Update(string resID, int val, string actionText)
            {
                ProgressDialog dialog = Find(resID);
                if (dialog != null)
                {
                    OnFrame(() =>
                    {
                        dialog.CurrentActivity = actionText ?? string.Empty;
                        if (val == 0)
                        {
                            dialog.ProgressValue = dialog.ProgressValue + 1;
                        }
                        else if (val != -1)
                        {
                            dialog.ProgressValue = val;
                        }
                        string line = $"  progress: {actionText} {dialog.ProgressValue}";
                        lock (shown)
                        {
                            if (!shown.TryGetValue(resID, out string last) || last != line)
                            {
                                shown[resID] = line;
                                log.Add(line);
                            }
                        }
                    });
                }
            }

            public void Close() => Close(Default);

            public void Close(string resID)
            {
                ProgressDialog dialog;
                lock (dialogs)
                {
                    if (dialogs.TryGetValue(resID, out dialog))
                    {
                        dialogs.Remove(resID);
                    }
                }
                if (dialog != null)
                {
                    log.Add("progress dialog closed");
                    OnFrame(dialog.Release);
                }
            }

            ProgressDialog Find(string resID)
            {
                lock (dialogs)
                {
                    return dialogs.TryGetValue(resID, out ProgressDialog dialog) ? dialog : null;
                }
            }

            /// <summary>The progress dialogs live on the main window's thread: calls from another thread go there in turn.</summary>
            void OnFrame(Action action)
            {
                if (frame.InvokeRequired)
                {
                    frame.BeginInvoke(action);
                }
                else
                {
                    action();
                }
            }
        }

        /// <summary>The device proxy of the stand-in panel's type (the device type catalogue's proxies are not in this tree).</summary>
        sealed class PanelProxy : DeviceBase
        {
        }

        /// <summary>The type of the stand-in panel (stubs/Devices/HmiPanel), as its device information names it.</summary>
        internal sealed class PanelType : IDeviceTypeInfo
        {
            public Type DeviceType => typeof(PanelProxy);

            public string InternalName => "HMI panel (stand-in)";

            public string InternalVersionAndName => InternalVersion + " " + InternalName;

            public string OfficialDeviceName => InternalName;

            public string OfficialDisplayDeviceName => OfficialDeviceName;

            public string OfficialVersion => InternalVersion;

            public string MLFBNumber => "-";

            public bool ProxyExists() => true;

            public string DeliveryVersion => InternalVersion;

            public Image DeviceImagePreview => null;

            const string InternalVersion = "1.0";
        }

        /// <summary>
        /// The properties of the stand-in panel's type that the transfer reads: the engineering interfaces it is reached
        /// through, the backups it makes (a full one), the device maintenance's actions it answers (backup, restore, OS
        /// update, clock, start screen, NTP: the routes the stand-in panel serves).
        /// </summary>
        sealed class PanelTypeProperties : HmiObject
        {
            public string[] Transfer_ESInterfaces => new[] { "ethernet" };

            public string[] Transfer_ESBackupModes => new[] { "FULL" };

            public string Transfer_ProSaveCaps => "BACKUP;RESTORE;OSUPDATE;DATETIMESETTING;STARTUPSCREENSETTING;NTPSETTING";
        }

        /// <summary>The device type catalogue (not in this tree): the stand-in panel's type alone.</summary>
        internal sealed class PanelTypes : IDeviceTypeService
        {
            public static readonly PanelType Info = new PanelType();

            static readonly PanelTypeProperties Properties = new PanelTypeProperties();

            public IEnumerable<IDeviceTypeInfo> DeviceTypeInfoList => new[] { Info };

            public IDeviceTypeInfo GetDeviceTypeInfo(Type deviceType, bool throwOnError) => Known(deviceType == Info.DeviceType, deviceType?.Name, throwOnError) ? Info : null;

            public Type GetDeviceType(string deviceTypeName, bool throwOnError) => GetDeviceTypeInfo(deviceTypeName, throwOnError)?.DeviceType;

            public IPropertyAccess GetDeviceTypeProxy(Type deviceType) => deviceType == Info.DeviceType ? Properties : null;

            public IPropertyAccess GetDeviceTypeProxy(string deviceTypeName) => Named(deviceTypeName) ? Properties : null;

            public IDeviceTypeInfo GetDeviceTypeInfo(string deviceTypeName, bool throwOnError) => Known(Named(deviceTypeName), deviceTypeName, throwOnError) ? Info : null;

            public Type GetDefaultDeviceType(string deviceFamily) => Info.DeviceType;

            public string GetDisplayName(IHmiObject device, bool withVersion) => withVersion ? Info.InternalVersionAndName : Info.OfficialDisplayDeviceName;

            public string GetDeviceOfficalName(Type deviceType) => GetDeviceTypeInfo(deviceType, false)?.OfficialDeviceName;

            public bool IsNewestDeviceTypeVersion(Type deviceType) => deviceType == Info.DeviceType;

            public Type GetStorageDefaultsDeviceType() => Info.DeviceType;

            static bool Named(string name) => name == Info.InternalName || name == Info.InternalVersionAndName || name == Info.DeviceType.Name;

            static bool Known(bool known, string name, bool throwOnError) => known || (throwOnError ? throw new ArgumentException($"no device type {name}") : false);
        }

        /// <summary>The application's configuration (the host's): its version, folder, and no silent mode.</summary>
        sealed class Configuration : IConfiguration, IVersionInfo
        {
            public IVersionInfo VersionInfo => this;

            public ISmartStartState SmartStartState => null;

            public Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization.ApplicationModes ApplicationMode => default(Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization.ApplicationModes);

            public string BaseDirectory => UtahApplication.BaseDirectory;

            public bool SilentMode { get; set; }

            public bool IsRestrictedExecutionMode => false;

            public bool IsExportImport => false;

            public bool ConversionActive => false;

            public bool TemplateCreation => false;

            public bool ProjectWizardDisabled => true;

            public bool IsProjectWizardRunning => false;

            public int MaxPathLength => 260;

            public int MaxFileNameLength => 255;

            public int NumberOfAttachTries => 1;

            public IDictionary OtherArgs { get; } = new Hashtable();

            public ISynchronizeInvoke SynchronizeInvoke => null;

            public bool IsFeatureSupported(string feature) => false;

            public string GetSubdirectory(string baseDirectory, string id) => System.IO.Path.Combine(baseDirectory, id);

            public string GetFilename(string baseDirectory, string id, string name) => System.IO.Path.Combine(baseDirectory, id, name);

            public string GetSubdirectory(string id) => GetSubdirectory(BaseDirectory, id);

            public string GetFilename(string id, string name) => GetFilename(BaseDirectory, id, name);

            public bool CreateDirIfNotExist(string dir) => System.IO.Directory.CreateDirectory(dir).Exists;

            public string ProductName => ProductNameCommon + " " + VersionString(false);

            public string ProductNameCommon => "HMI";

            public string EditionName => string.Empty;

            public Version Version => typeof(TransferSnapIn).Assembly.GetName().Version;

            public string VersionString(bool withBuild) => withBuild ? $"V{Version.Major}.{Version.Minor}.{Version.Build}" : $"V{Version.Major}.{Version.Minor}";

            public string VersionStringInternal(bool withRevision = false) => withRevision ? Version.ToString(4) : Version.ToString(3);

            public string GetProductNameVersionBefore(int amountOfVersionsBefore) => $"{ProductNameCommon} V{Version.Major - amountOfVersionsBefore}";
        }
    }
}
