/*
 * Adds a transfer command to the workbench: a menu entry, a toolbar and a device settings dialog,
 * and registers the class as the ITransferManager service. Transfer picks the devices and
 * PrepareTransfer validates them and fills a compile queue. WorkOnCompileQueue starts one
 * asynchronous compile at a time, and each completion re-enters through Es2RtFinished. Compiled
 * entries then go to WorkOnTransferQueue, which starts one device transfer at a time; the transfer
 * service's finished event advances to the next. Progress comes through service events, which are
 * re-posted to the main form's thread. When the queue empties, replaced device types are restored,
 * download dates are written and FinishTransfer clears the shared flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Text;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.ES2RT.Interfaces;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using System.IO.Compression;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// Summary description for TransferSnapIn.
    /// </summary>
    [
    UtahSnapIn(), UtahLocal(),

    // Defines whether a snap-in needs logged in user.
    Startup(ProjectTargets.None, StartupAttribute.StartupOptions.LoggedIn)
    ]
    public class TransferSnapIn : SnapInBase, ITransferManager, IErrorActivation
    {
        #region Delegates

        /// <summary>
        /// Each delegate matches a transfer-service callback so the handler can re-post itself to
        /// the main form's thread with BeginInvoke when called from another thread.
        /// </summary>
        private delegate void TransferStatusDelegate(int percent);
        private delegate void TransferMessageDelegate(MessageSeverity sev, String message);
        private delegate int TransferMessageBoxDelegate(string message, string sCaption, int iType, int iDefaultButton);
        private delegate void TransferFinishedDelegate(bool success);

        #endregion Delegates

        #region Members

        //Toolbar button resources
        IMenuItemResource transferMenuItem;
        /// <summary>
        /// Resolved in DoCreateResources and null when the resource set has no such entry;
        /// CheckVisibility skips its update in that case.
        /// </summary>
        IMenuItemResource transferSettingsMenuItem;
        IToolBarResource toolbarTransfer;

        /// <summary>
        /// Lazily filled cache behind the ES2RT property; stays null until one of the two context
        /// lookups succeeds.
        /// </summary>
        private IEs2rtService _ES2RTService;

        private const string settingNameCom = "TransferGeneralComSettings";

        /// <summary>
        /// Set once by CheckCategories and never cleared.
        /// </summary>
        private bool categoriesRegistered;
        /// <summary>
        /// Category id attached to every output message of this class and cleared at the start of
        /// each Transfer run; the shown code only ever sets it to 2.
        /// </summary>
        private int currentCategory = 2;
        /// <summary>
        /// Guards the compiler completion and status subscriptions so StartCompiler adds them once;
        /// DisconnectEvents clears it after unsubscribing.
        /// </summary>
        private bool bEs2RtEventConnected;
        /// <summary>
        /// Device list of the current run, built by PrepareDevices and walked by PrepareTransfer,
        /// CheckForDeviceAlias and the address check.
        /// </summary>
        private ArrayList projectDevices;
        /// <summary>
        /// Replaced per device in PrepareTransfer and DoTransfer, so event binding, cancellation
        /// and CleanUp always act on the most recently fetched service.
        /// </summary>
        private ITransferService transferService;

        /// <summary>
        /// Read by TransferInput to restore the progress dialog and raised by UpdateProgress; both
        /// places guard against null.
        /// </summary>
        private ProgressBarStatusEventArgs progressBarStartArgs;
        /// <summary>
        /// Set by InitializeProgress and cleared by CloseProgress; several handlers only update
        /// progress while it is true.
        /// </summary>
        private bool bProgressOpen = false;
        /// <summary>
        /// True while a run is active; it disables both menu entries in CheckVisibility.
        /// </summary>
        private bool bInTransfer = false;
        /// <summary>
        /// Gate for TransferFinished: a finished event only advances the queue while this is true,
        /// so duplicate or late events are ignored.
        /// </summary>
        private bool bTransferRunning = false;
        /// <summary>
        /// Decides the cancel path in OnCancel: abort the compiler when true, otherwise cancel the
        /// transfer service.
        /// </summary>
        private bool bCompilerRunning = false;
        /// <summary>
        /// Set by OnCancel; both queue workers then skip straight to their end-of-run branch.
        /// </summary>
        private bool bCancelTransfer = false;
        private bool bEs2RtSucceeded;

        /// <summary>
        /// Entry whose compile is running; Es2RtFinished writes the compile result into it.
        /// </summary>
        private TransferStatusEntry currentCompileObject;
        /// <summary>
        /// Entry whose transfer is running; used to record its download date and by the error-code
        /// branches of TransferMessageBox.
        /// </summary>
        private TransferStatusEntry currentTransferObject;
        /// <summary>
        /// Filled by PrepareTransfer; entries with CompileSucceeded false still need a compile.
        /// </summary>
        private Queue compileQueue = new System.Collections.Queue();
        /// <summary>
        /// Receives entries that compiled successfully or needed no compile; drained one device at
        /// a time by WorkOnTransferQueue.
        /// </summary>
        private Queue transferQueue = new System.Collections.Queue();
        /// <summary>
        /// Entries whose device type was replaced for the run; ResetDeviceTypes restores their
        /// original type at the end.
        /// </summary>
        private Queue resetDeviceQueue = new System.Collections.Queue();
        /// <summary>
        /// Download timestamps taken when each transfer reported success, written to the devices
        /// only when the whole run ends.
        /// </summary>
        private Queue downloadDateQueue = new System.Collections.Queue();

        /// <summary>
        /// Remembered so TransferInput can reopen the progress dialog with the same title after
        /// closing it.
        /// </summary>
        private string currentProgressTitle = "";
        /// <summary>
        /// Last activity text; TransferStatus reuses it because status events carry only a
        /// percentage.
        /// </summary>
        private string currentProgressActivity = "";
        /// <summary>
        /// Holds the last text confirmed in the TransferInput dialog.
        /// </summary>
        private string httpPassword = "";
        /// <summary>
        /// False from the start of Transfer until the transfer queue empties; ResetDeviceTypes does
        /// nothing while it is false.
        /// </summary>
        private bool resetAllowed;
        /// <summary>
        /// Last text handled by TransferMessage, used to drop consecutive repeats; DoTransfer
        /// resets it before each device transfer.
        /// </summary>
        private string PreviousMessage = "";
        /// <summary>
        /// Set in PrepareTransfer when any device downloads in file mode; at the end of the run it
        /// makes WorkOnTransferQueue save the database.
        /// </summary>
        private bool bEnableBackTransfer = false;// To mark whether enable transfer-back for Proj-Compr files
        /// <summary>
        /// Main workbench window, used as the thread anchor for InvokeRequired and as the owner of
        /// message boxes; it stays null if no workbench frame was found.
        /// </summary>
        private Form mainForm;
        /// <summary>
        /// Cache of size limits keyed by device type name; only successful property reads are
        /// stored.
        /// </summary>
        private System.Collections.Hashtable deviceProjectSourceFileSizeLimit;

        /// <summary>
        /// Compared with DeviceInterface.InterfaceType: exactly in CheckCommunicationSettings,
        /// case-insensitively in CheckForDeviceAlias, and as a substring in
        /// CheckForMultipleAddresses, where ETHERNET also matches S7ETHERNET.
        /// </summary>
        private const string DEVICEMODEUNDEFINED = "";
        private const string DEVICEMODESERIAL = "SERIAL";
        private const string DEVICEMODEMPI = "MPI";
        private const string DEVICEMODEETHERNET = "ETHERNET";
        private const string DEVICEMODES7ETHERNET = "S7ETHERNET";
        private const string DEVICEMODEUSB = "USB";
        private const string DEVICEMODEUSBSERIAL = "SERIAL_VIAUSB-PPICABLE_";
        private const string DEVICEMODESERIALPPI = "SERIAL_VIASERIAL-PPICABLE_";
        private const string DEVICEMODEHTTP = "HTTP";
        private const string DEVICEMODEFILE = "FILE";
        private const string DEVICEMODEUSBSTICK = "USB_STICK";

        private const string DB_BACKUP_FILE_EXT = ".bak";//The file name extension of the db backup that is to packaged for project source
        private const string PROJECT_SOURCE_PACKAGE_EXT = ".src";// The extension that a project source file package has
        /// <summary>
        /// 1024 * 1024, so a package of 5242880 bytes is shown as 5.00 MB.
        /// </summary>
        private const double BYTES_TO_MB = 1048576.00;  // Calculates the number of bytes in one MB
        /// <summary>
        /// Device names collected by TransferMessageBox for two specific error codes; created on
        /// first use, reported and set back to null by FinishTransfer.
        /// </summary>
        private List<string> m_devicesThatStillNeedTransfer;

        #endregion Members

        #region Constructor
        /// <summary>
        /// Constructor for TransferSnapIn
        /// </summary>
        public TransferSnapIn()
        {
        }
        #endregion Constructor

        #region Overrides

        /// <summary>
        /// Signal the type responsibility to the host.
        /// </summary>
        protected override void DoSetTypeResponsibility()
        {
            // Registers the instance in the snap-in host under ITransferManager so it can be
            // resolved by type there as well as through the context service added in DoAttach.
            base.DoSetTypeResponsibility();
            base.SnapInHost.Add(typeof(ITransferManager), this);
        }

        /// <summary>
        /// Create the resources.
        /// </summary>
        protected override void DoCreateResources()
        {
            // The frame is looked up first in the application's snap-in context and then in this
            // snap-in's own context; if both fail, mainForm stays null.
            IWorkbenchFrame workbenchFrame = null;

            IContext context = UtahApplication.SnapinContext;
            if (context != null)
            {
                workbenchFrame = context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
            }
            else if (Context != null)
            {
                workbenchFrame = Context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
            }

            if (workbenchFrame != null)
            {
                mainForm = workbenchFrame.MainFrame;
            }

            // create resources
            ResourceManager.CreateResource(Context, this);

            // These resource ids are the same ids DoCommand handles, so the menu entries route
            // back here.
            transferMenuItem = ResourceManager.GetResource("Transfer.Transfer", GetType()) as IMenuItemResource;
            transferSettingsMenuItem = ResourceManager.GetResource("Transfer.TransferSettings", GetType()) as IMenuItemResource;

            toolbarTransfer = ResourceManager.GetResource("TransferToolBar", GetType()) as IToolBarResource;
            // Turn on the toolBar by default (if not already).
            if (null != toolbarTransfer)
            {
                // Visibility is forced on each time the resources are created.
                toolbarTransfer.VisibleState = true;
            }
        }



        /// <summary>
        /// Attach the snap-in.
        /// </summary>
        /// <returns></returns>
        protected override bool DoAttach()
        {
            // Base attach runs first; the service is then added to the context and attaching
            // always reports success.
            base.DoAttach();
            // register the transfer manager as a service
            Context.AddService(typeof(ITransferManager), this);
            return true;
        }

        /// <summary>
        /// Detaches the snap-in from the framework.
        /// </summary>
        protected override void DoDetach()
        {
            // get resource set
            IResourceSet resourceSet = ResourceManager.GetResourceSet(GetType()) as IResourceSet;
            // Releases every resource of this snap-in's set in one call.
            if (null != resourceSet)
            {
                // release all resources at one time
                resourceSet.ReleaseAll();
            }
        }

        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        protected override bool DoCommand(object sender, CommandArgs args)
        {
            // Only the two transfer commands are executed here; any other id ending in
            // .UpdateCommandUI goes to CheckVisibility, and the rest are reported as unhandled.
            bool handled = false;

            switch (args.CommandID)
            {
                case "Transfer.Transfer":
                    Transfer(null);
                    handled = true;
                    break;
                case "Transfer.TransferSettings":
                    SettingsDialog();
                    handled = true;
                    break;


            }

            // detect whether the submitted command is a check command to increase performance
            if (!handled && args.CommandID.EndsWith(".UpdateCommandUI"))
            {
                // do update check
                handled = CheckVisibility(args.CommandID, sender);
            }

            return handled;
        }

        // Implements the interface IErrorActivator to support direct navigation from FW error output window to the settings dialogs.
        void IErrorActivation.MessageActivate(string eventID, object userObject)
        {
            // Routing the settings command through the command router lets a click in the error
            // output window open the settings dialog through DoCommand, with the message's user
            // object passed on.
            ICommandRouter commandRouter = (ICommandRouter)Context.GetService(typeof(ICommandRouter));
            if (commandRouter != null)
            {
                CommandArgs commandArgs = new CommandArgs("Transfer.TransferSettings", userObject);
                commandRouter.DispatchCommand(this, commandArgs);
            }
        }
        bool IErrorActivation.UseWeakReference
        {
            get
            {
                // Reports true to the error service through UseWeakReference.
                return true;
            }
        }
        #endregion Overrides

        #region Toolbar

        /// <summary>
        /// Check the visibility.
        /// </summary>
        private bool CheckVisibility(string sCommandID, object sender)
        {
            // Both menu entries are visible only with an open main project and enabled only when
            // no run is active and at least one compilable device exists; ContainsValidDevices
            // reloads the device list on every UI update.
            bool handled = false;

            switch (sCommandID)
            {
                case "Transfer.Transfer.UpdateCommandUI":
                    if (transferMenuItem != null)
                    {
                        bool enable = (!bInTransfer && ContainsValidDevices());
                        transferMenuItem.Visible = IsProjectOpen();
                        transferMenuItem.Enabled = enable;
                    }

                    handled = true;
                    break;
                case "Transfer.TransferSettings.UpdateCommandUI":
                    if (transferSettingsMenuItem != null)
                    {
                        bool enable = (!bInTransfer && ContainsValidDevices());
                        transferSettingsMenuItem.Visible = IsProjectOpen();
                        transferSettingsMenuItem.Enabled = enable;
                    }

                    handled = true;
                    break;

                // For these compiler command ids, the sender resource is enabled (or, for Cancel,
                // disabled) and handled is left false.
                case "ES2RT.Check.UpdateCommandUI":
                case "ES2RT.Debug.UpdateCommandUI":
                case "ES2RT.Runtime.UpdateCommandUI":
                case "ES2RT.Rebuild.UpdateCommandUI":
                case "ES2RT.Simulator.UpdateCommandUI":
                    this.OnUpdateUI(sender, true, false);
                    break;
                case "ES2RT.Cancel.UpdateCommandUI":
                    this.OnUpdateUI(sender, false, true);
                    break;
            }

            return handled;
        }

        /// <summary>
        /// Called on UpdateCommandUI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="enable"></param>
        private void OnUpdateUI(object sender, bool enable, bool cancel)
        {
            // Only the enable flag is applied, and only when the sender is an IResource.
            IResource resource = sender as IResource;
            if (resource != null)
            {
                resource.Enabled = enable;
            }
        }

        /// <summary>
        /// Check to see whether any in-scope objects exist that are also valid (i.e. have a supported device type).
        /// </summary>
        private bool ContainsValidDevices()
        {
            // Returns true at the first non-deleted device whose type passes
            // DeviceIsOfCompilableVersion; any exception is written to the log file and the result
            // is false.
            try
            {
                IManagerHost managerHost = null;
                IContext projectContext = ProjectContext;
                if (projectContext != null)
                {
                    managerHost = projectContext.GetService(typeof(IManagerHost)) as IManagerHost;
                }

                if (managerHost != null)
                {
                    IHmiObjectManagerDataAccess hmiObjectManagerDataAccess = managerHost[TypeResolver.Device] as IHmiObjectManagerDataAccess;
                    if (hmiObjectManagerDataAccess != null)
                    {
                        // No filter expression, sorted by name, so every device object of the
                        // project is loaded.
                        MemberSelector selector = Selector.Create((string)null, "Name ASC");
                        IList hmiObjects = DAHelper.LoadObjects(hmiObjectManagerDataAccess, selector);

                        for (int i = 0; i < hmiObjects.Count; ++i)
                        {
                            IHmiObject hmiObject = hmiObjects[i] as IHmiObject;
                            if (hmiObject != null)
                            {
                                IHmiObjectState hmiObjectState = hmiObject as IHmiObjectState;
                                // The check runs on BaseHmiObject, and the state flag is read from
                                // the wrapping object.
                                IHmiDevice hmiDevice = hmiObject.BaseHmiObject as IHmiDevice;
                                if (hmiDevice != null && hmiObjectState != null && !hmiObjectState.Deleted)
                                {
                                    if (DeviceIsOfCompilableVersion(hmiDevice))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
            }
            return false;
        }

        /// <summary>
        /// Check to see whether an open project exists.
        /// </summary>
        private bool IsProjectOpen()
        {
            bool isOpen = false;

            // A project counts as open when the project manager returns a main project.
            IProjectManager mgrProjectManger = ((IManagerHost)UtahApplication.ManagerContext.GetService(typeof(IManagerHost)))[TypeResolver.Project] as IProjectManager;
            if (mgrProjectManger != null && mgrProjectManger.GetMainProject() != null)
            {
                isOpen = true;
            }

            return isOpen;
        }

        /// <summary>
        /// Accessor function for the ES2RT service, so we can start the checker.
        /// </summary>
        internal IEs2rtService ES2RT
        {
            get
            {
                // Looks in the global context first, then in the main project's context, and
                // caches the first service found; while neither has one, each access repeats both
                // lookups.
                if (_ES2RTService == null)
                {
                    // We use the global service now, since the ES2RTSnapIn registers itself as a global service an not a local one.
                    _ES2RTService = Context.GetService(typeof(IEs2rtService)) as IEs2rtService;
                    if (_ES2RTService == null)
                    {
                        // Check in project context.
                        IProjectManager pm = ((IManagerHost)UtahApplication.ManagerContext.GetService(typeof(IManagerHost)))[TypeResolver.Project] as IProjectManager;
                        if (pm != null)
                        {
                            IHmiProject hmiProject = pm.GetMainProject() as IHmiProject;
                            if (hmiProject != null)
                            {
                                IContext ctx = hmiProject.ProjectContext;
                                if (ctx != null)
                                {
                                    _ES2RTService = ctx.GetService(typeof(IEs2rtService)) as IEs2rtService;
                                }
                            }
                        }
                    }
                }
                return _ES2RTService;
            }
        }

        #endregion Toolbar

        #region Options

        /// <summary>
        /// Open the settings dialog window so the user can select a device and its transfer settings.
        /// </summary>
        public void SettingsDialog()
        {
            // The OK button is relabelled with the transfer text and Close with the OK text, so
            // confirming starts a transfer while Close only dismisses.
            using (SimpleDialog deviceListDlg = new SimpleDialog())
            {
                IDialog dlg = deviceListDlg;
                deviceListDlg.FormBorderStyle = (FormBorderStyle.FixedSingle);
                dlg.ForceMinSize = new Size(960, 200);
                DeviceList deviceList = new DeviceList(Context);
                deviceList.DecorationType = global::Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorType.Group;
                deviceList.DecorationStyle = global::Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorStyle.Sunken;
                dlg.Add(deviceList);
                dlg.Style = DialogStyle.User;
                dlg.Buttons = DialogButtons.OK | DialogButtons.Cancel | DialogButtons.Close;
                System.Resources.ResourceManager resMgr = new System.Resources.ResourceManager(typeof(TransferSnapIn));
                string sButton = resMgr.GetString("ButtonTextTransfer");
                dlg.SetButtonText(DialogButtons.OK, sButton);
                sButton = resMgr.GetString("ButtonTextOK");
                dlg.SetButtonText(DialogButtons.Close, sButton);
                dlg.SetButtonSize(Size.Empty);

                string title = resMgr.GetString("TransferDialogTitle");
                dlg.Title = title;

                IManagerHost managerHost = null;
                IContext projectContext = ProjectContext;
                if (projectContext != null)
                {
                    managerHost = projectContext.GetService(typeof(IManagerHost)) as IManagerHost;
                }

                if (managerHost != null)
                {
                    IHmiObjectManagerDataAccess hmiObjectManagerDataAccess = managerHost[TypeResolver.Device] as IHmiObjectManagerDataAccess;
                    // Devices are listed only when a device type service exists; each listed
                    // device must pass DeviceIsOfCompilableVersion.
                    if (hmiObjectManagerDataAccess != null && Context.GetService(typeof(IDeviceTypeService)) is IDeviceTypeService)
                    {
                        IEnumerable list = DAHelper.LoadObjects(hmiObjectManagerDataAccess, Selector.Create((String)null, "Name ASC"), true);

                        foreach (IHmiDevice hmiDevice in list)
                        {
                            if (hmiDevice != null)
                            {
                                if (DeviceIsOfCompilableVersion(hmiDevice))
                                {
                                    deviceList.AddDevice(hmiDevice);
                                }
                            }
                        }
                    }

                    // The device owning the current focus selection is preselected when there is
                    // one.
                    IHmiDevice device = GetCurrentDevice();
                    if (device != null)
                    {
                        deviceList.SetSelectedDevice(device);
                    }
                }

                DialogResult result = dlg.Show();

                // The dialog and list are disposed before the transfer starts, so no dialog is
                // left open while it runs.
                if (dlg is IDisposable)
                    ((IDisposable)dlg).Dispose();

                if (null != deviceList)
                    deviceList.Dispose();

                // Transfer(null) sends every device marked GoOnline, not only the device selected
                // in the list.
                if (result == DialogResult.OK)
                {
                    Transfer(null);
                }
            }
        }

        /// <summary>
        /// A device qualifies if its type is the newest version; an older type qualifies only if
        /// both compile-as-version and transfer-as-version properties are boxed true. Without a
        /// device type service the answer is false.
        /// </summary>
        private bool DeviceIsOfCompilableVersion(IHmiDevice curDevice)
        {
            IDeviceTypeService dtSvc = Context.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
            if (dtSvc != null)
            {
                if (dtSvc.IsNewestDeviceTypeVersion(curDevice.GetDeviceType()))
                {
                    return true;
                }
                else
                {
                    IPropertyAccess iDevice = curDevice as IPropertyAccess;
                    if (iDevice != null)
                    {
                        PropertyResults results;
                        // true.Equals gives false for null or non-bool property values, so a
                        // missing property counts as unsupported.
                        if (true.Equals(iDevice.GetProperty("ES2RT_SupportsCompileAsVersion", out results)))
                        {
                            if (true.Equals(iDevice.GetProperty("Transfer_SupportsTransferAsVersion", out results)))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Build / Update the array list with the set of known devices, based on:
        /// 1. if a device is selected in the Project Tree, use it.
        /// 2. if no specific device is selected, use all the devices in the project that have GoOnline true.
        /// </summary>
        /// <param name="givenDevice">The specific device given to transfer</param>
        private ArrayList PrepareDevices(IHmiDevice givenDevice)
        {
            // With no device given, every device with GoOnline is taken without a compilability
            // check; a given device is taken only if its type is valid and compilable. Otherwise
            // the list is empty, and Transfer reports that.
            ArrayList projectDevices = new ArrayList();

            IManagerHost managerHost = null;
            IContext projectContext = ProjectContext;
            if (projectContext != null)
            {
                managerHost = projectContext.GetService(typeof(IManagerHost)) as IManagerHost;
            }

            if (givenDevice == null)    // then use all devices in the project with GoOnline
            {
                if (managerHost != null)
                {
                    IHmiObjectManagerDataAccess hmiObjectManagerDataAccess = managerHost[TypeResolver.Device] as IHmiObjectManagerDataAccess;
                    if (hmiObjectManagerDataAccess != null)
                    {
                        IEnumerable list = DAHelper.LoadObjects(hmiObjectManagerDataAccess, Selector.Create((String)null, "Name ASC"), true);

                        foreach (IHmiDevice hmiDevice in list)
                        {
                            if (hmiDevice != null)
                            {
                                if (hmiDevice.GoOnline)
                                    projectDevices.Add(hmiDevice);
                            }
                        }
                    }
                }
            }
            else    // use the specific device given to transfer
            {
                if (givenDevice.IsDeviceTypeValid() && DeviceIsOfCompilableVersion(givenDevice))
                {
                    projectDevices.Add(givenDevice);
                }
            }

            return projectDevices;
        }

        /// <summary>
        /// Check if a given string array contains a given string, ignoring case during comparison
        /// </summary>
        /// <param name="array">String array to check for the given string</param>
        /// <param name="toFind">A string to look up in the given array</param>
        /// <returns>True / False</returns>
        private bool ArrayContains(string[] array, string toFind)
        {
            // Null array or null search text give false; otherwise each element is compared after
            // invariant lower-casing.
            if (array == null) { return false; }
            if (toFind == null) { return false; }
            string toFindLowerard = toFind.ToLowerInvariant();
            foreach (string s in array)
            {
                if (s.ToLowerInvariant() == toFindLowerard)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check that the device's connection settings will support a download using the existing ES transfer plug-ins
        /// </summary>
        /// <param name="device">The device to check</param>
        /// <returns>True / False</returns>
        private bool CheckCommunicationSettings(IHmiDevice device)
        {
            // A non-empty Parameter4 marks a file transfer, which is accepted with no further
            // checks. Otherwise the interface type must map to a name listed in the type's
            // Transfer_ESInterfaces, and Ethernet modes also need a valid host name.
            if (device == null) { return false; }

            IDeviceTypeService dtSvc = Context.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
            if (dtSvc == null) { return false; }

            DeviceInterfaceInfo di = device.DeviceInterface;
            string devMode = di.InterfaceType;

            bool bFileTransfer = !string.IsNullOrEmpty(di.Parameter4);
            if (!bFileTransfer)
            {
                bool bCommSettingsAreOk = false;
                bool bIsEthernet = false;

                IPropertyAccess iPropAccess = dtSvc.GetDeviceTypeProxy(device.GetDeviceType());
                if (iPropAccess != null)
                {
                    PropertyResults getPropertyResults;
                    // A missing property leaves the array null, and ArrayContains then rejects
                    // every mode.
                    string[] esInterfaces = (string[])iPropAccess.GetProperty("Transfer_ESInterfaces", out getPropertyResults);
                    switch (devMode)
                    {
                        // The switch on devMode is case-sensitive, while the interface name is
                        // matched case-insensitively; for example SERIAL_VIAUSB-PPICABLE_ passes
                        // only if the list holds serialviausbppi in any case. Unknown modes leave
                        // the result false.
                        case DEVICEMODEUSBSERIAL:
                            bCommSettingsAreOk = ArrayContains(esInterfaces, "serialviausbppi"); break;
                        case DEVICEMODEUSBSTICK:
                            bCommSettingsAreOk = ArrayContains(esInterfaces, "usb-stick"); break;
                        case DEVICEMODESERIALPPI:
                            bCommSettingsAreOk = ArrayContains(esInterfaces, "serialviaserialppi"); break;
                        case DEVICEMODESERIAL:
                            bCommSettingsAreOk = ArrayContains(esInterfaces, "serial"); break;
                        case DEVICEMODEMPI:
                            bCommSettingsAreOk = ArrayContains(esInterfaces, "mpi/dp"); break;
                        case DEVICEMODEETHERNET:
                            bCommSettingsAreOk = ArrayContains(esInterfaces, "ethernet"); bIsEthernet = true; break;
                        case DEVICEMODES7ETHERNET:
                            bCommSettingsAreOk = ArrayContains(esInterfaces, "s7ethernet"); bIsEthernet = true; break;
                        case DEVICEMODEUSB:
                            bCommSettingsAreOk = ArrayContains(esInterfaces, "usb"); break;
                        case DEVICEMODEHTTP:
                            bCommSettingsAreOk = ArrayContains(esInterfaces, "http"); break;
                        case DEVICEMODEFILE:
                            bCommSettingsAreOk = ArrayContains(esInterfaces, "file"); break;
                    }
                    if (!bFileTransfer)
                    {
                        if (!bCommSettingsAreOk || (bIsEthernet && !IsIpAddressValid(device)))
                        {
                            return false;
                        }
                    }
                }
                else { return false; }
            }
            return true;
        }

        /// <summary>
        /// Show a dialog to allow adjustment of the device's connection settings
        /// </summary>
        /// <param name="device">The device to adjust</param>
        /// <returns>True to continue, False if 'Cancel' pressed on the dialog</returns>
        private bool ShowDownloadSettingsDialog(IHmiDevice device)
        {
            // OK writes the edited settings back through GetCommunicationSettings and returns
            // true; Cancel returns false, and PrepareTransfer then stops the whole preparation.
            bool bShowDownloadSettingsDialog = false;

            using (SimpleDialog communicationSettingsDlg = new SimpleDialog())
            {
                IDialog dlg = communicationSettingsDlg;
                communicationSettingsDlg.FormBorderStyle = (FormBorderStyle.FixedSingle);
                dlg.ForceMinSize = new Size(736, 200);

                DeviceCommunicationControl devCommunicationsControl = new DeviceCommunicationControl();

                devCommunicationsControl.InitDeviceCommunicationControl(Context, device, false, true, false);

                // Load the current database settings.
                if (device != null)
                {
                    devCommunicationsControl.ShowDeviceCommunicationControl(device);
                }

                devCommunicationsControl.DecorationType = global::Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorType.Group;
                devCommunicationsControl.DecorationStyle = global::Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorStyle.Sunken;

                dlg.Add(devCommunicationsControl);
                dlg.Style = DialogStyle.User;
                dlg.Buttons = DialogButtons.Cancel | DialogButtons.OK;

                System.Resources.ResourceManager resMgr = new System.Resources.ResourceManager(typeof(TransferSnapIn));
                string title = resMgr.GetString("TransferSettingsDialogTitle");
                dlg.Title = title;

                if (dlg.Show() == DialogResult.OK)
                {
                    devCommunicationsControl.GetCommunicationSettings();
                    bShowDownloadSettingsDialog = true;
                }

                ((IDisposable)devCommunicationsControl).Dispose();
            }
            return bShowDownloadSettingsDialog;
        }

        /// <summary>
        /// Before compiling and transferring, the system performs a consistency check.
        /// </summary>
        /// <param name="showSettingsDialogIfNeeded">Show a settings adjustment dialog, when invalid settings found for the device</param>
        /// <returns>True / False: If false, stop the transfer process; else continue</returns>
        private bool PrepareTransfer(bool showSettingsDialogIfNeeded)
        {
            // Works in two passes. The first checks settings, packages file-mode projects and
            // generates project characteristics per device, then three checks run over all
            // devices. The second pass resolves replacement device types and queues each device
            // for compiling.
            bool canContinue = true;

            // Reset this flag on each new transfer
            bEnableBackTransfer = false;

            System.Resources.ResourceManager resMgr = new System.Resources.ResourceManager(typeof(TransferSnapIn));
            string title = resMgr.GetString("TransferProgressTitle");

            // Clearing all four queues stops entries from an earlier cancelled or failed run from
            // being processed.
            transferQueue.Clear();
            compileQueue.Clear();
            resetDeviceQueue.Clear();
            downloadDateQueue.Clear();

            ErrorService.ShowOutputWindow();

            // Used as a set keyed by device name, so each failing name is listed once.
            Dictionary<string, string> communicationSettingsAreInvalid = new Dictionary<string, string>();
            // Perform preparation steps for transfer
            foreach (IHmiDevice device in projectDevices)
            {
                // Check communication settings of the device.
                if (showSettingsDialogIfNeeded && (!ShowDownloadSettingsDialog(device)))
                {
                    return false;
                }
                if (!CheckCommunicationSettings(device))
                {
                    communicationSettingsAreInvalid[device.Name] = null;
                }

                DeviceInterfaceInfo di = device.DeviceInterface;
                // A Parameter3 containing DOWNLOAD_FILE marks a file-mode download, which needs
                // the packaged project source.
                if (di.Parameter3.IndexOf("DOWNLOAD_FILE") > -1)
                {
                    // Turn on the transferback if some devices need to be transfered in file mode
                    bEnableBackTransfer = true;

                    string transferFile = string.Empty;
                    // On failure the partially written package is deleted; if project compression
                    // already failed, the path is empty and File.Exists is false.
                    if (!PrepareProjectFile(device, out transferFile))  // Packages the project source
                    {
                        if (File.Exists(transferFile))
                        {
                            File.Delete(transferFile);
                        }
                        return false;
                    }
                    FileInfo sourceFile = new FileInfo(transferFile);
                    // A limit of 0 comes back when the property cannot be read, and then any
                    // package with content fails the size check.
                    int limit = GetProjectSourceFileSizeLimit(device);  // Gets the current device's file size limit
                    if (!sourceFile.Exists)
                    {
                        MultiLanguageString errorMessage = new MultiLanguageString("ProjectFileCompressFailed", typeof(TransferSnapIn));
                        ErrorService.AddMessage(this, OutputChannels.Output, currentCategory, MessageLevels.Error, errorMessage, null, null, null, this, null);
                        return false;
                    }
                    if (sourceFile.Length > limit)  // Checks whether the packaged project source exceeds the size limit
                    {
                        // Both divisions are done in double. A 3670016-byte package and a
                        // 2097152-byte limit give "3.50" and "2".
                        string packageSize = ((double)(sourceFile.Length / BYTES_TO_MB)).ToString("f2");    // File.Length returns the length in bytes
                        string sizeLimit = ((double)(limit / BYTES_TO_MB)).ToString("f0");
                        MultiLanguageString errorMessage = new MultiLanguageString("ProjectFileTooLarge", typeof(TransferSnapIn), packageSize, sizeLimit);
                        ErrorService.AddMessage(this, OutputChannels.Output, currentCategory, MessageLevels.Error, errorMessage, null, null, null, this, null);
                        return false;
                    }
                }

                IAppTransferManager aManager = UtahApplication.ManagerContext.GetService(typeof(IAppTransferManager)) as IAppTransferManager;
                // The image path is requested with the key DEVICE= plus the type's internal
                // version and name; transferService is replaced each iteration, so afterwards it
                // belongs to the last device.
                string transferImagePath = aManager.GetImagePath("DEVICE=" + device.GetDeviceTypeInfo().InternalVersionAndName);
                transferService = TransferServiceExtensions.GetTransferService(Context, device.GetDeviceTypeInfo().DeviceType);
                transferService.GenerateProjectCharacteristics(device, transferImagePath);
            }
            // Invalid device names are joined with a comma and line break, so devices A and B give
            // "A," and "B" on two lines; iType 4 shows an OK box.
            if (communicationSettingsAreInvalid.Count > 0)
            {
                StringBuilder bu = new StringBuilder();
                foreach (string s in communicationSettingsAreInvalid.Keys)
                {
                    if (bu.Length > 0) { bu.AppendLine(","); }
                    bu.Append(s);
                }
                MultiLanguageString mls = new MultiLanguageString("InvalidTransferSettingsForDevices", typeof(TransferSnapIn), bu.ToString());
                MultiLanguageString caption = new MultiLanguageString("TransferToDeviceCaption", typeof(TransferSnapIn));
                TransferMessageBox(mls, caption.ToString(), 0, 4, 4);
                return false;
            }
            // A non-empty result means two Ethernet devices share an address, and the run stops so
            // the user can change the settings.
            string dupIpAddresses = CheckForMultipleAddresses(projectDevices);
            if (!string.IsNullOrEmpty(dupIpAddresses))
            {
                MultiLanguageString mls = new MultiLanguageString("MultipleUsedIpAddresses", typeof(TransferSnapIn), dupIpAddresses);
                MultiLanguageString mls2 = new MultiLanguageString("TransferToDeviceCaption", typeof(TransferSnapIn));
                TransferMessageBox(mls, mls2.ToString(), 0, 4, 4);
                // Then, return false, to let the user fix the settings.
                return false;
            }
            if (!CheckForDeviceAlias())
            {
                return false;
            }

            // The progress dialog is opened only when there are devices to queue.
            if (projectDevices.Count > 0)
            {
                InitializeProgress(title, 100, true);
            }

            foreach (IHmiDevice device in projectDevices)
            {
                bool doCompile = false;
                bool deviceNotReplaced = false;

                Type originalDeviceType = device.DeviceType;
                Type newDeviceType = null;

                //the device might indicate that it should be replaced by another device 
                while (device.DeviceType.ToString().IndexOf("TheWorld") > -1) //check whether device type is TheWorldDevice
                {
                    IEventManager eventManager = Context.GetService(typeof(IEventManager)) as IEventManager;
                    if (eventManager != null)
                    {
                        OnCreatingNewDeviceEventArgs args = new OnCreatingNewDeviceEventArgs(device.DeviceType);
                        eventManager["OnCreatingNewDevice"].Targets.Invoke(this, args);
                        if (args.NewDeviceType != null)
                        {
                            // assign new device type
                            newDeviceType = args.NewDeviceType;
                            device.DeviceType = newDeviceType; // If we don't do this, the transfer code might look at the device type TheWorldDevice, that is not present in the project Device_Types and there will be an exception
                        }
                        else
                        {
                            deviceNotReplaced = true;
                            break;
                        }
                    }
                }

                // A replaced type always forces a compile, and the entry is also queued for
                // restoring its original type at the end.
                if (newDeviceType != null && originalDeviceType != newDeviceType)
                {
                    doCompile = true;
                }
                if (deviceNotReplaced)
                {
                    canContinue = false;
                }
                else
                {
                    // For devices that were not replaced, doCompile becomes true whenever a
                    // transfer service is available. So when this method returns true, every
                    // queued entry is marked for compiling.
                    if (!doCompile)
                    {
                        if (transferService == null)
                        {
                            transferService = Context.GetService(typeof(ITransferService)) as ITransferService;
                        }
                        if (transferService != null)
                        {
                            // check device type consistence
                            try
                            {
                                string activity = resMgr.GetString("ActivityCheckConsistence");
                                UpdateProgress(activity, 10);
                                doCompile = true;
                            }
                            catch (Exception ex)
                            {
                                MultiLanguageString mls = new MultiLanguageString("ConsistencyCheckFailed", typeof(TransferSnapIn));
                                ErrorService.AddMessage(this, OutputChannels.OutputWithNavigation, currentCategory, MessageLevels.Error, mls, null, ex, null, device);
                                canContinue = false;
                            }
                        }
                        else
                        {
                            MultiLanguageString mls = new MultiLanguageString("ErrorTransferServiceNotLoaded", typeof(TransferSnapIn));
                            ErrorService.AddMessage(this, OutputChannels.OutputWithNavigation, currentCategory, MessageLevels.Error, mls, null, null, null, device);
                            canContinue = false;
                        }
                    }

                    // CompileSucceeded false here means the device still needs a compile;
                    // WorkOnCompileQueue reads it that way.
                    TransferStatusEntry entry = new TransferStatusEntry();
                    entry.Device = device;
                    entry.OriginalDeviceType = originalDeviceType;
                    if (doCompile)
                    {
                        entry.CompileSucceeded = false;
                    }
                    else
                    {
                        entry.CompileSucceeded = true;
                    }
                    compileQueue.Enqueue(entry);

                    if (newDeviceType != null && originalDeviceType != newDeviceType)
                    {
                        resetDeviceQueue.Enqueue(entry);
                    }
                }
            }

            // Devices that could not be replaced are not queued, but the other devices stay in the
            // compile queue even when the result is false; Transfer then does not start the queue.
            return canContinue;
        }



        /// <summary>
        /// Packages the project source to a zip file, for downloading into the device
        /// </summary>
        /// <param name="device">The device object</param>
        /// <param name="zipPath">The zip file path</param>
        /// <returns></returns>
        private bool PrepareProjectFile(IHmiDevice device, out string zipPath)
        {
            // The project is compressed and saved before any path is computed; if that fails,
            // zipPath stays empty and the result is false.
            zipPath = string.Empty;
            System.Resources.ResourceManager resMgr = new System.Resources.ResourceManager(typeof(TransferSnapIn));
            string title = resMgr.GetString("TransferProgressTitle");

            ProjectSnapIn projectSnapIn = (UtahApplication.MainProjectContext.GetService(typeof(ISnapInHost)) as ISnapInHost)[TypeResolver.Project] as ProjectSnapIn;

            if (!projectSnapIn.CompressAndSaveProject())
            {
                return false;
            }

            IHmiProject hmiProj = Context.Project as IHmiProject;
            // With FilePath C:\P, FileName Plant and device HMI1, the package is
            // C:\P\Plant.HMI1.src; an existing file of that name is deleted first.
            zipPath = Path.Combine(hmiProj.FilePath, hmiProj.FileName + "." + device.Name + PROJECT_SOURCE_PACKAGE_EXT);
            string dbPath = string.Empty;
            try
            {
                // The progress dialog is opened without a cancel option while packaging.
                InitializeProgress(title, 100, false);
                UpdateProgress(resMgr.GetString("PackagingFilesText"), 0);

                if (File.Exists(zipPath))
                {
                    File.Delete(zipPath);
                }

                IAppTransferManager aManager = UtahApplication.ManagerContext.GetService(typeof(IAppTransferManager)) as IAppTransferManager;
                string backupDir = Path.Combine(hmiProj.FilePath, hmiProj.FileName);
                // The backup is written to FilePath\FileName plus the .bak extension, for example
                // C:\P\Plant.bak, which is zipped as the single entry Plant.bak.
                aManager.BackupDatabase(backupDir);   // Backup database in a file        
                UpdateProgress(resMgr.GetString("PackagingFilesText"), 90);
                dbPath = backupDir + DB_BACKUP_FILE_EXT;

                using (FileStream fileToZip = new FileStream(zipPath, FileMode.Create))
                {
                    using (ZipArchive archive = new ZipArchive(fileToZip, ZipArchiveMode.Create))
                    {
                        archive.CreateEntryFromFile(dbPath, Path.GetFileName(dbPath), CompressionLevel.Optimal);
                    }
                }
            }
            catch
            {
                // Exceptions propagate to the caller; the finally block still closes progress and
                // deletes the temporary .bak file.
                throw;
            }
            finally
            {
                CloseProgress();
                if (File.Exists(dbPath))
                {
                    File.Delete(dbPath);
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the size limit for the project source package, for the given device type
        /// </summary>
        /// <param name="device">The device to check</param>
        /// <returns>The limit, in bytes</returns>
        private int GetProjectSourceFileSizeLimit(IHmiDevice device)
        {
            // Limits are cached per device type name. A failed read is not cached and returns 0,
            // so it is retried on the next call.
            if (deviceProjectSourceFileSizeLimit == null)
            {
                deviceProjectSourceFileSizeLimit = new System.Collections.Hashtable();
            }
            if (deviceProjectSourceFileSizeLimit.ContainsKey(device.DeviceTypeName))
            {
                return (int)deviceProjectSourceFileSizeLimit[device.DeviceTypeName];
            }

            int sizeLimit = 0;

            if (device != null && device.DeviceType != null)
            {
                try
                {
                    if (UtahApplication.MainProjectContext != null)
                    {
                        IDeviceTypeService dtSvc = UtahApplication.ManagerContext.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
                        if (dtSvc != null)
                        {
                            IPropertyAccess iPropAccess = dtSvc.GetDeviceTypeProxy(device.DeviceType);
                            if (iPropAccess != null)
                            {
                                PropertyResults getPropertyResults;
                                object result = iPropAccess.GetProperty("Transfer_ProjectSourceFileSizeLimit", out getPropertyResults);
                                if (getPropertyResults == PropertyResults.Ok)
                                {
                                    // A value that is not a boxed int throws here and is swallowed
                                    // below, so the limit is 0.
                                    sizeLimit = (int)result;
                                    deviceProjectSourceFileSizeLimit[device.DeviceTypeName] = sizeLimit;
                                }
                            }
                        }
                    }
                }
                catch (OutOfMemoryException)
                {
                    // Out-of-memory is rethrown, while any other failure is ignored and leaves the
                    // limit at 0.
                    throw;
                }
                catch (Exception)
                {
                }
            }

            return sizeLimit;
        }
        // Work compile queue
        private void WorkOnCompileQueue()
        {
            // Entries that need no compile move straight to the transfer queue, and the method
            // recurses until it reaches one that needs compiling. That compile starts
            // asynchronously and the method returns; Es2RtFinished calls back in when it
            // completes.
            if (bCancelTransfer || compileQueue.Count == 0)
            {
                WorkOnTransferQueue();
            }
            else
            {
                TransferStatusEntry deviceEntry = (TransferStatusEntry)compileQueue.Dequeue();
                if (deviceEntry.CompileSucceeded)
                {
                    transferQueue.Enqueue(deviceEntry);
                    if (compileQueue.Count == 0)
                    {
                        WorkOnTransferQueue();
                    }
                    else
                    {
                        WorkOnCompileQueue();
                    }
                }
                else
                {
                    System.Resources.ResourceManager resMgr = new System.Resources.ResourceManager(typeof(TransferSnapIn));
                    // The progress bar is moved to step 2 while compiling.
                    UpdateProgress(resMgr.GetString("ActivityCompiling"), 2);

                    MultiLanguageString compilerStarting = new MultiLanguageString("StartCompiler", typeof(TransferSnapIn));
                    ErrorService.AddMessage(this, OutputChannels.Output, currentCategory, MessageLevels.Info, compilerStarting, null, null, null, deviceEntry.Device);
                    currentCompileObject = deviceEntry;
                    StartCompiler(deviceEntry.Device);
                }
            }
        }

        // Work transfer queue
        private void WorkOnTransferQueue()
        {
            // The end branch must set resetAllowed before ResetDeviceTypes, which otherwise
            // returns without restoring; dates are written next and FinishTransfer runs last. In
            // the other branch one device is started, and entries marked as failed compiles are
            // skipped by recursion.
            bCompilerRunning = false;

            if (bCancelTransfer || transferQueue.Count == 0)
            {
                if (bEnableBackTransfer)// To backup the current project for projects transferred by file
                {
                    IAppTransferManager aManager = UtahApplication.ManagerContext.GetService(typeof(IAppTransferManager)) as IAppTransferManager;
                    if (aManager != null)
                    {
                        aManager.SaveDatabase();
                    }
                }
                bTransferRunning = false;
                resetAllowed = true;
                ResetDeviceTypes();
                SetDownloadDates();
                FinishTransfer();
            }
            else
            {
                TransferStatusEntry deviceEntry = (TransferStatusEntry)transferQueue.Dequeue();
                if (deviceEntry.CompileSucceeded)
                {
                    currentTransferObject = deviceEntry;
                    DoTransfer(deviceEntry);
                }
                else
                {
                    WorkOnTransferQueue();
                }
            }
        }


        /// <summary>
        /// Does the actual transfer
        /// </summary>
        /// <param name="deviceEntry">Device entry to be transferred</param>
        private void DoTransfer(TransferStatusEntry deviceEntry)
        {
            // Runs one device: clear its attribute dictionary, log the start, and bind events to
            // that device's transfer service. If the version check allows a transfer, start it;
            // completion then arrives through TransferFinished. Any other outcome moves on to the
            // next device at once.
            System.Resources.ResourceManager resMgr = new System.Resources.ResourceManager(typeof(TransferSnapIn));
            IHmiDevice device = deviceEntry.Device;

            Dictionary<string, object> dictTransferAtrributes = (Dictionary<string, object>)device.RdfAttributeDic;
            if (dictTransferAtrributes != null)
            {
                dictTransferAtrributes.Clear();
            }

            MultiLanguageString starting = new MultiLanguageString("StartTransfer", typeof(TransferSnapIn), device.Name);
            ErrorService.AddMessage(this, OutputChannels.Output, currentCategory, MessageLevels.Info, starting, null, null, null, device);

            //Removes any previously added events
            DisconnectEvents();

            transferService = TransferServiceExtensions.GetTransferService(Context, device.GetDeviceTypeInfo().DeviceType);
            if (transferService != null)
            {

                try
                {
                    string sTitle = resMgr.GetString("TransferProgressTitle");
                    string sActivity = resMgr.GetString("ActivityCheckConsistence");
                    InitializeProgress(sTitle, 100);
                    UpdateProgress(sActivity, 10);
                    UpdateProgress(resMgr.GetString("ActivityCheckVersion"), 20);

                    MultiLanguageString checkVersion = new MultiLanguageString("ActivityCheckVersion", typeof(TransferSnapIn));
                    ErrorService.AddMessage(this, OutputChannels.Output, currentCategory, MessageLevels.Info, checkVersion, null, null, null, device);

                    // Binding here lets the version check report messages; the second
                    // ConnectEvents below does nothing while IsEventsBound is already true.
                    ConnectEvents();

                    if (transferService.CheckVersion(device) == TransferResults.TransferAllowed)
                    {
                        InitializeProgress(sTitle, 100);
                        UpdateProgress(resMgr.GetString("ActivityTransfer"), 1);
                        MultiLanguageString doTransfer = new MultiLanguageString("ActivityTransfer", typeof(TransferSnapIn));
                        ErrorService.AddMessage(this, OutputChannels.Output, currentCategory, MessageLevels.Info, doTransfer, null, null, null, device);
                        PreviousMessage = "";

                        ConnectEvents();
                        bTransferRunning = true;

                        // The image path stays empty when the application transfer service cannot
                        // be started.
                        string imagePath = string.Empty;
                        if (((IUtahServiceContainer)UtahApplication.ManagerContext).EnsureServiceStarted("Siemens.Welrator.Hmi.Utah.Transfer.AppTransferSnapIn"))
                        {
                            IAppTransferManager aManager = UtahApplication.ManagerContext.GetService(typeof(IAppTransferManager)) as IAppTransferManager;
                            imagePath = aManager.GetImagePath("DEVICE=" + device.GetDeviceTypeInfo().InternalVersionAndName);
                        }

                        if (transferService.Transfer(device, null, "PATH*" + ES2RT.TargetPathName + "|IMAGEPATH*" + imagePath) != TransferResults.TransferStarted)
                        {
                            bTransferRunning = false;
                            WorkOnTransferQueue();
                        }
                    }
                    else
                    {
                        // If no transfer is needed, the queue continues from here with the next
                        // device.
                        MultiLanguageString noNeed = new MultiLanguageString("TransferNotNeeded", typeof(TransferSnapIn));
                        ErrorService.AddMessage(this, OutputChannels.Output, currentCategory, MessageLevels.Info, noNeed, null, null, null, device);
                        ResetDeviceType(deviceEntry.Device, deviceEntry.OriginalDeviceType);
                        WorkOnTransferQueue();
                    }
                }
                catch (AggregateException ae) when (ae.InnerExceptions.Count > 0)
                {
                    ReadOnlyCollection<Exception> internalExceptions = ae.InnerExceptions;
                    Exception firstInternalException = internalExceptions[0];
                    if (firstInternalException is System.Net.Http.HttpRequestException ||
                        firstInternalException is System.Net.Sockets.SocketException)
                    {
                        MultiLanguageString failed = new MultiLanguageString("TransferFailed", typeof(TransferSnapIn));
                        ErrorService.AddMessage(this, OutputChannels.OutputWithNavigation, currentCategory, MessageLevels.Error, failed, null, firstInternalException, null, device);
                    }
                    else
                    {
                        MultiLanguageString failed = new MultiLanguageString("TransferFailed", typeof(TransferSnapIn));
                        ErrorService.AddMessage(this, OutputChannels.OutputWithNavigation, currentCategory, MessageLevels.Error, failed, null, ae, null, device);
                    }
                    ResetDeviceType(deviceEntry.Device, deviceEntry.OriginalDeviceType);
                    bTransferRunning = false;
                    WorkOnTransferQueue();
                }
                catch (Exception ex)
                {
                    MultiLanguageString failed = new MultiLanguageString("TransferFailed", typeof(TransferSnapIn));
                    ErrorService.AddMessage(this, OutputChannels.OutputWithNavigation, currentCategory, MessageLevels.Error, failed, null, ex, null, device);

                    // TransferFinished acts only while bTransferRunning is true, so the flag is
                    // set here to make it advance the queue.
                    bTransferRunning = true;
                    // When called on the UI thread, TransferFinished advances the queue before
                    // this entry's device type is restored below.
                    TransferFinished(false);
                    ResetDeviceType(deviceEntry.Device, deviceEntry.OriginalDeviceType);
                }
            }
            else
            {
                MultiLanguageString mls = new MultiLanguageString("ErrorTransferServiceNotLoaded", typeof(TransferSnapIn));
                ErrorService.AddMessage(this, OutputChannels.OutputWithNavigation, currentCategory, MessageLevels.Error, mls, null, null, null, device);
                ResetDeviceType(deviceEntry.Device, deviceEntry.OriginalDeviceType);
                WorkOnTransferQueue();
            }
        }

        /// <summary>
        /// Compiles and Transfers a device, see above on the parameter.
        /// </summary>
        /// <param name="givenDevice">the device to be transfered, if null then all devices defined in the projectTree are prepared</param>
        public void Transfer(IHmiDevice givenDevice)
        {
            // resetAllowed is cleared first so no type reset can run before this run's transfer
            // queue has finished.
            resetAllowed = false;

            CheckCategories();
            currentCategory = 2;
            ErrorService.ClearCategory(currentCategory);

            projectDevices = PrepareDevices(givenDevice);
            // An empty list gives DeviceNotGoOnline when a specific device was given and
            // NoDevicesForTransfer otherwise; iType 4 shows a plain OK box.
            if (projectDevices.Count == 0)
            {
                string mlsString = "NoDevicesForTransfer";
                if (givenDevice != null)
                {
                    mlsString = "DeviceNotGoOnline";
                }
                MultiLanguageString mls = new MultiLanguageString(mlsString, typeof(TransferSnapIn));
                MultiLanguageString caption = new MultiLanguageString("TransferToDeviceCaption", typeof(TransferSnapIn));
                TransferMessageBox(mls.ToString(), caption.ToString(), 0, 4, 4);
                return;
            }

            //Reset flags...
            bInTransfer = true;
            bTransferRunning = false;
            bCompilerRunning = false;
            bCancelTransfer = false;

            // Preparations for all devices
            if (PrepareTransfer((givenDevice != null)))
            { // true - show device settings dialog (if needed), false - do not
                // Clear the output window
                IEs2rtService es2rt = ES2RT;
                if (es2rt != null)
                {
                    es2rt.ClearOutput();
                }
                // Returns once the first asynchronous compile has started; the rest of the run is
                // driven by callbacks.
                WorkOnCompileQueue();
            }
            else
            {
                // If preparation fails, the progress dialog is closed and the in-transfer flag
                // is cleared here. The queues stay as they are.
                CloseProgress();
                bInTransfer = false;
            }
        }


        /// <summary>
        /// Callback for the transfer service message event
        /// </summary>
        /// <param name="sev"></param>
        /// <param name="message"></param>
        private void TransferMessage(MessageSeverity sev, String message)
        {
            // Empty messages are ignored. Calls from other threads are re-posted to the main form.
            // Consecutive identical texts are dropped, the text is shown as the progress activity,
            // and it is logged at the level matching its severity.
            if (message == null || message.Length == 0)
            {
                return;
            }

            if (mainForm != null && mainForm.InvokeRequired)
            {
                TransferMessageDelegate tmd = new TransferMessageDelegate(TransferMessage);
                mainForm.BeginInvoke(tmd, sev, message);
            }
            else
            {
                if (message == PreviousMessage)
                {
                    return;
                }
                PreviousMessage = message;
                if (bProgressOpen)
                {
                    UpdateProgress(message, 0);
                }
                if (sev == MessageSeverity.Error)
                {
                    ErrorService.AddMessage(this, OutputChannels.Output, currentCategory, MessageLevels.Error, message, null, null, null, null);
                }
                else if (sev == MessageSeverity.Warning)
                {
                    ErrorService.AddMessage(this, OutputChannels.Output, currentCategory, MessageLevels.Warning, message, null, null, null, null);
                }
                else
                {
                    ErrorService.AddMessage(this, OutputChannels.Output, currentCategory, MessageLevels.Info, message, null, null, null, null);
                }
            }
        }

        /// <summary>
        /// Transfer service status event, connected with the single devices progress bars
        /// </summary>
        /// <param name="percent">progress status</param>
        private void TransferStatus(int percent)
        {
            // Also subscribed to the compiler status event. The percentage is stored in
            // currentSteps before UpdateProgress, so the comparison there against currentSteps is
            // false for this call.
            if (mainForm.InvokeRequired)
            {
                TransferStatusDelegate tsd = new TransferStatusDelegate(TransferStatus);
                mainForm.BeginInvoke(tsd, percent);
            }
            else
            {
                currentSteps = percent;
                if (bProgressOpen)
                {
                    UpdateProgress(currentProgressActivity, percent);
                }
            }
        }


        /// <summary>
        /// Transfer service finished event, next transfer in line can be done afterwards
        /// </summary>
        /// <param name="success">flag showing if last transfer succeeded</param>
        private void TransferFinished(bool success)
        {
            // Only the first finished event of a running transfer counts. On success the device
            // and the current time are queued, and the date is applied later by SetDownloadDates;
            // then the next device is started.
            if (mainForm.InvokeRequired)
            {
                TransferFinishedDelegate tdd = new TransferFinishedDelegate(TransferFinished);
                mainForm.BeginInvoke(tdd, success);
            }
            else
            {
                if (bTransferRunning)
                {
                    bTransferRunning = false;

                    if ((success) && (currentTransferObject != null) && (currentTransferObject.Device != null))
                    {
                        TransferStatusEntry dateEntry = new TransferStatusEntry();
                        dateEntry.Device = currentTransferObject.Device;
                        dateEntry.DateLastDownload = DateTime.Now;
                        downloadDateQueue.Enqueue(dateEntry);
                    }

                    WorkOnTransferQueue();
                }
            }
        }

        /// <summary>
        /// Callback handed to AskForOSUpdate: it rebinds the events and continues with the next
        /// device in the transfer queue.
        /// </summary>
        private void ContinueTransfer()
        {
            ConnectEvents();
            bTransferRunning = false;
            WorkOnTransferQueue();
        }

        /// <summary>
        /// Checks for duplicated device aliases, aliases are used on usb stick transfers, and they must be unique
        /// </summary>
        private bool CheckForDeviceAlias()
        {
            // Only USB stick devices are checked, and their alias is taken from Parameter2. Every
            // alias must match the pattern (at least one letter, digit or underscore), and an
            // empty or null alias fails it; devices with a failing alias are named and the run
            // stops. Otherwise aliases are grouped, and the comparison is case-sensitive, so a1
            // and A1 do not collide.
            List<Tuple<string, string>> deviceListByAlias = new List<Tuple<string, string>>(); // Item1=Alias, Item2=DeviceName
            List<string> providedDupeAliases = new List<string>();
            foreach (IHmiDevice d in projectDevices)
            {
                DeviceInterfaceInfo di = d.DeviceInterface;
                if (di.InterfaceType.ToLowerInvariant() == DEVICEMODEUSBSTICK.ToLowerInvariant())
                {
                    string alias = di.Parameter2?.ToString();
                    if (!System.Text.RegularExpressions.Regex.IsMatch(alias ?? string.Empty, "^[0-9a-zA-Z_]{1,}$"))
                    {
                        providedDupeAliases.Add(d.Name);
                    }
                    deviceListByAlias.Add(new Tuple<string, string>(alias, d.Name));
                }
            }
            if (providedDupeAliases.Count > 0)
            {
                MultiLanguageString wrongAliasMsg = new MultiLanguageString(
                    "InvalidDeviceAlias",
                    typeof(TransferSnapIn),
                    string.Join("\n", providedDupeAliases.ToArray()));
                MultiLanguageString caption = new MultiLanguageString("TransferToDeviceCaption", typeof(TransferSnapIn));
                TransferMessageBox(wrongAliasMsg, caption.ToString(), 0, 4, 4);
                return false;
            }
            else
            {
                System.Collections.Generic.List<IGrouping<string, Tuple<string, string>>> ans =
                    deviceListByAlias
                    .GroupBy(x => x.Item1)
                    .Where(x => x.Count() > 1).ToList();
                if (ans.Count > 0)
                {
                    StringBuilder setOfDupes = new StringBuilder();
                    foreach (IGrouping<string, Tuple<string, string>> dupeSet in ans)
                    {
                        // Devices HMI1 and HMI2 sharing one alias give the line [HMI1, HMI2]; each
                        // duplicate group starts on a new line.
                        setOfDupes.Append($"\n[{string.Join(", ", dupeSet.Select(x => x.Item2).ToArray())}]");
                    }

                    MultiLanguageString wrongAliasMsg = new MultiLanguageString(
                        "RepeatedDeviceAlias",
                        typeof(TransferSnapIn),
                        setOfDupes.ToString());
                    MultiLanguageString caption = new MultiLanguageString("TransferToDeviceCaption", typeof(TransferSnapIn));
                    TransferMessageBox(wrongAliasMsg, caption.ToString(), 0, 4, 4);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Shows a message boxs and makes at the same time a safecheck if we are running in the mainThread
        /// </summary>
        /// <param name="message">Message displayed in the messagebox</param>
        /// <param name="caption">Caption of the messagebox</param>
        /// <returns></returns>
        public int TransferMessageBox(string message, string caption, int lastError, int iType, int iDefaultButton)
        {
            // Wraps the plain text in a MultiLanguageString and uses the same logic as the private
            // overload.
            return TransferMessageBox(new MultiLanguageString(message), caption, lastError, iType, iDefaultButton);
        }

        private int TransferMessageBox(MultiLanguageString message, string caption, int lastError, int iType, int iDefaultButton)
        {
            // iDefaultButton is returned unchanged for the second special error code, when no
            // error UI service exists, and for dialog results the switch does not list.
            int result = iDefaultButton;

            if (lastError == 50659328)
            {
                // For this error code the choice is delegated to AskForOSUpdate, with
                // ContinueTransfer as the callback to resume. A result of 1 ends the run state:
                // the in-transfer flag is cleared, events are unbound and progress is closed.
                // Either way the device is listed for the report at the end; currentTransferObject
                // must be set.
                result = AppTransferSnapIn.AskForOSUpdate(Context, mainForm, this, this.currentTransferObject.Device, new ContinueTransferEventHandler(ContinueTransfer));
                if (result == 1)
                {
                    bInTransfer = false;
                    DisconnectEvents();
                    CloseProgress();
                }
                if (m_devicesThatStillNeedTransfer == null) { m_devicesThatStillNeedTransfer = new List<string>(); }
                m_devicesThatStillNeedTransfer.Add(this.currentTransferObject.Device.Name);
            }
            else if (lastError == 51118080)
            {
                if (m_devicesThatStillNeedTransfer == null) { m_devicesThatStillNeedTransfer = new List<string>(); }
                m_devicesThatStillNeedTransfer.Add(this.currentTransferObject.Device.Name);
            }
            else
            {
                // iType is a bit mask: 1=Yes, 2=No, 4=OK, 8=Cancel, 16=Retry, 32=error level.
                // Checks run in order and the first match wins. The YesNo branch excludes 8,
                // so 1|2|8 shows YesNoCancel.
                // Example: iType 12 (4|8) gives OKCancel; iType 8 on its own gives an OK box whose
                // OK is reported back as 8.
                bool doRetry = false;
                MessageBoxButtons mBoxButtons = MessageBoxButtons.OK;
                if ((iType & 4) > 0 && ((iType & 8) > 0))
                {
                    mBoxButtons = MessageBoxButtons.OKCancel;
                }
                else if ((iType & 1) > 0 && ((iType & 2) > 0) && ((iType & 8) == 0))
                {
                    mBoxButtons = MessageBoxButtons.YesNo;
                }
                else if ((iType & 1) > 0 && ((iType & 2) > 0) && ((iType & 8) > 0))
                {
                    mBoxButtons = MessageBoxButtons.YesNoCancel;
                }
                else if ((iType & 16) > 0 && ((iType & 8) > 0))
                {
                    mBoxButtons = MessageBoxButtons.RetryCancel;
                }
                else if ((iType & 4) > 0)
                {
                    mBoxButtons = MessageBoxButtons.OK;
                }
                else if ((iType & 8) > 0)
                {
                    doRetry = true;
                }

                // Bit 32 selects the error level, but it is used only for OK boxes; every other
                // box is shown at Question level.
                UIErrorServiceLevel errLevel = UIErrorServiceLevel.Info;
                MessageLevels msgLevel = MessageLevels.Info;
                if ((iType & 32) > 0)
                {
                    errLevel = UIErrorServiceLevel.Error;
                    msgLevel = MessageLevels.Error;
                }
                // Plain OK messages are also written to the output window, so they stay visible
                // after the box closes.
                if (mBoxButtons == MessageBoxButtons.OK)
                {
                    ErrorService.AddMessage(this, OutputChannels.Output, currentCategory, msgLevel, message, (string)null, (string)null);
                }



                IUIErrorService es = Context.GetService(typeof(IUIErrorService)) as IUIErrorService;
                if (es != null)
                {
                    DialogResult dlgRes = es.DisplayErrorMessage(mainForm, mBoxButtons,
                        (mBoxButtons == MessageBoxButtons.OK) ? errLevel : UIErrorServiceLevel.Question,
                        caption, message.ToString());
                    if ((dlgRes == DialogResult.OK) & doRetry)
                    {
                        result = 8;
                    }
                    else
                    {
                        switch (dlgRes)
                        {
                            case DialogResult.OK:
                                result = 4;
                                break;
                            case DialogResult.Cancel:
                                result = 8;
                                break;
                            case DialogResult.Retry:
                                result = 16;
                                break;
                            case DialogResult.Yes:
                                result = 1;
                                break;
                            case DialogResult.No:
                                result = 2;
                                break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Show a dialog to request a user input. Used for communications which require the additional input of: password, etc.
        /// </summary>
        /// <param name="message">Dialog request (instructions on what string the user should type)</param>
        /// <param name="caption">Dialog caption</param>
        /// <returns>Returns the user's input string</returns>
        public string TransferInput(string message, string caption)
        {
            // Closes the progress dialog, asks for text in a masked input control, then reopens
            // progress. OK returns the typed text and stores it in httpPassword; Cancel returns
            // the marker #CANCELED# for the caller to test.
            string input = "";
            using (SimpleDialog dlg = new SimpleDialog())
            {
                IDialog dialog = dlg;
                if (dialog != null)
                {
                    using (ProAuthorizeControl passwordControl = new ProAuthorizeControl(Context))
                    {
                        passwordControl.DecorationType = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorType.Group;
                        passwordControl.DecorationStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorStyle.Sunken;

                        dialog.Add(passwordControl);
                        dialog.Style = DialogStyle.User;
                        dialog.Buttons = DialogButtons.Cancel | DialogButtons.OK;
                        dialog.ChangedDialogBorderStyle(FormBorderStyle.FixedDialog);
                        dialog.Title = caption;
                        passwordControl.Message = message;
                        passwordControl.PasswordChar = '*';

                        System.Resources.ResourceManager resMgr = new System.Resources.ResourceManager(typeof(TransferSnapIn));
                        string title = resMgr.GetString("TransferProgressTitle");
                        int allSteps = 100;
                        int currStep = 0;
                        string saveMsg = "";

                        // Without saved start arguments, progress reopens with the resource title,
                        // 100 steps, step 0 and an empty message.
                        if (progressBarStartArgs != null)
                        {
                            //Save it before calling close
                            title = currentProgressTitle;
                            allSteps = progressBarStartArgs.AllSteps;
                            currStep = progressBarStartArgs.CurrentStep;
                            saveMsg = progressBarStartArgs.SaveMessage;
                        }

                        //Hackaround for not working simultaneously multiple wpf (progressbar) and winforms (Datadialog) dialogs....
                        bool wasInTransfer = bInTransfer;
                        CloseProgress();

                        if (dialog.Show() == DialogResult.OK)
                        {
                            input = passwordControl.Input;
                            httpPassword = input;
                        }
                        else
                        {
                            input = "#CANCELED#";
                        }

                        // CloseProgress also clears bInTransfer, so it is set back to its saved
                        // value after progress is reopened.
                        InitializeProgress(title, allSteps, true);
                        UpdateProgress(saveMsg, currStep);
                        bInTransfer = wasInTransfer;
                    }
                }
            }
            return input;
        }

        /// <summary>
        /// Changes the cancel button only while the progress dialog is open.
        /// </summary>
        private void TransferEnableCancel(bool enable)
        {
            if (bProgressOpen)
            {
                if (currentProgressDialog != null)
                {
                    currentProgressDialog.EnableCancel = enable;
                }
            }
        }

        /// <summary>
        /// Check for categories and register if necessary
        /// </summary>
        private void CheckCategories()
        {
            // The flag is set on the first call; Transfer sets the category to 2 again anyway.
            if (!categoriesRegistered)
            {
                currentCategory = 2;
                categoriesRegistered = true;
            }
        }

        /// <summary>
        /// Connect all events between service and snapins
        /// </summary>
        private void ConnectEvents()
        {
            // IsEventsBound lives on the service object, so a service that is already bound is not
            // subscribed twice.
            if (transferService != null && !transferService.IsEventsBound)
            {
                transferService.TransferServiceStatus += new TransferStatusEventHandler(TransferStatus);
                transferService.TransferServiceMessage += new TransferMessageEventHandler(TransferMessage);
                transferService.TransferServiceFinished += new TransferFinishedEventHandler(TransferFinished);
                transferService.TransferServiceMessageBox += new TransferMessageBoxEventHandler(TransferMessageBox);
                transferService.TransferServiceInput += new TransferInputEventHandler(TransferInput);
                transferService.TransferServiceEnableCancel += new EnableCancelEventHandler(TransferEnableCancel);
                transferService.IsEventsBound = true;
            }
        }

        /// <summary>
        /// Disconnect any connected events between service and snapins
        /// </summary>
        private void DisconnectEvents()
        {
            // Removing through new delegate instances works because delegates with the same target
            // and method compare equal. The compiler subscriptions are removed as well, so
            // StartCompiler subscribes them again for the next compile.
            if (transferService != null && transferService.IsEventsBound)
            {
                transferService.TransferServiceStatus -= new TransferStatusEventHandler(TransferStatus);
                transferService.TransferServiceMessage -= new TransferMessageEventHandler(TransferMessage);
                transferService.TransferServiceFinished -= new TransferFinishedEventHandler(TransferFinished);
                transferService.TransferServiceMessageBox -= TransferMessageBox;
                transferService.TransferServiceInput -= TransferInput;
                transferService.TransferServiceEnableCancel -= this.TransferEnableCancel;
                transferService.IsEventsBound = false;
            }

            if (bEs2RtEventConnected)
            {
                IEs2rtService es2rt = this.ES2RT;
                if (es2rt != null)
                {
                    es2rt.Es2rtServiceComplete -= new Es2rtServiceEventHandler(Es2RtFinished);
                    es2rt.Es2rtServiceStatus -= new Es2rtStatusEventHandler(TransferStatus);
                    bEs2RtEventConnected = false;
                }
            }
        }

        /// <summary>
        /// Return the currently selected device
        /// </summary>
        /// <returns></returns>
        private IHmiDevice GetCurrentDevice()
        {
            // Takes the device owning the primary focus selection; null when nothing is selected
            // or the owner is not a device.
            IHmiDevice hmiDevice = null;
            IGlobalFocusService svc = Context.GetService(typeof(IGlobalFocusService)) as IGlobalFocusService;
            if (svc != null)
            {
                IHmiObject hmiObject = svc.PrimarySelection as IHmiObject;
                if (hmiObject != null)
                {
                    IHmiObject baseHmiObject = hmiObject.Device;
                    if (baseHmiObject != null)
                    {
                        hmiDevice = baseHmiObject as IHmiDevice;
                    }
                }
            }
            return hmiDevice;
        }

        private void StartCompiler(IHmiDevice dev)
        {
            // The compiler is called with a one-element id array for the single device. Its
            // completion and status events feed Es2RtFinished and TransferStatus.
            Guid[] deviceIDs = new Guid[] { dev.Id };
            IEs2rtService _ES2RTService = this.ES2RT;
            if (_ES2RTService != null)
            {
                if (!bEs2RtEventConnected)
                {
                    _ES2RTService.Es2rtServiceComplete += new Es2rtServiceEventHandler(Es2RtFinished);
                    _ES2RTService.Es2rtServiceStatus += new Es2rtStatusEventHandler(TransferStatus);
                    bEs2RtEventConnected = true;
                }
                bCompilerRunning = true;

                _ES2RTService.FinalizeTargetDevice(false, deviceIDs);
            }
        }

        private void Es2RtFinished(object sender, Es2rtServiceEventArgs e)
        {
            // A successful compile sends the entry to the transfer queue; a failed one is not
            // queued. Either way the next compile entry is processed.
            bEs2RtSucceeded = e.Result;
            currentCompileObject.CompileSucceeded = e.Result;
            if (e.Result)
            {
                transferQueue.Enqueue(currentCompileObject);
            }
            WorkOnCompileQueue();
        }

        /// <summary>
        /// Called in the end, to finish the transfer process
        /// </summary>
        private void FinishTransfer()
        {
            // Reached from the end of the transfer queue and from every cancel path. Devices
            // listed by TransferMessageBox are reported as errors, the list is reset, and the
            // in-transfer flag is cleared last.
            if (transferService != null)
            {
                transferService.CleanUp();
            }
            DisconnectEvents();
            CloseProgress();
            if (m_devicesThatStillNeedTransfer != null)
            {
                MultiLanguageString needTransferString = null;
                foreach (string deviceName in m_devicesThatStillNeedTransfer)
                {
                    needTransferString = new MultiLanguageString("TransferNeededFor", typeof(TransferSnapIn), deviceName);
                    ErrorService.AddMessage(this, OutputChannels.Output, currentCategory, MessageLevels.Error, needTransferString, null, null, null, this);
                }
                m_devicesThatStillNeedTransfer = null;
            }
            bInTransfer = false;
        }

        private void SetDownloadDates()
        {
            // The dates written here are those recorded when each transfer finished, not the
            // current time.
            while (downloadDateQueue.Count > 0)
            {
                TransferStatusEntry deviceEntry = (TransferStatusEntry)downloadDateQueue.Dequeue();
                if (deviceEntry.Device != null)
                {
                    deviceEntry.Device.DateLastDownload = deviceEntry.DateLastDownload;
                }
            }
        }

        private void ResetDeviceTypes()
        {
            // Restores the original types of every replaced device; entries whose type was already
            // put back by ResetDeviceType fail the inequality test and are skipped.
            if (!resetAllowed)
            {
                return;
            }

            while (resetDeviceQueue.Count > 0)
            {
                TransferStatusEntry deviceEntry = (TransferStatusEntry)resetDeviceQueue.Dequeue();
                if (deviceEntry.OriginalDeviceType != null && deviceEntry.Device.DeviceType != deviceEntry.OriginalDeviceType)
                {
                    deviceEntry.Device.DeviceType = deviceEntry.OriginalDeviceType;
                }
            }
        }

        private void ResetDeviceType(IHmiDevice dev, Type originalDeviceType)
        {
            // Per-device restore used on the failure and not-needed paths of DoTransfer; a null
            // original type leaves the device unchanged.
            if (originalDeviceType != null && originalDeviceType != dev.DeviceType)
            {
                dev.DeviceType = originalDeviceType;
            }
        }
        #region Progress
        /// <summary>
        /// Key that every Create, Init, Update and Close call on the progress service uses.
        /// </summary>
        private string progressDialogName = "TransferProgress";
        /// <summary>
        /// Set to the step count on initialization and to the latest percentage by TransferStatus;
        /// UpdateProgress compares new steps against it.
        /// </summary>
        private int currentSteps;
        private IProgressDialog currentProgressDialog;
        private bool allowCancel;
        private IProgressDialogService progressService = null;

        /// <summary>
        /// Show the progress dialog and initialize the sub steps.
        /// </summary>
        /// <param name="sTitle"></param>
        /// <param name="allSteps"></param>
        /// <param name="allowCancel"></param>
        private void InitializeProgress(String sTitle, int allSteps, bool allowCancel=true)
        {
            // Title and step count are recorded on every call, but a dialog is created and
            // initialized only when none is open; a dialog already open keeps its title and step
            // range. The flag is set even when no progress service is available.
            currentProgressTitle = sTitle;
            currentSteps = allSteps;
            this.allowCancel = allowCancel;

            if (progressService == null)
            {
                progressService = Context.GetService(typeof(IProgressDialogService)) as IProgressDialogService;
            }
            if (!bProgressOpen && progressService != null)
            {
                currentProgressDialog = progressService.Create(progressDialogName, sTitle);
                currentProgressDialog.AllowCancel = allowCancel;

                currentProgressDialog.EnableCancel = true;

                // The cancel handler is attached once per created dialog, so cancelling runs
                // OnCancel.
                currentProgressDialog.OnCancel += new CancelEventHandler(OnCancel);
                progressService.Init(progressDialogName, allSteps);
            }
            bProgressOpen = true;
        }

        /// <summary>
        /// Update the progress dialog.
        /// </summary>
        /// <param name="sActivity"></param>
        /// <param name="iStep"></param>
        private void UpdateProgress(String sActivity, int iStep)
        {
            // A null activity keeps the stored text but still passes null to the service; the
            // update is sent whether or not the dialog is open.
            if (sActivity != null)
            {
                currentProgressActivity = sActivity;
            }
            if (iStep > currentSteps && progressBarStartArgs != null)
            {
                progressBarStartArgs.CurrentStep = iStep;
            }
            if (progressService != null)
            {
                progressService.Update(progressDialogName, iStep, sActivity);
            }
        }

        /// <summary>
        /// Close the progress dialog.
        /// </summary>
        private void CloseProgress()
        {
            // Also clears bInTransfer, which is why TransferInput saves and restores that flag
            // around its own close.
            if (bProgressOpen)
            {
                bProgressOpen = false;
                if (progressService != null)
                {
                    progressService.Close(progressDialogName);
                }
                bInTransfer = false;
            }
        }
        #endregion

        private IContext ProjectContext
        {
            get
            {
                // Always the main project context of the application.
                return UtahApplication.MainProjectContext;
            }
        }

        private void OnCancel(
              object sender,
              CancelEventArgs args)
        {
            // The cancel flag makes both queue workers skip straight to their end branch. A
            // running compiler is aborted, otherwise the transfer service is asked to cancel, and
            // every path ends in FinishTransfer whatever Cancel returns.
            bCancelTransfer = true;
            if (bCompilerRunning)
            {
                IEs2rtService es2rt = this.ES2RT;
                if (es2rt != null)
                {
                    es2rt.Aborted();
                    bCompilerRunning = false; //reset it before calling finish
                }
                FinishTransfer();
            }
            else if (transferService != null)
            {
                if (transferService.Cancel())
                {
                    FinishTransfer();
                }
                else
                {
                    FinishTransfer();
                }
            }
            else
            {
                FinishTransfer();
            }
        }

        /// <summary>
        /// Checks for multiple devices using the same IP address
        /// </summary>
        /// <param name="givenDevices">A collection of devices</param>
        /// <returns>An empty string if all devices use unique IP addressess, else string with duplicated addresses and using devices</returns>
        private string CheckForMultipleAddresses(System.Collections.ArrayList givenDevices)
        {
            // Only interfaces whose trimmed, upper-cased type contains ETHERNET are checked,
            // S7ETHERNET included, and unrecognised host names are skipped. IP addresses are
            // normalized through IPAddress.Parse, while DNS names are compared as lower-case text.
            // Two devices HMI1 and HMI2 both set to the name panel give "panel @ HMI1, HMI2", and
            // groups are separated by ";" and a line break.
            StringBuilder bu = new StringBuilder();
            Dictionary<string, List<string>> addresses = new Dictionary<string, List<string>>();
            foreach (IHmiDevice di in givenDevices)
            {
                DeviceInterfaceInfo dif = di.DeviceInterface;
                if (dif.InterfaceType.Trim().ToUpperInvariant().Contains(DEVICEMODEETHERNET))
                {
                    string cleanIP = (dif.Parameter2 ?? string.Empty).Trim().ToLowerInvariant();
                    UriHostNameType uriType = Uri.CheckHostName(cleanIP);
                    if (uriType != UriHostNameType.Unknown)
                    {
                        string keyAddress = string.Empty;
                        switch (uriType)
                        {
                            case UriHostNameType.Dns:
                            case UriHostNameType.Basic:
                                keyAddress = cleanIP; break;
                            case UriHostNameType.IPv4:
                            case UriHostNameType.IPv6:
                                keyAddress = System.Net.IPAddress.Parse(cleanIP).ToString();
                                break;
                        }

                        List<string> currDevs;
                        if (!addresses.TryGetValue(keyAddress, out currDevs))
                        { addresses.Add(keyAddress, new List<string> { di.Name }); }
                        else
                        { currDevs.Add(di.Name); }
                    }
                }
            }
            if (addresses.Count > 0)
            {
                foreach (var kv in addresses)
                {
                    if (kv.Value.Count > 1)
                    {
                        if (bu.Length > 0) { bu.AppendLine(";"); }
                        bu.Append(kv.Key + " @ ");
                        for (int i = 0; i < kv.Value.Count; i++)
                        {
                            if (i > 0) { bu.Append(", "); }
                            bu.Append(kv.Value[i]);
                        }
                    }
                }
            }
            return bu.ToString();
        }

        /// <summary>
        /// Checks if a ethernet device has a valid IP, or a DNS name.
        /// </summary>
        /// <param name="device">The device to check</param>
        /// <returns>True / False</returns>
        private bool IsIpAddressValid(IHmiDevice device)
        {
            // Any recognised host name type counts, DNS names included; a null or empty Parameter2
            // is Unknown and therefore invalid.
            return Uri.CheckHostName((device.DeviceInterface.Parameter2 ?? string.Empty).ToString()) != UriHostNameType.Unknown;
        }
    }
    #endregion
}
