/*
 * Acts as the transfer manager: it registers itself as IAppTransferManager, handles transfer
 * commands, and runs backup, restore, operating-system update, options, rescue-stick and
 * project-source upload operations through an ITransferService. Each operation gets a
 * communication string such as "DEVICE=...;IMAGE=...;INTERFACE=...;" from the selected device or
 * from a stored user setting, often after a settings dialog. It then splits that string at the
 * first ';' into a device-type part and a link part for the service call. ConnectEvents wires the
 * service events to handlers that move onto the main form's thread and drive one named progress
 * dialog. FinishTransfer unhooks those events, closes the dialog and cleans up the service.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using ResourceManager = System.Resources.ResourceManager;
using System.Text;
using System.Threading.Tasks;
using System.IO.Compression;

using System.ComponentModel.Design;

//
// Common Utah Headers
//
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
//
// Startup Headers
//
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Database;
using System.IO;
using Siemens.Welrator.Hmi.Utah.Project;
//
// Device Headers
//
using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// The main class of the Transfer functionality. 
    ///
    /// This class implements the ISnapIn interface.
    ///    
    /// The class is decorated with the UtahSnapInAttribute to allow the UTAH 
    /// environment to recognize it as a ISnapIn.
    ///    
    /// The class is also decorated with the UtahGlobalAttribute to 
    /// mark this class as a global extension.
    ///    
    /// For most operations this class simply forwards the request to
    /// the transfer service.
    ///    
    /// </summary>
    /// 
    [Utah.Common.Base.UtahSnapIn]
    [Utah.Common.Base.UtahGlobal]
    [Startup(ProjectTargets.Complete, StartupAttribute.StartupOptions.GlobalOnly | StartupAttribute.StartupOptions.ValidateBase)]
    public class AppTransferSnapIn : SnapInBase, IAppTransferManager
    {

        #region Member variables

        //
        // Device interface types
        //
        const string DEVICEMODESERIAL = "SERIAL";
        /// <summary>
        /// Interface type names as they appear in DeviceInterfaceInfo.InterfaceType and in the
        /// INTERFACE= entry of a communication string. They are constants because several switch
        /// statements use them as case labels.
        /// </summary>
        const string DEVICEMODEMPI = "MPI";
        const string DEVICEMODEETHERNET = "ETHERNET";
        /// <summary>
        /// ProSaveStart checks for this text in a deferred command's link and refuses the command
        /// before any service call. A plain ETHERNET link does not contain it and passes.
        /// </summary>
        const string DEVICEMODES7ETHERNET = "S7ETHERNET";
        const string DEVICEMODEUSB = "USB";
        /// <summary>
        /// The two PPI cable variants. GetCommunicationSettingsString writes the USB one under its
        /// own name but writes the serial one as INTERFACE=SERIAL, so strings built there never
        /// carry the serial-PPI name.
        /// </summary>
        const string DEVICEMODEUSBSERIAL = "SERIAL_VIAUSB-PPICABLE_";
        const string DEVICEMODESERIALPPI = "SERIAL_VIASERIAL-PPICABLE_";
        const string DEVICEMODEHTTP = "HTTP";
        const string DEVICEMODEFILE = "FILE";
        const string DEVICEMODEUSBSTICK = "USB_STICK";

        /// <summary>
        /// Key of the user customization setting that holds the communication string used when no
        /// device is selected (project mode). GetCommunicationSettingsString reads this setting and
        /// validates each of its fields.
        /// </summary>
        const string settingNameCom = "TransferGeneralComSettings";

        //
        // Message box flags and results
        //
        const int MB_YES = 1;
        /// <summary>
        /// The flags are powers of two, so TransferMessageBox can test each one with a bitwise AND.
        /// The same values also serve as the result codes it returns. Example: MB_ICONQUESTION |
        /// MB_OK | MB_CANCEL is 64 + 4 + 8 = 76.
        /// </summary>
        const int MB_NO = 2;
        const int MB_OK = 4;
        const int MB_CANCEL = 8;
        const int MB_RETRY = 16;
        const int MB_ICONSTOP = 32;
        const int MB_ICONQUESTION = 64;

        /// <summary>
        /// True while the six transfer-service handlers are attached. ConnectEvents and
        /// DisconnectEvents test it, so the handlers are added and removed at most once per
        /// transfer.
        /// </summary>
        bool bEventsConnected = false;

        /// <summary>
        /// Set by the Transfer.OSUpdate command when it arrives with more than one argument.
        /// OSUpdate reads it to skip the settings dialog, and ProSaveStart reads it to start the
        /// download with progress. ProSaveStart's finally block resets it.
        /// </summary>
        bool doAutoOSUpdate = false;
        /// <summary>
        /// These category ids stay zero until CheckCategories registers them. The project-upload
        /// category is not registered there; it keeps the fixed value 2, which is also the start
        /// value of currentCategory.
        /// </summary>
        int categoryBackup;
        int categoryRestore;
        int categoryOSUpdate;
        int categoryProjectUpload = 2;
        int categoryOptions;
        int categoryRescueStick;

        /// <summary>
        /// Category passed to every ErrorService call, including messages that come from the
        /// service events. Each operation therefore assigns it before it connects events or reports
        /// anything.
        /// </summary>
        int currentCategory = 2;

        bool categoriesRegistered = false;
        //
        // Member variable for transfer object
        //
        ITransferService transferService = null;
        /// <summary>
        /// progressService is fetched lazily by InitializeProgress. dialog holds the progress
        /// dialog that InitializeProgress created last and is the target of EnableCancel.
        /// </summary>
        IProgressDialogService progressService = null;
        IProgressDialog dialog = null;

        /// <summary>
        /// Every progress-service call uses this one name, so at most one transfer progress dialog
        /// exists at a time.
        /// </summary>
        readonly string progressDialogName = "AppTransferProgress";
        /// <summary>
        /// currentProgressTitle and currentProgressActivity hold what was last sent to the progress
        /// service. currentTitle, currentActivity and currentStep are recorded by TransferProgress
        /// and TransferStatus, so TransferInput can rebuild the dialog after hiding it for its
        /// prompt.
        /// </summary>
        string currentProgressTitle = "";
        string currentProgressActivity = "";
        string currentActivity;
        string currentTitle;
        int currentStep;
        /// <summary>
        /// Set by InitializeProgress even when no progress service is available, and cleared only
        /// by CloseProgress. The handlers update or close the dialog only while it is true.
        /// </summary>
        bool bProgressOpen = false;

        /// <summary>
        /// Reset to true at the start of every command. TransferEnableCancel stores the service's
        /// latest request here before applying it.
        /// </summary>
        bool bProgressCanBeCancel = true;

        /// <summary>
        /// Deferred-command state. Options and OSUpdate store the device type, the link and a
        /// command word here and start a 50 ms timer. ProSaveStart reads these fields on the
        /// timer's first tick.
        /// </summary>
        UtahTimer proSaveTimer = null;
        string currentProSaveType = "";
        private AppTransferAction currentAction;
        string proSaveDeviceType = "";
        string proSaveDeviceLink = "";
        string proSaveDeviceCommand = "";

        /// <summary>
        /// Main window taken from the workbench frame in DoCreateResources. The event handlers use
        /// its InvokeRequired and BeginInvoke to run on its thread; of these handlers, only
        /// TransferMessage checks it for null.
        /// </summary>
        Form mainForm = null;

        // callback to OSUpdate calling function
        static ContinueTransferEventHandler m_continueTransferHandler = null;

        /// <summary>
        /// Log file in the user's temporary folder, written by WriteLog. When it grows too large it
        /// is moved to the same name with a ".1" suffix.
        /// </summary>
        static string LogFile = Path.Combine(Path.GetTempPath(), "NortaVelTransfer.log");

        /// <summary>
        /// Cached by the StartupCheckService property. It stays null, and is looked up again on
        /// each access, while the service is unavailable.
        /// </summary>
        ICommandTarget startupCheckService = null;

        /// <summary>
        /// Set by GetFriendlyLinkInfo whenever the DEVICE entry resolves to a known type. Backup
        /// reads it right after calling that method to give the type to the backup control.
        /// </summary>
        System.Type lastDeviceType = null;

        /// <summary>
        /// Device from the last Transfer.OSUpdate command. ProSaveStart uses it to pick a
        /// device-specific transfer service, and ShowProjectUploadControl passes it to its control.
        /// Several methods take a parameter of the same name that hides this field.
        /// </summary>
        IHmiDevice selectedDevice;

        /// <summary>
        /// httpPassword keeps the text last confirmed in TransferInput. PreviousMessage is the last
        /// text accepted by TransferMessage and is used to drop an immediate repeat; operations
        /// clear it before they start.
        /// </summary>
        string httpPassword = "";
        string PreviousMessage = "";

        /// <summary>
        /// Delegates that match the handler signatures. They are used to queue the same handler
        /// onto the main form's thread with BeginInvoke; TransferProgress uses Action&lt;string,
        /// string&gt; instead.
        /// </summary>
        private delegate void EnableCancelDelegate(bool bCanBeCancel);
        private delegate void TransferFinishedDelegate(bool success);
        private delegate int TransferMessageBoxDelegate(string sMessage, string sCaption, int lastError, int lType, int lDefaultButton);
        private delegate void TransferMessageDelegate(MessageSeverity sev, string message);
        private delegate void TransferStatusDelegate(int percent);

        #endregion

        #region Constructors

        /// <summary>
        /// The class constructor.
        /// </summary>
        public AppTransferSnapIn()
        {

        }
        #endregion

        #region SnapInBase
        // SnapInBase

        /// <summary>
        /// This method is used when registering the snapin to a SnapInHost.
        /// </summary>
        protected override void DoSetTypeResponsibility()
        {
            // Registers this instance in the snap-in host under IAppTransferManager after the base
            // registration, so host lookups of that interface resolve here.
            base.DoSetTypeResponsibility();

            this.SnapInHost.Add(typeof(IAppTransferManager), this);
        }

        protected override void DoCreateResources()
        {
            IWorkbenchFrame workbenchFrame = null;
            // The application-wide snap-in context is preferred, and this snap-in's own Context is
            // used only when the global one is null. If neither yields a workbench frame, mainForm
            // stays null.
            IContext context = Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.SnapinContext;
            if (context != null)
            {
                workbenchFrame = context.GetService(
                    typeof(IWorkbenchFrame)) as IWorkbenchFrame;
            }
            else
            {
                if (this.Context != null)
                {
                    workbenchFrame = this.Context.GetService(
                        typeof(IWorkbenchFrame)) as IWorkbenchFrame;
                }
            }
            if (workbenchFrame != null)
            {
                mainForm = workbenchFrame.MainFrame;
            }
            ResourceManager.CreateResource(this.Context, this);
        }

        protected override bool DoAttach()
        {
            // Also publishes this instance as IAppTransferManager in the context's service
            // container. The cast below requires Context to implement IServiceContainer.
            base.DoAttach();

            ((IServiceContainer)this.Context).AddService(typeof(IAppTransferManager), this);

            return true;
        }

        protected override void DoDetach()
        {
            // Releases the resource set created for this type in DoCreateResources. Nothing is
            // released when no set is found.
            IResourceSet resourceSet = ResourceManager.GetResourceSet(typeof(AppTransferSnapIn)) as IResourceSet;
            if (resourceSet != null)
            {
                resourceSet.ReleaseAll();
            }
        }

        protected override bool DoCommand(object sender, CommandArgs args)
        {
            bool handled = false;
            // Each command starts with cancel allowed; a later TransferServiceEnableCancel event
            // can turn it off.
            bProgressCanBeCancel = true;

            switch (args.CommandID)
            {
                case "Transfer.Main":
                    // GetSelectedDevice returns null when no project is open or nothing
                    // device-related is selected. The maintenance dialog is then opened with that
                    // null.
                    ShowMaintenanceControl(GetSelectedDevice());
                    handled = true;
                    break;
                case "Transfer.USBFunctionPackage":
                    DoUSBFunctionPackageControl();
                    handled = true;
                    break;
                case "Transfer.OSUpdate":
                    IHmiDevice device = null;
                    // AskForOSUpdate dispatches this command with two arguments: the device and a
                    // plain new object. More than one argument therefore means an automatic update
                    // for the given device, which may be null. A command from the menu has fewer
                    // arguments and uses the current selection together with the settings dialog.
                    if (args.Arguments.Length > 1)
                    {
                        doAutoOSUpdate = true;
                        device = args.Arguments[0] as IHmiDevice;
                    }
                    else
                    {
                        doAutoOSUpdate = false;
                        device = GetSelectedDevice();
                    }
                    // Stored in the field so that ProSaveStart, which runs later from the timer,
                    // can choose a transfer service for this device type.
                    selectedDevice = device;
                    OSUpdate(device);
                    handled = true;
                    break;
                default:
                    //
                    // forward to startup
                    //
                    if (!handled && args.CommandID.EndsWith(".UpdateCommandUI"))
                    {
                        // Only commands ending in ".UpdateCommandUI" go to the startup check
                        // service, and its answer becomes the return value. Any other unknown
                        // command returns false.
                        if (this.StartupCheckService != null)
                        {
                            handled = this.StartupCheckService.OnCommand(sender, args);
                        }
                    }
                    break;
            }



            return handled;
        }
        #endregion

        #region IAppTransferManager

        /// <summary>
        /// Downloads the project source archive from the device at the online access's IP address
        /// and extracts it next to the archive. It then restores the first .bak database found and
        /// returns the restored project path. The transfer service is resolved for this device type
        /// and replaces the stored transferService. Progress opens through TransferProgress and
        /// closes through TransferFinished. Errors go to the project-upload category, and the
        /// returned string is empty unless the database restore succeeds.
        /// </summary>
        async Task<string> ProjectSourceFileUploadAsync(IDeviceOnlineAccess deviceOnlineAccess, IDeviceTypeInfo deviceTypeInfo)
        {
            string projectPath = string.Empty;

            CheckCategories();
            currentCategory = categoryProjectUpload;
            ErrorService.ClearCategory(categoryProjectUpload);

            currentAction = AppTransferAction.Backup;
            PreviousMessage = string.Empty;

            // The as-cast yields null when the resolved service is not an ITransferService2. In
            // that case the method returns an empty path without any message.
            transferService = TransferServiceExtensions.GetTransferService(this.Context, deviceTypeInfo.DeviceType) as ITransferService2;


            if (transferService != null)
            {
                ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));
                try
                {
                    //
                    // Connect events that should occur only once per transfer action
                    //
                    ConnectEvents();
                    //
                    // Set up status bar
                    // Activity: "Start backup operation"
                    //
                    string sTitle = rm.GetString("ProjectUploadControlDialogTitle");
                    string sActivity = rm.GetString("ActivityStartProjectUpload");
                    // Opens the progress dialog through TransferProgress, which also records the
                    // title and activity so TransferInput can reopen the dialog later.
                    TransferProgress(sTitle, sActivity);

                    Exception backupEx = null;
                    TransferResults transferResult = TransferResults.Error;

                    try
                    {
                        (TransferResults functionResult, string projectSourceFile) results = await transferService.GetProjectSourceFileAsync(deviceOnlineAccess.IPAddress);
                        // The awaited tuple gives the result code and the local path of the
                        // downloaded archive. After the await, the method resumes on the captured
                        // synchronization context if there is one.
                        if (results.functionResult == TransferResults.Ok)
                        {
                            // Marked as successful as soon as the download succeeds. Exceptions
                            // from extraction or restore are therefore reported only by the inner
                            // catch, and the transfer still finishes as successful.
                            transferResult = TransferResults.Ok;

                            //Unzip
                            string unzipFolder = Path.GetDirectoryName(results.projectSourceFile);
                            // The archive is extracted into the folder that holds it.
                            // ZipFile.ExtractToDirectory throws IOException when a file to extract
                            // already exists there, and the inner catch reports that as
                            // RestoreDatabaseException.
                            ZipFile.ExtractToDirectory(results.projectSourceFile, unzipFolder);
                            // Only the top folder is searched, and only the first .bak returned is
                            // restored. When several exist, the file-system order decides which
                            // one that is.
                            string[] dbFiles = Directory.GetFiles(unzipFolder, "*.bak", SearchOption.TopDirectoryOnly);
                            if (dbFiles != null && dbFiles.Length > 0)
                            {
                                string dbFile = dbFiles[0];
                                // RestoreDatabase reports its own failures. A false result here
                                // only leaves projectPath empty and keeps the files.
                                bool restoreSuccess = RestoreDatabase(dbFile);
                                if (restoreSuccess)
                                {
                                    // The restored project is expected next to the .bak, with the
                                    // configured HMI extension. For example, folder\Plant.bak
                                    // becomes folder\Plant with that extension.
                                    projectPath = Path.ChangeExtension(dbFile, NortaVelConfiguration.HmiExtension);
                                    MultiLanguageString message = new MultiLanguageString("ProjectSourceFileUploadSuccessfully", typeof(AppTransferSnapIn), new object[] { projectPath });
                                    TransferMessage(MessageSeverity.Information, message.ToString());
                                    // The .bak and the archive are deleted only after a successful
                                    // restore. The other extracted files stay in the folder.
                                    File.Delete(dbFile);
                                    File.Delete(results.projectSourceFile);
                                }
                            }
                            else
                            {
                                // No .bak was found in the archive, so ProjectRestoreFailed is
                                // reported. transferResult is already Ok, so ProjectUploadFailed
                                // is not added, and backupEx is still null here.
                                MultiLanguageString msg = new MultiLanguageString("ProjectRestoreFailed", typeof(AppTransferSnapIn));
                                ErrorService.AddMessage(this, OutputChannels.All, currentCategory, MessageLevels.Error, msg, null, backupEx);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An IOException, such as one from extraction, is shown to the user as a
                        // database-restore error; any other exception goes to the log file only.
                        // Either way it is kept in backupEx for the failure message below.
                        if (e is IOException)
                        {
                            MultiLanguageString msg = new MultiLanguageString("RestoreDatabaseException", typeof(AppTransferSnapIn));
                            ErrorService.AddMessage(this, OutputChannels.All, currentCategory, MessageLevels.Error, msg, null, e);
                        }
                        else
                        {
                            ErrorService.AddMessageToLogFile(this, e);
                        }
                        backupEx = e;
                    }

                    // Reached with a non-Ok result only when the download itself failed or threw,
                    // because success is set right after the download.
                    if (transferResult != TransferResults.Ok)
                    {
                        MultiLanguageString msg = new MultiLanguageString("ProjectUploadFailed", typeof(AppTransferSnapIn));
                        ErrorService.AddMessage(this, OutputChannels.All, currentCategory, MessageLevels.Error, msg, null, backupEx);
                    }

                    // TransferFinished moves to the main thread and runs FinishTransfer, which
                    // closes the progress dialog and unhooks the events connected above.
                    TransferFinished(transferResult == TransferResults.Ok);
                }
                catch (Exception e)
                {
                    // Outer failures, such as from resource lookup, ConnectEvents or opening the
                    // progress dialog, are reported on the log, user and global channels. The
                    // transfer is still closed.
                    MultiLanguageString msg = new MultiLanguageString("ProjectUploadFailed", typeof(AppTransferSnapIn));
                    ErrorService.AddMessage(this, OutputChannels.Log | OutputChannels.User | OutputChannels.Global, currentCategory, MessageLevels.Error, msg, null, e);
                    TransferFinished(false);
                }
            }

            // The result is empty unless the restore succeeded. Callers open the path only when it
            // is not empty.
            return projectPath;
        }


        /// <summary>
        /// A project counts as open when the project manager found through the manager host has a
        /// main project. A missing project manager gives false.
        /// </summary>
        private bool IsProjectOpen()
        {
            bool bOpen = false;
            IManagerHost iM = UtahApplication.ManagerContext.GetService(typeof(IManagerHost)) as IManagerHost;
            IProjectManager iP = iM[Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.Project] as IProjectManager;
            if (iP != null)
            {
                if (iP.GetMainProject() != null)
                {
                    bOpen = true;
                }
            }
            return bOpen;
        }


        /// <summary>
        /// Handler for TransferServiceMessage. It ignores null and empty text and runs on the main
        /// form's thread when there is one. It drops a message equal to the previous one, shows the
        /// text as the progress activity with step 0, and writes it to the current category. Error
        /// and Warning severities map to the matching levels; every other severity maps to
        /// Information.
        /// </summary>
        void TransferMessage(MessageSeverity sev, string message)
        {
            if (message == null || message.Length == 0)
            {
                return;
            }

            //
            // If required run this method in the context of the main thread
            //
            if (mainForm != null && mainForm.InvokeRequired)
            {
                // BeginInvoke queues the call and returns at once, so the calling thread does not
                // wait. With no main form, the message is handled on the calling thread.
                TransferMessageDelegate method =
                    new TransferMessageDelegate(this.TransferMessage);
                mainForm.BeginInvoke(method, new object[] { sev, message });
                return;
            }

            // skip duplicate messages
            if (message == PreviousMessage)
            {
                return;
            }

            // The repeat check runs after marshaling, so PreviousMessage is read and written on
            // the main thread. Example: "A", "A", "B", "A" shows A, B, A.
            PreviousMessage = message;

            //
            // Update progress dialog
            //
            if (bProgressOpen)
            {
                // Step 0 is passed with the text. UpdateProgress stores the text as the current
                // activity, which later status updates keep.
                UpdateProgress(message, 0);
            }
            //
            // Write into output window
            //
            if (sev ==
                MessageSeverity.Error)
            {
                ErrorService.AddMessage(this, OutputChannels.All, currentCategory, MessageLevels.Error, message, null, null);
            }
            else
                if (sev ==
                MessageSeverity.Warning)
            {
                ErrorService.AddMessage(this, OutputChannels.All, currentCategory, MessageLevels.Warning, message, null, null);
            }
            else
            {
                ErrorService.AddMessage(this, OutputChannels.All, currentCategory, MessageLevels.Information, message, null, null);
            }

        }

        /// <summary>
        /// Handler for TransferServiceStatus. currentStep is recorded before marshaling so
        /// TransferInput can restore it. The update passes null as the activity, so UpdateProgress
        /// keeps the last activity text and changes only the step. Nothing is shown while no
        /// progress dialog is open.
        /// </summary>
        void TransferStatus(int percent)
        {
            currentStep = percent;
            //
            // If required run this method in the context of the main thread
            //
            if (mainForm.InvokeRequired)
            {
                TransferStatusDelegate method =
                    new TransferStatusDelegate(this.TransferStatus);
                mainForm.BeginInvoke(method, new object[] { percent });
                return;
            }

            //
            // Update progress dialog
            //
            if (bProgressOpen)
            {
                UpdateProgress(null, percent);
            }
        }


        /// <summary>
        /// Records the title and activity and resets the step to 1 before marshaling. It then opens
        /// the progress dialog with 100 steps and cancel allowed and enabled, and shows the
        /// activity at step 1. If a dialog is already open, InitializeProgress only records the new
        /// title.
        /// </summary>
        void TransferProgress(string sTitle, string sActivity)
        {
            currentTitle = sTitle;
            currentActivity = sActivity;
            currentStep = 1;
            //
            // If required run this method in the context of the main thread
            //
            if (mainForm.InvokeRequired)
            {
                mainForm.BeginInvoke(new Action<string, string>(TransferProgress), sTitle, sActivity);
                return;
            }

            //
            // Show progress dialog
            //
            InitializeProgress(sTitle, 100, true, true);

            UpdateProgress(sActivity, 1);

        }

        /// <summary>
        /// Handler for TransferServiceEnableCancel. The flag is stored first, and the queued call
        /// passes the stored value. The dialog's cancel button changes only while progress is open.
        /// </summary>
        void TransferEnableCancel(bool bCanBeCancel)
        {
            bProgressCanBeCancel = bCanBeCancel;
            //
            // If required run this method in the context of the main thread
            //
            if (mainForm.InvokeRequired)
            {
                EnableCancelDelegate method =
                    new EnableCancelDelegate(this.TransferEnableCancel);
                mainForm.BeginInvoke(method, new object[] { bProgressCanBeCancel });
                return;
            }

            if (bProgressOpen)
            {
                EnableCancel(bProgressCanBeCancel);
            }
        }

        /// <summary>
        /// Handler for TransferServiceFinished; operations that fail early also call it directly.
        /// It closes the transfer on the main thread. After an OS update it then resumes the caller
        /// that AskForOSUpdate stored, only once, because the handler is cleared after the call.
        /// The success flag affects neither step.
        /// </summary>
        void TransferFinished(bool success)
        {
            //
            // If required run this method in the context of the main thread
            //
            if (mainForm.InvokeRequired)
            {
                TransferFinishedDelegate method =
                    new TransferFinishedDelegate(this.TransferFinished);
                mainForm.BeginInvoke(method, new object[] { success });
                return;
            }

            FinishTransfer();

            if (currentAction == AppTransferAction.OSUpdate)
            {
                if (m_continueTransferHandler != null)
                {
                    m_continueTransferHandler();
                    m_continueTransferHandler = null;
                }
            }
        }

        /// <summary>
        /// Handler for TransferServiceMessageBox. It turns the flag bits into a dialog, shows it
        /// through IUIErrorService and turns the answer back into an MB_ value. iDefaultButton is
        /// returned when no UI error service exists or the answer has no mapping. A lastError of
        /// OSUpdateRequired skips all this and returns AskForOSUpdate's 1, 2 or 0, where 1 and 2
        /// equal MB_YES and MB_NO.
        /// </summary>
        int TransferMessageBox(string sMessage,
                       string sCaption,
                       int lastError,
                       int iType,
                       int iDefaultButton)
        {
            int result = iDefaultButton;

            if (lastError == (int)TransferResults.OSUpdateRequired)
            {
                result = AskForOSUpdate(base.Context, mainForm, this, null, null);
            }
            else
            {
                //
                // Translate message box parameters into error service parameters
                //
                bool helpNeeded = false;
                MessageBoxButtons mboxButtons = MessageBoxButtons.OK;
                // Combinations are tested from the most specific down; YES+NO+CANCEL must come
                // before YES+NO, or it would show as YesNo. Example: 76 (question, OK, cancel)
                // gives OKCancel, while 8 alone leaves OK and sets helpNeeded.
                if ((iType & MB_OK) > 0 && (iType & MB_CANCEL) > 0)
                {
                    mboxButtons = MessageBoxButtons.OKCancel;
                }
                else if ((iType & MB_YES) > 0 && (iType & MB_NO) > 0 && (iType & MB_CANCEL) > 0)
                {
                    mboxButtons = MessageBoxButtons.YesNoCancel;
                }
                else if ((iType & MB_YES) > 0 && (iType & MB_NO) > 0)
                {
                    mboxButtons = MessageBoxButtons.YesNo;
                }
                else if ((iType & MB_RETRY) > 0 && (iType & MB_CANCEL) > 0)
                {
                    mboxButtons = MessageBoxButtons.RetryCancel;
                }
                else if ((iType & MB_OK) > 0)
                {
                    mboxButtons = MessageBoxButtons.OK;
                }
                else if ((iType & MB_CANCEL) > 0)
                {
                    // A lone CANCEL flag shows an OK-only dialog. Through helpNeeded, it reports
                    // MB_CANCEL when the user presses OK.
                    helpNeeded = true;
                }

                // Only MB_ICONSTOP raises the level to Error. MB_ICONQUESTION has no effect here,
                // because every dialog other than OK-only is shown as a question anyway.
                UIErrorServiceLevel level = UIErrorServiceLevel.Information;
                MessageLevels channelLevel = MessageLevels.Information;

                if ((iType & MB_ICONSTOP) > 0)
                {
                    level = UIErrorServiceLevel.Error;
                    channelLevel = MessageLevels.Error;
                }

                // Only OK-only messages are also written to the output channels of the current
                // category. Messages that offer a choice appear only in the dialog.
                if (mboxButtons ==
                    MessageBoxButtons.OK)
                {
                    // OK only displays nothing but the message, treat it as information
                    ErrorService.AddMessage(this, OutputChannels.All, currentCategory, channelLevel, sMessage, null, null, null, null, null);
                }

                IUIErrorService uiError = this.Context.GetService(typeof(IUIErrorService)) as IUIErrorService;
                if (uiError != null)
                {
                    DialogResult dialogResult = uiError.DisplayErrorMessage(mainForm,
                        mboxButtons,
                        mboxButtons == MessageBoxButtons.OK
                        ? level
                        : UIErrorServiceLevel.Question, sCaption, sMessage);

                    // Completes the MB_CANCEL-only case by reporting OK as cancel. Abort, Ignore
                    // and None fall through the switch and keep the default.
                    if ((dialogResult == DialogResult.OK) && helpNeeded)
                    {
                        result = MB_CANCEL;
                    }
                    else
                    {
                        switch (dialogResult)
                        {
                            case DialogResult.Yes:
                                result = MB_YES;
                                break;
                            case DialogResult.No:
                                result = MB_NO;
                                break;
                            case DialogResult.OK:
                                result = MB_OK;
                                break;
                            case DialogResult.Cancel:
                                result = MB_CANCEL;
                                break;
                            case DialogResult.Retry:
                                result = MB_RETRY;
                                break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Handler for TransferServiceInput. It asks for a value in a password-style dialog with
        /// '*' echo. It returns the text on OK and an empty string on cancel, and keeps the OK text
        /// in httpPassword. The progress dialog is closed while the prompt is shown and reopened
        /// afterwards from the recorded title, activity and step.
        /// </summary>
        string TransferInput(string message, string caption)
        {
            string input = "";
            //
            // Ask for the input in a dialog
            // 
            IDialog input_dialog = new SimpleDialog();
            if (input_dialog != null)
            {
                ProAuthorizeControl authorizeControl = new ProAuthorizeControl(Context);
                authorizeControl.DecorationType = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorType.Line;
                authorizeControl.DecorationStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorStyle.Line;
                input_dialog.Add(authorizeControl);
                input_dialog.Style = DialogStyle.Standard;
                input_dialog.Buttons = DialogButtons.OK | DialogButtons.Cancel;
                input_dialog.ChangedDialogBorderStyle(FormBorderStyle.FixedDialog);

                input_dialog.Title = caption;
                authorizeControl.Message = message;
                authorizeControl.PasswordChar = '*';
                // Captured before CloseProgress, which clears bProgressOpen. A dialog that was not
                // open before the prompt is not reopened.
                bool wasOpen = bProgressOpen;
                CloseProgress();
                DialogResult result = input_dialog.Show();
                if (result == DialogResult.OK)
                {
                    input = authorizeControl.Input;
                    httpPassword = input;
                }
                if (wasOpen)
                {
                    //Reopen transfer progress, as we are not finished yet
                    InitializeProgress(currentTitle, 100, true, true);
                    UpdateProgress(currentActivity, currentStep);
                }
            }
            return input;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Interactive backup. The settings dialog is always shown first; a cancelled dialog (null)
        /// ends quietly, and so does an empty result. The backup dialog then shows the device
        /// description. When the chosen file exists, the user must confirm overwriting it, and
        /// declining shows the backup dialog again. The backup itself runs through BackupInternal.
        /// </summary>
        public void Backup(IHmiDevice selectedDevice)
        {
            IDialog dialog = new SimpleDialog();

            if (dialog != null)
            {
                ProBackupControl ctrlBackup = new ProBackupControl(Context);
                ctrlBackup.DecorationType = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorType.Line;
                ctrlBackup.DecorationStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorStyle.Line;
                dialog.Add(ctrlBackup);
                dialog.Style = DialogStyle.Standard;
                dialog.Buttons = DialogButtons.OK | DialogButtons.Cancel;
                ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));
                string sTitle = rm.GetString("BackupDialogTitle");
                dialog.Title = sTitle;

                // With forceDialog true, null means the user cancelled the settings dialog. An
                // empty string means the confirmed settings did not pass the checks.
                string link = GetCommunicationSettings(selectedDevice, true, false, true);
                if (link == null)
                {
                    return;
                }

                if (link.Length > 0)
                {
                    // Must run before the next line, because GetFriendlyLinkInfo also sets
                    // lastDeviceType from the DEVICE entry.
                    string deviceLink = GetFriendlyLinkInfo(link, false);
                    ctrlBackup.ComSettings = deviceLink;
                    ctrlBackup.DeviceType = lastDeviceType;

                    while (dialog.Show() == DialogResult.OK)
                    {
                        string file = ctrlBackup.BackupFile;
                        if (File.Exists(file))
                        {
                            //
                            // Backup file exists already
                            // Let user decide if that file should be overwritten
                            // us TransferMessageBox
                            //
                            string sCaption = rm.GetString("CategoryBackup");
                            string sMessage = rm.GetString("OverwriteFileQuestion");
                            // Flags 64 | 4 | 8 give an OK/Cancel question. MB_CANCEL is also the
                            // result when no dialog service is available, because it is passed as
                            // the default.
                            int iMBResult = TransferMessageBox(sMessage, sCaption, 0, MB_ICONQUESTION | MB_OK | MB_CANCEL, MB_CANCEL);
                            if (iMBResult == MB_CANCEL)
                            {
                                continue;
                            }
                        }
                        // The loop ends after one backup attempt; only Cancel in the backup dialog
                        // ends it earlier.
                        BackupInternal(link, ctrlBackup.BackupType, file);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs a backup for a known settings string, split at its first ';'. For example,
        /// "DEVICE=X;IMAGE=V;INTERFACE=USB;" gives device type "DEVICE=X" and link
        /// "IMAGE=V;INTERFACE=USB;". A stored service is reused; otherwise the general
        /// ITransferService is fetched. A non-Ok return or an exception closes the transfer at
        /// once. An Ok return leaves the progress dialog and handlers in place for the service's
        /// finished event.
        /// </summary>
        void BackupInternal(string sCommunicationSettings, string backupType, string backupFile)
        {
            CheckCategories();
            currentCategory = categoryBackup;
            ErrorService.ClearCategory(categoryBackup);
            currentAction = AppTransferAction.Backup;
            if (transferService == null)
            {
                transferService = this.Context.GetService(typeof(ITransferService)) as ITransferService;
            }
            if (transferService != null)
            {
                ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));
                string deviceType = "";
                string deviceLink = "";
                //
                // Parse communication settings
                //
                int index = sCommunicationSettings.IndexOf(';');
                // A string without ';', or one that starts with ';', leaves both parts empty, and
                // the service is still called with them.
                if (index > 0)
                {
                    deviceType = sCommunicationSettings.Substring(0, index);
                    deviceLink = sCommunicationSettings.Substring(index + 1);
                }

                try
                {
                    //
                    // Connect events that should occur only once per transfer action
                    //
                    ConnectEvents();
                    //
                    // Set up progress dialog
                    //
                    string sTitle = rm.GetString("BackupProgressTitle");
                    string sActivity = rm.GetString("ActivityStartBackup");
                    // The progress dialog is opened on the current thread here, without the
                    // marshaling that TransferProgress does.
                    InitializeProgress(sTitle, 100, true, true);

                    UpdateProgress(sActivity, 1);
                    //
                    // Start backup
                    //
                    Exception backupEx = null;
                    TransferResults result = TransferResults.Error;
                    try
                    {
                        // Exceptions from the service are logged and kept. result stays Error, so
                        // the failure message below is shown.
                        result = transferService.Backup(deviceType, deviceLink, backupType, backupFile);
                    }
                    catch (Exception e)
                    {
                        ErrorService.AddMessageToLogFile(this, e);
                        backupEx = e;
                    }

                    if (result != TransferResults.Ok)
                    {

                        MultiLanguageString msg = new MultiLanguageString("BackupFailed", typeof(AppTransferSnapIn));
                        ErrorService.AddMessage(this, OutputChannels.All, currentCategory, MessageLevels.Error, msg, null, backupEx, null, null, null);
                        FinishTransfer();
                    }
                }
                catch (Exception e)
                {

                    MultiLanguageString msg = new MultiLanguageString("BackupFailed", typeof(AppTransferSnapIn));
                    ErrorService.AddMessage(this, OutputChannels.Log | OutputChannels.User, currentCategory, MessageLevels.Error, msg, null, e, null, null, null);
                    FinishTransfer();
                }
            }
        }


        /// <summary>
        /// Interactive restore; the settings dialog is always shown first. The restore dialog
        /// defaults to WinCE files and switches to Smart when the device type's OperatingSystem
        /// property does not start with "windows". A missing property keeps "windows".
        /// currentProSaveType is set to the type's internal name, which GetLoaderType and
        /// RestoreInfo use. Confirming runs the three-argument Restore, which shows the settings
        /// dialog once more.
        /// </summary>
        public void Restore(IHmiDevice selectedDevice)
        {
            IDialog dialog = new SimpleDialog();

            if (dialog != null)
            {
                ProRestoreControl ctrlRestore = new ProRestoreControl(Context);
                ctrlRestore.DecorationType = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorType.Line;
                ctrlRestore.DecorationStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorStyle.Line;
                dialog.Add(ctrlRestore);
                dialog.Style = DialogStyle.Standard;
                dialog.Buttons = DialogButtons.OK | DialogButtons.Cancel;
                ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));
                string sTitle = rm.GetString("RestoreDialogTitle");
                dialog.Title = sTitle;



                string link = GetCommunicationSettings(selectedDevice, true, false, true);
                if (link == null)
                {
                    return;
                }

                if (link.Length > 0)
                {
                    string deviceLink = GetFriendlyLinkInfo(link, false);
                    ctrlRestore.ComSettings = deviceLink;
                    ctrlRestore.FileType = RestoreFileType.WinCE;
                    string os = "windows";
                    // GetTypeFromLinkInfo reads the DEVICE entry. When that entry does not
                    // resolve, the type is null and the OperatingSystem lookup below is skipped.
                    var deviceType = GetTypeFromLinkInfo(link);
                    currentProSaveType = GetInternalDeviceName(deviceType);
                    IDeviceTypeService deviceService = Context.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
                    if (deviceService != null && deviceType != null)
                    {
                        IPropertyAccess propAccess = deviceService.GetDeviceTypeProxy(deviceType);
                        if (propAccess != null)
                        {
                            PropertyResults pres;
                            os = (string)propAccess.GetProperty("OperatingSystem", out pres) ?? os;
                        }
                    }
                    // Lower-cased with the invariant culture, so the prefix test below does not
                    // depend on the user's locale.
                    os = os.ToLower(System.Globalization.CultureInfo.InvariantCulture);

                    if (!os.StartsWith("windows"))
                    {
                        ctrlRestore.FileType = RestoreFileType.Smart;
                    }

                    if (dialog.Show() == DialogResult.OK)
                    {
                        Restore(selectedDevice, ctrlRestore.RestoreFile, ctrlRestore.FileType);
                    }
                }
                else
                {
                    // Empty settings report NoValidSettings to the current category and close the
                    // transfer through TransferFinished.
                    string msg = rm.GetString("NoValidSettings");
                    TransferMessage(MessageSeverity.Error, msg);
                    TransferFinished(false);
                }
            }
        }

        /// <summary>
        /// Starts the device options operation. The settings dialog is forced, and the call to the
        /// transfer service is deferred to ProSaveStart by a 50 ms timer. A string whose first ';'
        /// is not after position zero does nothing.
        /// </summary>
        public void Options(IHmiDevice selectedDevice)
        {

            CheckCategories();
            currentCategory = categoryOptions;
            currentAction = AppTransferAction.Options;
            ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));

            string link = GetCommunicationSettings(selectedDevice, true, false, true);
            if (link == null)
            {
                return;
            }

            if (link.Length > 0)
            {

                string deviceType = "";
                string deviceLink = "";
                //
                // Parse communication settings
                //
                int index = link.IndexOf(';');
                if (index > 0)
                {
                    deviceType = link.Substring(0, index);
                    deviceLink = link.Substring(index + 1);

                    //
                    // Postpone calling ProSave
                    //

                    proSaveDeviceLink = deviceLink;
                    proSaveDeviceType = deviceType;
                    proSaveDeviceCommand = "Options";
                    // start timer     
                    proSaveTimer = new UtahTimer();
                    // A new timer is created for each call. ProSaveStart unhooks and stops it on
                    // its first tick, so the deferred call runs once.
                    proSaveTimer.Interval = 50;
                    proSaveTimer.Tick += new EventHandler(this.ProSaveStart);
                    proSaveTimer.Start();
                }
            }
            else
            {
                string msg = rm.GetString("NoValidSettings");
                TransferMessage(MessageSeverity.Error, msg);
                TransferFinished(false);
            }
        }

        /// <summary>
        /// Asks whether the device operating system should be updated. Yes returns 1, stores the
        /// continuation callback and dispatches Transfer.OSUpdate with the arguments
        /// {currentDevice, new object()}; the second element makes DoCommand treat the update as
        /// automatic. No returns 2. Any other answer, or a missing UI error service, returns 0.
        /// </summary>
        public static int AskForOSUpdate(IContext context, IWin32Window win32window, object caller, IHmiDevice currentDevice, ContinueTransferEventHandler continueTransferCallback)
        {
            int result = 0;

            // The static callback is cleared on every call and set only when the user agrees to the
            // update. Only the most recent caller can be resumed, and TransferFinished invokes it
            // at most once.
            m_continueTransferHandler = null;

            IUIErrorService uiError = context.GetService(typeof(IUIErrorService)) as IUIErrorService;

            ResourceManager resourceManager = new ResourceManager(typeof(AppTransferSnapIn));

            if (uiError != null)
            {
                DialogResult dialogResult = uiError.DisplayErrorMessage(win32window, MessageBoxButtons.YesNo,
                    UIErrorServiceLevel.Question, resourceManager.GetString("Transfer.OSUpdateRequired.Caption"), resourceManager.GetString("Transfer.OSUpdateRequired.Text"));

                switch (dialogResult)
                {
                    case DialogResult.Yes:
                        result = 1;
                        m_continueTransferHandler = continueTransferCallback;

                        ICommandRouter commandRouter = context.GetService(typeof(ICommandRouter)) as ICommandRouter;
                        object[] args = { currentDevice, new object() };

                        CommandArgs commandArgs = new CommandArgs("Transfer.OSUpdate", "Siemens.Welrator.Hmi.Utah.Transfer.AppTransferSnapIn", true, args);
                        // The command router is used without a null check, so it must be available
                        // when the user answers Yes. The caller object is passed as the sender.
                        commandRouter.DispatchCommand(caller, commandArgs);
                        break;
                    case DialogResult.No:
                        result = 2;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Operating-system update. In automatic mode the settings dialog is suppressed and the
        /// stored settings must pass the checks; otherwise the dialog is forced. Like Options, it
        /// stores the split settings and lets ProSaveStart make the service call after 50 ms.
        /// </summary>
        public void OSUpdate(IHmiDevice selectedDevice)
        {

            CheckCategories();
            currentCategory = categoryOSUpdate;
            currentAction = AppTransferAction.OSUpdate;
            ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));

            // In automatic mode the call passes forceDialog false and suppressDialog true, so an
            // empty result reports NoValidSettings. In manual mode the dialog is forced, and a
            // cancelled dialog returns null and ends quietly.
            string link = GetCommunicationSettings(selectedDevice, !doAutoOSUpdate, doAutoOSUpdate);
            if (link == null)
            {
                return;
            }

            if (link.Length > 0)
            {

                string deviceType = "";
                string deviceLink = "";
                //
                // Parse communication settings
                //
                int index = link.IndexOf(';');
                if (index > 0)
                {
                    deviceType = link.Substring(0, index);
                    deviceLink = link.Substring(index + 1);
                    //
                    // Postpone calling ProSave
                    //

                    proSaveDeviceLink = deviceLink;
                    proSaveDeviceType = deviceType;
                    proSaveDeviceCommand = "OSUpdate";
                    // start timer     
                    proSaveTimer = new UtahTimer();
                    proSaveTimer.Interval = 50;
                    proSaveTimer.Tick += new EventHandler(this.ProSaveStart);
                    proSaveTimer.Start();
                }
            }
            else
            {
                string msg = rm.GetString("NoValidSettings");
                TransferMessage(MessageSeverity.Error, msg);
                TransferFinished(false);
            }
        }

        /// <summary>
        /// Operating-system update from the USB function package dialog. The settings string is
        /// split at the first ';', the image path is resolved for the device type, and the general
        /// ITransferService replaces any stored one. The service gets an empty third argument and
        /// the quoted image path as the fourth. No progress dialog is opened here. Failures are
        /// reported as OSUpdateFailed on the log and user channels.
        /// </summary>
        public void OSUpdateByUSBStick(string deviceSettings)
        {
            CheckCategories();
            currentCategory = categoryOSUpdate;
            currentAction = AppTransferAction.OSUpdate;
            ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));

            if (deviceSettings.Length > 0)
            {
                int index = deviceSettings.IndexOf(';');
                if (index > 0)
                {
                    string deviceType = deviceSettings.Substring(0, index);
                    string deviceLink = deviceSettings.Substring(index + 1);

                    string imagePath = GetImagePath(deviceType);

                    transferService = this.Context.GetService(typeof(ITransferService)) as ITransferService;
                    if (transferService != null)
                    {
                        Exception backupEx = null;
                        TransferResults result = TransferResults.Error;
                        try
                        {
                            // Connect events that should occur only once per transfer action
                            //
                            ConnectEvents();

                            result = transferService.OSUpdate(deviceType, deviceLink, "", imagePath);
                        }
                        catch (Exception e)
                        {
                            backupEx = e;
                            ErrorService.AddMessageToLogFile(this, e);
                        }
                        if (result != TransferResults.Ok)
                        {
                            string msg = rm.GetString("OSUpdateFailed");
                            ErrorService.AddMessage(this, OutputChannels.Log | OutputChannels.User, currentCategory, MessageLevels.Error, msg,
                                null, backupEx);
                        }
                    }
                }
            }
            else
            {
                string msg = rm.GetString("NoValidSettings");
                TransferMessage(MessageSeverity.Error, msg);
                TransferFinished(false);
            }
        }
        /// <summary>
        /// Shows the communication settings dialog; with a device, the device's current interface
        /// is shown. Returns the control's setting string on OK and null on cancel.
        /// GetCommunicationSettings only tests this value for emptiness, then rebuilds the string
        /// from the device or from the stored setting.
        /// </summary>
        public string ComSettings(IHmiDevice selectedDevice)
        {
            //
            // Show communication settings dialog
            // 
            using (SimpleDialog com_dialog = new SimpleDialog())
            {
                com_dialog.FormBorderStyle = FormBorderStyle.FixedSingle;

                IDialog dialog = com_dialog;

                DeviceInterfaceControl devControl = new DeviceInterfaceControl();

                devControl.InitControl(this.Context, true, selectedDevice == null, true, false);

                if (selectedDevice != null)
                {
                    devControl.ShowDeviceSettings(selectedDevice, selectedDevice.DeviceInterface);
                }

                devControl.DecorationType = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorType.Line;
                devControl.DecorationStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorStyle.Line;
                dialog.Add(devControl);
                dialog.Style = DialogStyle.Standard;
                dialog.Buttons = DialogButtons.OK | DialogButtons.Cancel;
                ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));
                string sTitle = rm.GetString("ComSettingsDialogTitle");
                dialog.Title = sTitle;

                //
                // Show dialog box
                //

                if (dialog.Show() == DialogResult.OK)
                {
                    if (selectedDevice != null)
                    {
                        // Writes the edited interface back to the device before the string is
                        // returned, so the re-read in GetCommunicationSettings sees the new
                        // values.
                        selectedDevice.DeviceInterface = devControl.GetSettings();
                    }
                    return devControl.GetSettingString();
                }
            }

            return null;
        }

        /// <summary>
        /// Shows the backup dialog and returns its type and file only on OK. On cancel both outputs
        /// stay empty and false is returned. OK with empty fields still returns true, so
        /// ProSaveStart checks the values again.
        /// </summary>
        public bool BackupSettings(IHmiDevice selectedDevice, out string backupType, out string backupFile)
        {
            backupType = string.Empty;
            backupFile = string.Empty;
            using (SimpleDialog dialog = new SimpleDialog())
            {
                dialog.FormBorderStyle = FormBorderStyle.FixedSingle;

                ProBackupControl ctrlBackup = new ProBackupControl(Context);
                ctrlBackup.DecorationType = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorType.Line;
                ctrlBackup.DecorationStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorStyle.Line;
                ((IDialog)dialog).Add(ctrlBackup);
                ((IDialog)dialog).Style = DialogStyle.Standard;
                ((IDialog)dialog).Buttons = DialogButtons.OK | DialogButtons.Cancel;
                ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));
                string sTitle = rm.GetString("ComSettingsDialogTitle");
                ((IDialog)dialog).Title = sTitle;

                if (((IDialog)dialog).Show() == DialogResult.OK)
                {
                    backupType = ctrlBackup.BackupType;
                    backupFile = ctrlBackup.BackupFile;
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Appends one line with the time and process id to the log file in UTF-16. Before writing,
        /// the file is moved to the ".1" backup when it has reached 1,000,000 bytes. It is also
        /// moved when encoding detection finds Encoding.Default or ASCII, which means no Unicode
        /// byte-order mark. A new file gets a UTF-16 mark because the writer starts at position 0,
        /// so files written only here are moved only for size.
        /// </summary>
        public static void WriteLog(string text)
        {
            //The first part is to check and see if the log file has exceeded the set limit
            try
            {
                if (File.Exists(LogFile))
                {
                    bool isUnicodeEncoding = false;
                    using (StreamReader reader = new StreamReader(LogFile, Encoding.Default, true))
                    {
                        // Peek forces the first read, because StreamReader updates CurrentEncoding
                        // only after it has read.
                        reader.Peek();
                        Encoding encoding = reader.CurrentEncoding;
                        if (encoding == Encoding.Default || encoding == Encoding.ASCII)
                        {
                            isUnicodeEncoding = true;
                        }
                    }

                    //Get the size of the current file
                    FileInfo f1 = new FileInfo(LogFile);

                    //1,000,000 bytes = 1MB (approximately)
                    if (f1.Length >= 1000000 | isUnicodeEncoding)
                    {
                        //The file has gotten too big.
                        //Now delete the backup file if it exists
                        string backup = LogFile + ".1";
                        // Example: a 1,200,000-byte log replaces any older ".1" file, and the next
                        // write starts a fresh file. An IOException while checking or moving is
                        // swallowed, and the write below is still tried.
                        if (File.Exists(backup))
                        {
                            File.Delete(backup);
                        }

                        //Rename our current log file to the backup file
                        File.Move(LogFile, backup);
                    }
                }
            }
            catch (IOException)
            {
                //The log file is probably open
            }

            //
            // Open log file and append text
            //
            try
            {
                // FileShare.Read lets other readers open the log while it is being written.
                // SecurityException and IOException are swallowed; other exceptions, such as
                // UnauthorizedAccessException, reach the caller.
                using (FileStream fs = new FileStream(
                                    LogFile,
                                    FileMode.Append,
                                    FileAccess.Write,
                                    FileShare.Read))
                {
                    using (StreamWriter sw
                        = new StreamWriter(fs, Encoding.Unicode))
                    {
                        //
                        // Write timestamp and pid
                        //
                        sw.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ES"));
                        // The process id is right-aligned to five characters; for example, 812
                        // becomes "(  812) ".
                        string pid = System.Diagnostics.Process.GetCurrentProcess().Id.ToString().PadLeft(5);
                        sw.Write("(" + pid + ") ");
                        //
                        // Write text
                        //
                        sw.WriteLine(text);
                    }
                }
            }
            catch (System.Security.SecurityException)
            {
                // ignore exceptions
            }
            catch (IOException)
            {
                //
                // Other applications may still have log file opened
                // -> writing is not mission critical
                //
            }
        }

        /// <summary>
        /// Shows the device maintenance dialog modally with only a Close button; the control
        /// receives the dialog before it is added. The control is disposed right after the dialog
        /// closes, and the method returns true in every case.
        /// </summary>
        public bool ShowMaintenanceControl(IHmiDevice selectedDevice)
        {
            using (SimpleDialog maintenance_dialog = new SimpleDialog())          
            {
                maintenance_dialog.FormBorderStyle = FormBorderStyle.Sizable;

                IDialog dialog = maintenance_dialog;

                DeviceMaintenanceControl devControl = new DeviceMaintenanceControl();
                devControl.InitDeviceMaintenanceControl(this.Context, selectedDevice);
                devControl.ShowDeviceMaintenanceControl(dialog);
                devControl.DecorationType = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorType.Line;
                devControl.DecorationStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorStyle.Line;
                dialog.Add(devControl);
                dialog.Style = DialogStyle.Standard;
                dialog.Buttons = DialogButtons.Close;
                dialog.Title = devControl.TitleString;
                dialog.Show();
                devControl.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Shows the project upload dialog for the device held in the selectedDevice field. When
        /// Show returns OK, the upload starts without being awaited. A continuation on the current
        /// synchronization context then opens the returned project through the
        /// Project.TransferOpenProject command, or reports ProjectUploadFailed when the task
        /// faulted or was cancelled.
        /// </summary>
        public void ShowProjectUploadControl()
        {
            ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));

            using (SimpleDialog upload_dialog = new SimpleDialog())
            {
                upload_dialog.FormBorderStyle = FormBorderStyle.FixedSingle;

                IDialog dialog = upload_dialog;

                using (ProjectUploadControl devControl = new ProjectUploadControl())
                {
                    devControl.InitDeviceMaintenanceControl(this.Context, selectedDevice);
                    devControl.ShowDeviceMaintenanceControl(dialog);
                    devControl.DecorationType = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorType.Line;
                    devControl.DecorationStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorStyle.Line;
                    dialog.Add(devControl);
                    dialog.Style = DialogStyle.Standard;
                    dialog.Buttons = DialogButtons.Custom | DialogButtons.Close;
                    dialog.SetButtonText(DialogButtons.Custom, rm.GetString("UploadButtonText"));
                    dialog.Title = devControl.TitleString;
                    // The online access and device type are read from the control before the using
                    // blocks dispose it, and the upload keeps running after this method returns.
                    // TaskScheduler.FromCurrentSynchronizationContext needs a current context and
                    // throws InvalidOperationException without one.
                    if (dialog.Show() == DialogResult.OK)
                    {
                        //upload
                        ProjectSourceFileUploadAsync(devControl.CurrentOnlineAccess, devControl.CurrentDeviceTypeInfo).ContinueWith((Task<String> task) =>
                        {
                            // close current project, will be handled by the command
                            if (task.Status == TaskStatus.RanToCompletion)
                            {
                                string projectFile = task.Result;
                                ICommandRouter commandRouter = this.Context.GetService(typeof(ICommandRouter)) as ICommandRouter;
                                // An empty path means no project was restored, so nothing is
                                // opened and no extra message is added.
                                if (commandRouter != null && !string.IsNullOrEmpty(projectFile))
                                {
                                    CommandArgs args = new CommandArgs("Project.TransferOpenProject", new object[] { projectFile });

                                    commandRouter.DispatchCommand(this, args);
                                }
                            }
                            else
                            {
                                MultiLanguageString msg = new MultiLanguageString("ProjectUploadFailed", typeof(AppTransferSnapIn));
                                ErrorService.AddMessage(this, OutputChannels.All, currentCategory, MessageLevels.Error, msg);
                            }
                        }, TaskScheduler.FromCurrentSynchronizationContext());
                    }
                }

            }
        }


        /// <summary>
        ///  The backup operation reads all required data from the selected device and stores
        ///  it into a local back up file. The back up file can be restored later.
        ///  The device is given by its device name and its device link string.
        /// </summary>
        public bool Backup(IHmiDevice selectedDevice, string backupType, string backupFile)
        {
            //
            // Result value per default is normal finish
            //
            bool bResult = false;

            // Same flow as BackupInternal, but the settings are obtained here with the settings
            // dialog forced. A null result (cancelled) returns at once; an empty one reports
            // NoValidSettings and closes the transfer.
            CheckCategories();
            currentCategory = categoryBackup;
            ErrorService.ClearCategory(categoryBackup);
            currentAction = AppTransferAction.Backup;
            //
            // Query communication settings (ComSettings-dialog)
            //
            if (transferService == null)
            {
                transferService = this.Context.GetService(typeof(ITransferService)) as ITransferService;
            }
            if (transferService != null)
            {
                MultiLanguageString sMessage;
                ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));
                string sCommunicationSettings = GetCommunicationSettings(selectedDevice, true, false, true);
                if (sCommunicationSettings == null)
                {
                    return false;
                }
                if (sCommunicationSettings.Length > 0)
                {
                    string deviceType = "";
                    string deviceLink = "";
                    //
                    // Parse communication settings
                    //
                    int index = sCommunicationSettings.IndexOf(';');
                    if (index > 0)
                    {
                        deviceType = sCommunicationSettings.Substring(0, index);
                        deviceLink = sCommunicationSettings.Substring(index + 1);
                    }

                    try
                    {
                        //
                        // Connect events that should occur only once per transfer action
                        //
                        ConnectEvents();
                        //
                        // Set up progress dialog	
                        //
                        string sTitle = rm.GetString("BackupProgressTitle");
                        string sActivity = rm.GetString("ActivityStartBackup");
                        InitializeProgress(sTitle, 100, true, true);

                        UpdateProgress(sActivity, 1);
                        //
                        // Start backup
                        //
                        Exception backupEx = null;
                        TransferResults result = TransferResults.Error;
                        try
                        {
                            // On an Ok return, the progress dialog and event handlers stay in
                            // place until the service raises its finished event. Only a failed or
                            // throwing call closes the transfer here.
                            result = transferService.Backup(deviceType, deviceLink, backupType, backupFile);
                        }
                        catch (Exception e)
                        {
                            ErrorService.AddMessageToLogFile(this, e);
                            backupEx = e;
                        }

                        if (result != TransferResults.Ok)
                        {

                            sMessage = new MultiLanguageString("BackupFailed", typeof(AppTransferSnapIn));
                            ErrorService.AddMessage(this, OutputChannels.All, currentCategory, MessageLevels.Error, sMessage, null, backupEx, null, null, null);
                            FinishTransfer();
                        }
                    }
                    catch (Exception e)
                    {

                        sMessage = new MultiLanguageString("BackupFailed", typeof(AppTransferSnapIn));
                        ErrorService.AddMessage(this, OutputChannels.Log | OutputChannels.User, currentCategory, MessageLevels.Error, sMessage, null, e, null, null, null);
                        FinishTransfer();
                    }
                }
                else
                {
                    string sMsg;
                    sMsg = rm.GetString("NoValidSettings");
                    TransferMessage(MessageSeverity.Error, sMsg);
                    TransferFinished(false);
                }
            }
            return bResult;
        }

        /// <summary>
        ///  The restore operation writes all required data from a previously written
        ///  local backup file to the selected device.
        ///  The device is given by its device name and its device link string.
        /// </summary>
        public bool Restore(IHmiDevice selectedDevice, string restoreFile, RestoreFileType restoreType)
        {
            //
            // Result value per default is normal finish
            //
            bool bResult = false;

            // Restore with loader detection. For Smart files the loader type is read first, and a
            // bootloader file gets the /DOWNLOAD_BOOT switch before the service call.
            CheckCategories();
            currentCategory = categoryRestore;
            ErrorService.ClearCategory(categoryRestore);
            currentAction = AppTransferAction.Restore;
            //
            // Query communication settings (ComSettings-dialog)
            //
            if (transferService == null)
            {
                transferService = this.Context.GetService(typeof(ITransferService)) as ITransferService;
            }
            if (transferService != null)
            {
                MultiLanguageString sMessage;
                ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));
                string sCommunicationSettings = GetCommunicationSettings(selectedDevice, true, false, true); // restore required the correct device type / not mapped
                // In this overload a null settings result (cancelled dialog) takes the same branch
                // as empty settings and reports NoValidSettings.
                if (sCommunicationSettings != null && sCommunicationSettings.Length > 0)
                {
                    string deviceType = "";
                    string deviceLink = "";
                    //
                    // Parse communication settings
                    //
                    int index = sCommunicationSettings.IndexOf(';');
                    if (index > 0)
                    {
                        deviceType = sCommunicationSettings.Substring(0, index);
                        deviceLink = sCommunicationSettings.Substring(index + 1);
                    }

                    try
                    {
                        string loaderType = "Loader";
                        if (restoreType == RestoreFileType.Smart)
                        {
                            // GetLoaderType asks the service to write the loader information into
                            // a file named by Path.GetRandomFileName, with no folder. It returns
                            // that name, or null on failure.
                            var loaderTypeFile = GetLoaderType(restoreFile);
                            if (loaderTypeFile != null && loaderTypeFile.Length > 0 && File.Exists(loaderTypeFile))
                            {
                                var document = new System.Xml.XmlDocument();
                                document.Load(loaderTypeFile);
                                // The inner break leaves only the attribute loop. With several
                                // BlChannel elements, the last one that carries LoaderType wins;
                                // without any, "Loader" stays.
                                foreach (System.Xml.XmlNode node in document.GetElementsByTagName("BlChannel"))
                                {
                                    foreach (System.Xml.XmlAttribute a in node.Attributes)
                                    {
                                        if (a.Name.Equals("LoaderType", StringComparison.OrdinalIgnoreCase))
                                        {
                                            loaderType = a.Value;
                                            break;
                                        }
                                    }
                                }
                            }

                            // Exact, case-sensitive match. Example: a path that contains a space
                            // becomes the quoted path followed by " /DOWNLOAD_BOOT"; a path
                            // without spaces only gets the switch appended.
                            if (loaderType == "Bootloader")
                            {
                                //quotes
                                if (restoreFile.IndexOf(' ') > -1)
                                {
                                    restoreFile = "\"" + restoreFile + "\"";
                                }

                                restoreFile = restoreFile + " /DOWNLOAD_BOOT";
                            }
                        }

                        //
                        // Connect events that should occur only once per transfer action
                        //
                        ConnectEvents();
                        //
                        // Set up progress dialog
                        //
                        string sTitle = rm.GetString("RestoreProgressTitle");
                        string sActivity = rm.GetString("ActivityStartRestore");
                        InitializeProgress(sTitle, 100, true, true);

                        UpdateProgress(sActivity, 1);
                        //
                        // Start restore
                        //
                        Exception backupEx = null;
                        TransferResults result = TransferResults.Error;
                        try
                        {
                            result = transferService.Restore(deviceType, deviceLink, restoreFile);
                        }
                        catch (Exception e)
                        {
                            ErrorService.AddMessageToLogFile(this, e);
                            backupEx = e;
                        }

                        if (result != TransferResults.Ok)
                        {
                            sMessage = new MultiLanguageString("RestoreFailed", typeof(AppTransferSnapIn));
                            ErrorService.AddMessage(this, OutputChannels.All, currentCategory, MessageLevels.Error, sMessage, null, backupEx, null, null, null);
                            FinishTransfer();

                        }
                    }
                    catch (Exception e)
                    {

                        sMessage = new MultiLanguageString("RestoreFailed", typeof(AppTransferSnapIn));
                        ErrorService.AddMessage(this, OutputChannels.Log | OutputChannels.User, currentCategory, MessageLevels.Error, sMessage, null, e, null, null, null);
                        FinishTransfer();
                    }
                }
                else
                {
                    string sMsg;
                    sMsg = rm.GetString("NoValidSettings");
                    TransferMessage(MessageSeverity.Error, sMsg);
                    TransferFinished(false);
                }
            }
            return bResult;
        }

        public string GetLoaderType(string restoreFile)
        {
            string tmpFile = null;

            currentAction = AppTransferAction.Restore;

            if (transferService == null)
            {
                transferService = this.Context.GetService(typeof(ITransferService)) as ITransferService;
            }

            if (transferService != null)
            {
                try
                {
                    Exception backupEx = null;
                    TransferResults result = TransferResults.Error;
                    try
                    {
                        tmpFile = Path.GetRandomFileName();

                        if (tmpFile.IndexOf(' ') > -1)
                        {
                            tmpFile = "\"" + tmpFile + "\"";
                        }

                        if (restoreFile.IndexOf(' ') > -1)
                        {
                            restoreFile = "\"" + restoreFile + "\"";
                        }


                        string restoreParams = restoreFile + " GET_LOADER_TYPE@" + tmpFile;
                        result = transferService.Restore(currentProSaveType, "", restoreParams);
                    }
                    catch (Exception e)
                    {
                        ErrorService.AddMessageToLogFile(this, e);
                        backupEx = e;
                    }

                    if (result != TransferResults.Ok)
                    {
                        tmpFile = null;
                        MultiLanguageString sMessage = new MultiLanguageString("RestoreFailed", typeof(AppTransferSnapIn));
                        ErrorService.AddMessage(this, OutputChannels.All, currentCategory, MessageLevels.Error, sMessage, null, backupEx, null, null, null);
                    }
                }
                catch (Exception e)
                {
                    MultiLanguageString sMessage = new MultiLanguageString("RestoreFailed", typeof(AppTransferSnapIn));
                    ErrorService.AddMessage(this, OutputChannels.Log | OutputChannels.User, currentCategory, MessageLevels.Error, sMessage, null, e, null, null, null);
                }
            }

            return tmpFile;
        }

        /// <summary>
        /// Builds a readable description of the communication settings. With a project open and a
        /// device selected, it uses the device's official name and interface parameters; an unknown
        /// interface shows "COM1;115200". With a project open and no device, it shows an error box
        /// and returns an empty string. Without a project, it describes the stored settings through
        /// GetFriendlyLinkInfo.
        /// </summary>
        string DisplayComSettings(IHmiDevice selectedDevice)
        {
            string sCommunicationSettings = "";

            ResourceManager rm = new ResourceManager(typeof(TransferResources));
            if (IsProjectOpen())
            {
                if (selectedDevice != null)
                {
                    //
                    // Get existing settings from device
                    //
                    DeviceInterfaceInfo info = selectedDevice.DeviceInterface;
                    sCommunicationSettings = selectedDevice.GetDeviceTypeInfo().OfficialDeviceName + ": ";
                    if (info.InterfaceType == DEVICEMODESERIAL)
                    {
                        sCommunicationSettings += info.Parameter1 + "; " + info.Parameter2;
                    }
                    else if (info.InterfaceType == DEVICEMODEMPI)
                    {
                        string sMPI = rm.GetString("ModeMPI.Text");
                        sCommunicationSettings += sMPI + "; " + info.Parameter1;
                    }
                    else if (info.InterfaceType == DEVICEMODEETHERNET)
                    {
                        string sEthernet = rm.GetString("ModeEthernet.Text");
                        sCommunicationSettings += sEthernet + "; " + info.Parameter2;
                    }
                    else if (info.InterfaceType == DEVICEMODES7ETHERNET)
                    {
                        string sS7Ethernet = rm.GetString("ModeS7Ethernet.Text");
                        sCommunicationSettings += sS7Ethernet + "; " + info.Parameter2;
                    }
                    else if (info.InterfaceType == DEVICEMODEUSB)
                    {
                        string sUsb = rm.GetString("ModeUSB.Text");
                        sCommunicationSettings += sUsb;
                    }
                    else if (info.InterfaceType == DEVICEMODEUSBSERIAL)
                    {
                        string sSerial = rm.GetString("ModeUSBSerial.Text");
                        sCommunicationSettings += sSerial;
                    }
                    else if (info.InterfaceType == DEVICEMODEUSBSTICK)
                    {
                        string sUsb = rm.GetString("ModeUSBStick.Text");
                        sCommunicationSettings += sUsb + "; " + info.Parameter1;
                    }
                    else if (info.InterfaceType == DEVICEMODESERIALPPI)
                    {
                        string sSerial = rm.GetString("ModeSerialPPI.Text");
                        sCommunicationSettings += sSerial;
                    }
                    else if (info.InterfaceType == DEVICEMODEHTTP)
                    {
                        string sHTTP = rm.GetString("ModeHTTP.Text");
                        sCommunicationSettings += sHTTP + "; " + info.Parameter1;
                        sCommunicationSettings += " " + info.Parameter2;
                    }
                    else if (info.InterfaceType == DEVICEMODEFILE)
                    {
                        string sHTTP = rm.GetString("ModeFile.Text");
                        sCommunicationSettings += sHTTP + "; " + info.Parameter1;
                    }
                    else
                    {
                        sCommunicationSettings += "COM1;115200";
                    }

                }
                else
                {
                    string sMessage = rm.GetString("NoDeviceSelectedMessage");
                    string sCaption = rm.GetString("NoDeviceSelectedCaption");
                    TransferMessageBox(sMessage, sCaption, 0, MB_ICONSTOP | MB_OK, MB_OK);
                }


            }
            else
            {
                string hlp = GetCommunicationSettings(selectedDevice, false, false);
                sCommunicationSettings = GetFriendlyLinkInfo(hlp, false);
            }
            return sCommunicationSettings;
        }


        /// <summary>
        /// Finds the DEVICE entry in a ';'-separated communication string and resolves it to a
        /// device type. Each entry is split at its first '='; an entry without '=' has an empty
        /// value, and a later DEVICE entry overrides an earlier one. Example: "DEVICE=X;IMAGE=V"
        /// looks up "X". Returns null for null or empty input, a missing entry, or a missing device
        /// type service.
        /// </summary>
        System.Type GetTypeFromLinkInfo(string deviceLink)
        {
            System.Type deviceType = null;

            if (deviceLink == null || deviceLink.Length == 0)
            {
                return null;
            }

            // Get device name from link info
            string[] info = deviceLink.Split(';');


            string strDevice = "";
            foreach (string kvpair in info)
            {
                string kv = "";
                string vl = "";
                int beg = kvpair.IndexOf('=');
                if (beg > -1)
                {
                    kv = kvpair.Substring(0, beg);
                    vl = kvpair.Substring(beg + 1);
                }
                else
                {
                    kv = kvpair;
                }

                switch (kv)
                {
                    case "DEVICE":
                        strDevice = vl;
                        break;
                }
            }
            IDeviceTypeService deviceService = UtahApplication.ManagerContext.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
            if (deviceService != null && !string.IsNullOrEmpty(strDevice))
            {
                deviceType = deviceService.GetDeviceType(strDevice, false);
            }

            return deviceType;
        }

        /// <summary>
        /// Returns the device type's InternalVersionAndName, or an empty string when the service or
        /// the type info is missing. Lookup exceptions are logged and also give an empty string.
        /// </summary>
        string GetInternalDeviceName(System.Type deviceType)
        {
            string internalName = string.Empty;
            IDeviceTypeService deviceService = UtahApplication.ManagerContext.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
            if (deviceService != null)
            {
                try
                {
                    IDeviceTypeInfo devType = deviceService.GetDeviceTypeInfo(deviceType, false);
                    if (devType != null)
                    {
                        internalName = devType.InternalVersionAndName;
                    }
                }
                catch (Exception e)
                {
                    ErrorService.AddMessage(this, OutputChannels.Log, e);
                }
            }
            return internalName;
        }

        /// <summary>
        /// Restores a given file without loader detection. The settings come from a forced settings
        /// dialog; a null result (cancelled) returns false at once, and an empty one reports
        /// NoValidSettings.
        /// </summary>
        public bool Restore(IHmiDevice selectedDevice, string restoreFile)
        {
            //
            // Result value per default is normal finish
            //
            bool bResult = false;

            CheckCategories();
            currentCategory = categoryRestore;
            ErrorService.ClearCategory(categoryRestore);
            currentAction = AppTransferAction.Restore;
            //
            // Query communication settings (ComSettings-dialog)
            //
            if (transferService == null)
            {
                transferService = this.Context.GetService(typeof(ITransferService)) as ITransferService;
            }
            if (transferService != null)
            {
                MultiLanguageString sMessage;
                ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));
                string sCommunicationSettings = GetCommunicationSettings(selectedDevice, true, false, true);
                if (sCommunicationSettings == null)
                {
                    return false;
                }
                if (sCommunicationSettings.Length > 0)
                {
                    string deviceType = "";
                    string deviceLink = "";
                    //
                    // Parse communication settings
                    //
                    int index = sCommunicationSettings.IndexOf(';');
                    if (index > 0)
                    {
                        deviceType = sCommunicationSettings.Substring(0, index);
                        deviceLink = sCommunicationSettings.Substring(index + 1);
                    }

                    try
                    {
                        //
                        // Connect events that should occur only once per transfer action
                        //
                        ConnectEvents();
                        //
                        // Set up progress dialog
                        //
                        string sTitle = rm.GetString("RestoreProgressTitle");
                        string sActivity = rm.GetString("ActivityStartRestore");
                        InitializeProgress(sTitle, 100, true, true);

                        UpdateProgress(sActivity, 1);
                        //
                        // Start restore
                        //
                        Exception backupEx = null;
                        TransferResults result = TransferResults.Error;
                        try
                        {
                            result = transferService.Restore(deviceType, deviceLink, restoreFile);
                        }
                        catch (Exception e)
                        {
                            ErrorService.AddMessageToLogFile(this, e);
                            backupEx = e;
                        }

                        if (result != TransferResults.Ok)
                        {

                            sMessage = new MultiLanguageString("RestoreFailed", typeof(AppTransferSnapIn));

                            ErrorService.AddMessage(this, OutputChannels.All, currentCategory, MessageLevels.Error, sMessage, null, backupEx, null, null, null);
                        }
                    }
                    catch (Exception e)
                    {
                        sMessage = new MultiLanguageString("RestoreFailed", typeof(AppTransferSnapIn));
                        ErrorService.AddMessage(this, OutputChannels.Log | OutputChannels.User, currentCategory, MessageLevels.Error, sMessage, null, e, null, null, null);
                    }
                }
                else
                {
                    string sMsg;
                    sMsg = rm.GetString("NoValidSettings");

                    TransferMessage(MessageSeverity.Error, sMsg);
                    TransferFinished(false);
                }
            }
            return bResult;
        }

        /// <summary>
        /// Only clears the options category; it starts no transfer and returns false.
        /// </summary>
        public bool Options(string selection, string parameter)
        {
            ErrorService.ClearCategory(categoryOptions);
            return false;
        }


        public string RestoreInfo(string filePath)
        {
            string tmpFile = null;

            currentAction = AppTransferAction.Restore;

            if (transferService == null)
            {
                transferService = this.Context.GetService(typeof(ITransferService)) as ITransferService;
            }

            if (transferService != null)
            {
                try
                {
                    Exception backupEx = null;
                    TransferResults result = TransferResults.Error;
                    try
                    {
                        tmpFile = Path.GetRandomFileName();
                        if (tmpFile.IndexOf(' ') > -1)
                        {
                            tmpFile = "\"" + tmpFile + "\"";
                        }
                        if (filePath.IndexOf(' ') > -1)
                        {
                            filePath = "\"" + filePath + "\"";
                        }

                        string restoreParams = filePath + " GET_FILE_INFO@" + tmpFile;
                        result = transferService.Restore(currentProSaveType, "", restoreParams);
                    }
                    catch (Exception e)
                    {
                        ErrorService.AddMessageToLogFile(this, e);
                        backupEx = e;
                    }

                    if (result != TransferResults.Ok)
                    {
                        tmpFile = null;
                        MultiLanguageString sMessage = new MultiLanguageString("RestoreFailed", typeof(AppTransferSnapIn));
                        ErrorService.AddMessage(this, OutputChannels.All, currentCategory, MessageLevels.Error, sMessage, null, backupEx, null, null, null);
                    }
                }
                catch (Exception e)
                {
                    MultiLanguageString sMessage = new MultiLanguageString("RestoreFailed", typeof(AppTransferSnapIn));
                    ErrorService.AddMessage(this, OutputChannels.Log | OutputChannels.User, currentCategory, MessageLevels.Error, sMessage, null, e, null, null, null);
                }
            }

            return tmpFile;
        }

        /// <summary>
        /// Resolves IStartupCheckService from the context and uses it through ICommandTarget. A
        /// non-null result is cached in startupCheckService.
        /// </summary>
        ICommandTarget StartupCheckService
        {
            get
            {
                if (startupCheckService == null)
                {
                    startupCheckService = this.Context.GetService(typeof(IStartupCheckService)) as ICommandTarget;
                }
                return startupCheckService;
            }
        }

        /// <summary>
        /// Registers five output categories once per instance and stores their ids; the first
        /// registration also resets currentCategory to 2. Callers assign currentCategory after this
        /// call, so their own category takes effect.
        /// </summary>
        void CheckCategories()
        {
            if (!categoriesRegistered)
            {
                categoryBackup = ErrorService.RegisterCategory(new MultiLanguageString("CategoryBackup", typeof(AppTransferSnapIn)));
                categoryRestore = ErrorService.RegisterCategory(new MultiLanguageString("CategoryRestore", typeof(AppTransferSnapIn)));
                categoryOSUpdate = ErrorService.RegisterCategory(new MultiLanguageString("CategoryOSUpdate", typeof(AppTransferSnapIn)));
                categoryOptions = ErrorService.RegisterCategory(new MultiLanguageString("CategoryOptions", typeof(AppTransferSnapIn)));
                categoryRescueStick = ErrorService.RegisterCategory(new MultiLanguageString("CategoryRescueStick", typeof(AppTransferSnapIn)));
                currentCategory = 2;
                categoriesRegistered = true;
            }
        }


        /// <summary>
        /// Attaches the six handlers to the current transferService, which must not be null. The
        /// flag records only that handlers were added, not to which service instance.
        /// DisconnectEvents therefore removes them from whatever transferService holds at that
        /// time.
        /// </summary>
        void ConnectEvents()
        {
            if (!bEventsConnected)
            {
                //
                // Install internal event handlers
                //
                transferService.TransferServiceStatus += new TransferStatusEventHandler(TransferStatus);
                transferService.TransferServiceMessage += new TransferMessageEventHandler(TransferMessage);
                transferService.TransferServiceFinished += new TransferFinishedEventHandler(TransferFinished);
                transferService.TransferServiceMessageBox += new TransferMessageBoxEventHandler(TransferMessageBox);
                transferService.TransferServiceInput += new TransferInputEventHandler(TransferInput);
                transferService.TransferServiceEnableCancel += new EnableCancelEventHandler(TransferEnableCancel);
                bEventsConnected = true;
            }
        }


        /// <summary>
        /// Removing with new delegate instances works because delegate equality compares the target
        /// and the method.
        /// </summary>
        void DisconnectEvents()
        {
            if (bEventsConnected)
            {
                //
                // Remove internal event handlers
                //
                transferService.TransferServiceStatus -= new TransferStatusEventHandler(TransferStatus);
                transferService.TransferServiceMessage -= new TransferMessageEventHandler(TransferMessage);
                transferService.TransferServiceFinished -= new TransferFinishedEventHandler(TransferFinished);
                transferService.TransferServiceMessageBox -= new TransferMessageBoxEventHandler(TransferMessageBox);
                transferService.TransferServiceInput -= new TransferInputEventHandler(TransferInput);
                transferService.TransferServiceEnableCancel -= new EnableCancelEventHandler(TransferEnableCancel);
                bEventsConnected = false;
            }
        }

        #endregion

        #region Links

        // Get Selected Device
        public IHmiDevice GetSelectedDevice()
        {
            // Returns the device of the global focus service's primary selection. It returns null
            // when no project is open, when the service is missing, or when the selection is not
            // an IHmiObject with an IHmiDevice.
            if (!IsProjectOpen())
            {
                return null;
            }
            ISelectionService ss = this.Context.GetService(typeof(IGlobalFocusService)) as IGlobalFocusService;
            IHmiObject ho = ss?.PrimarySelection as IHmiObject;
            IHmiDevice device = ho?.Device as IHmiDevice;
            return device;
        }

        /// <summary>
        /// Timer tick that performs a deferred transfer call. It unhooks and stops the timer first
        /// so it runs once, clears the repeat filter, and refuses S7 Ethernet links. It then calls
        /// the service for the stored command word with the stored device type and link. The
        /// finally block resets doAutoOSUpdate on every path, including the early return.
        /// </summary>
        private void ProSaveStart(System.Object sender, EventArgs e)
        {
            try
            {
                proSaveTimer.Tick -= new EventHandler(this.ProSaveStart);
                proSaveTimer.Stop();
                proSaveTimer = null;
                PreviousMessage = string.Empty;

                MultiLanguageString sMessage;

                if (proSaveDeviceLink.Contains(DEVICEMODES7ETHERNET))
                {
                    sMessage = new MultiLanguageString("NotSupportedOnS7Ethernet", typeof(AppTransferSnapIn));
                    // The refusal is reported on the log, user and global channels, and no service
                    // call is made.
                    ErrorService.AddMessage(this, OutputChannels.Log | OutputChannels.User | OutputChannels.Global, currentCategory, MessageLevels.Error, sMessage, null, null, null, null, null);
                    return;
                }

                if (proSaveDeviceCommand == "Backup")
                {
                    if (transferService == null)
                    {
                        transferService = this.Context.GetService(typeof(ITransferService)) as ITransferService;
                    }
                    if (transferService != null)
                    {
                        try
                        {
                            //
                            // Connect events that should occur only once per transfer action
                            //
                            ConnectEvents();

                            // Asks for the backup type and file. Empty values report
                            // NoValidSettings and close the transfer; a cancelled dialog does
                            // nothing.
                            if (BackupSettings(GetSelectedDevice(), out string backupType, out string backupFile))
                            {
                                if (backupType == string.Empty || backupFile == string.Empty)
                                {
                                    ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));
                                    string msg = rm.GetString("NoValidSettings");
                                    TransferMessage(MessageSeverity.Error, msg);
                                    TransferFinished(false);
                                }
                                else
                                {
                                    transferService.Backup(proSaveDeviceType, proSaveDeviceLink, backupType, backupFile);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            sMessage = new MultiLanguageString("BackupFailed", typeof(AppTransferSnapIn));
                            ErrorService.AddMessage(this, OutputChannels.Log | OutputChannels.User, currentCategory, MessageLevels.Error,
                                sMessage, null, ex);
                        }
                    }
                }
                else if (proSaveDeviceCommand == "Restore")
                {
                    if (transferService == null)
                    {
                        transferService = this.Context.GetService(typeof(ITransferService)) as ITransferService;
                    }
                    if (transferService != null)
                    {
                        try
                        {
                            //
                            // Connect events that should occur only once per transfer action
                            //
                            ConnectEvents();

                            transferService.Restore(proSaveDeviceType, proSaveDeviceLink, "");
                        }
                        catch (Exception ex)
                        {
                            sMessage = new MultiLanguageString("RestoreFailed", typeof(AppTransferSnapIn));
                            ErrorService.AddMessage(this, OutputChannels.Log | OutputChannels.User, currentCategory, MessageLevels.Error,
                                sMessage, null, ex);
                        }
                    }
                }
                else if (proSaveDeviceCommand == "Options")
                {
                    if (transferService == null)
                    {
                        transferService = this.Context.GetService(typeof(ITransferService)) as ITransferService;
                    }
                    if (transferService != null)
                    {
                        try
                        {
                            //
                            // Connect events that should occur only once per transfer action
                            //
                            ConnectEvents();
                            transferService.Options(proSaveDeviceType, proSaveDeviceLink, "", "");
                        }
                        catch (Exception ex)
                        {
                            sMessage = new MultiLanguageString("OptionsFailed", typeof(AppTransferSnapIn));
                            ErrorService.AddMessage(this, OutputChannels.Log | OutputChannels.User, currentCategory, MessageLevels.Error, sMessage, null, ex);
                        }
                    }
                }
                else if (proSaveDeviceCommand == "OSUpdate")
                {
                    // A device from the last Transfer.OSUpdate command selects a service for its
                    // type; otherwise the general ITransferService is used. Either way, the result
                    // replaces the stored service.
                    if (selectedDevice != null)
                    {
                        transferService = TransferServiceExtensions.GetTransferService(Context, selectedDevice.DeviceType);
                    }
                    else
                    {
                        transferService = this.Context.GetService(typeof(ITransferService)) as ITransferService;
                    }

                    if (transferService != null)
                    {
                        // Trim the quotes added by GetImagePath
                        string imagePath = GetImagePath(proSaveDeviceType).Replace("\"", "");
                        // In automatic mode the parameters become "/DOWNLOAD <path>" without
                        // quotes, and a progress dialog is opened. Otherwise the parameters stay
                        // empty and no progress dialog is opened here.
                        string proSaveParams = string.Empty;

                        // automatic OS Update, start ProSave download command and show progress
                        if (doAutoOSUpdate)
                        {
                            proSaveParams = "/DOWNLOAD " + imagePath;

                            ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));
                            string sTitle = rm.GetString("OSUpdateDialogTitle");
                            string sActivity = rm.GetString("OSUpdateProgressTitle");

                            InitializeProgress(sTitle, 100, true, true);
                            UpdateProgress(sActivity, 1);
                        }

                        try
                        {
                            //
                            // Connect events that should occur only once per transfer action
                            //
                            ConnectEvents();

                            transferService.OSUpdate(proSaveDeviceType, proSaveDeviceLink, imagePath, proSaveParams);
                        }
                        catch (Exception ex)
                        {
                            sMessage = new MultiLanguageString("OSUpdateFailed", typeof(AppTransferSnapIn));
                            ErrorService.AddMessage(this, OutputChannels.Log | OutputChannels.User, currentCategory, MessageLevels.Error, sMessage, null, ex);
                            // Only a thrown exception closes the transfer here; a returned result
                            // is left to the service's events.
                            FinishTransfer();
                        }
                    }
                }
            }
            finally
            {
                doAutoOSUpdate = false;
            }
        }


        /// <summary>
        /// Finds the operating-system image for a device type given as "DEVICE=&lt;name&gt;" and
        /// returns it wrapped in double quotes. The image name and folder come from
        /// DeviceMapping_&lt;name&gt;.xml in the transfer folder. That folder is the type's
        /// Transfer_OverrideTransferDirectory property or, when that is empty,
        /// "&lt;major&gt;.&lt;minor&gt;" of the application version. When the composed file does
        /// not exist, a path under a registry image folder is tried instead.
        /// </summary>
        public string GetImagePath(string deviceType)
        {
            string imagePath = "";
            string imageFileName = "";
            string imageFolder = "";
            // The input must contain '='. The text after the first '=', up to any next '=', is the
            // device name.
            string dtype = deviceType.Split(new char[] { '=' })[1];
            string posd = UtahApplication.BaseDirectory;
            string major = UtahApplication.Configuration.VersionInfo.Version.Major.ToString();
            string minor = UtahApplication.Configuration.VersionInfo.Version.Minor.ToString();
            string overrideTransferDirectory = string.Empty;

            IDeviceTypeService deviceTypeService = Context.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
            if (deviceTypeService != null)
            {
                IPropertyAccess propAccess = deviceTypeService.GetDeviceTypeProxy(dtype);
                if (propAccess != null)
                {
                    PropertyResults pres;
                    overrideTransferDirectory = (string)propAccess.GetProperty("Transfer_OverrideTransferDirectory", out pres);
                }
            }

            // Catch if property is not set - fallback to major.minor
            if (string.IsNullOrWhiteSpace(overrideTransferDirectory))
            {
                overrideTransferDirectory = major + "." + minor;
            }

            string transferFolder = Path.Combine(posd, "Transfer", overrideTransferDirectory);
            // The images root is the parent of the base directory: everything up to its last
            // backslash, plus the images folder name. Example: base "C:\App\Bin" gives "C:\App\"
            // followed by that name, while a base that ends in a backslash keeps the base itself.
            string imageRoot = posd.Substring(0, posd.LastIndexOf('\\') + 1) + NortaVelConfiguration.ImagesDirectoryName;
            string device_map = Path.Combine(transferFolder, "DeviceMapping_" + dtype + ".xml");
            if (File.Exists(device_map))
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(device_map);
                // The image name comes from the first GenerateImage/Datastore ImageName attribute
                // anywhere in the file. The folder comes from the device's imagefolder attribute,
                // or from its imagename attribute when imagefolder is missing or empty.
                System.Xml.XmlNode node = doc.SelectSingleNode("//GenerateImage/Datastore/@ImageName");
                if (node != null)
                {
                    imageFileName = node.Value;
                }
                System.Xml.XmlNode inode = doc.SelectSingleNode("/DeviceMapping/ProsSave/device/@imagefolder");
                if (inode == null || string.IsNullOrEmpty(inode.Value))
                {
                    inode = doc.SelectSingleNode("/DeviceMapping/ProsSave/device/@imagename");
                }
                if (inode != null)
                {
                    imageFolder = inode.Value;
                }
            }

            if (!string.IsNullOrEmpty(imageFolder))
            {
                if (!string.IsNullOrEmpty(imageFileName))
                {
                    imagePath = imageRoot + "\\" + imageFolder + "\\" + imageFileName;
                }

                // With a folder but no file name, imagePath is still empty, so the registry
                // fallback is tried. Path.Combine with an empty last part then yields just the
                // folder path.
                if (!File.Exists(imagePath))
                {
                    try
                    {
                        // Setup key under HKEY_LOCAL_MACHINE, read for its "Image Path" value.
                        // OutOfMemoryException is rethrown; any other failure is logged and the
                        // current path is kept.
                        using (Microsoft.Win32.RegistryKey smartInstallSetupKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\SIEMENS\\WCFSMARTSetup"))
                        {
                            if (smartInstallSetupKey != null)
                            {
                                object installSetupValue = smartInstallSetupKey.GetValue("Image Path");
                                if (installSetupValue != null)
                                {
                                    imagePath = Path.Combine(installSetupValue.ToString(), imageFolder, imageFileName);
                                }
                            }
                        }
                    }
                    catch (OutOfMemoryException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        WriteLog(ex.ToString());
                        ErrorService.AddMessage(this, OutputChannels.Log, ex);
                    }
                }
            }
            // Quotes are added only when neither end already has one. Example: C:\Img\a.img gets a
            // quote at each end, and an empty path becomes two quote characters.
            if (!imagePath.StartsWith("\"") && !imagePath.EndsWith("\""))
            {
                imagePath = "\"" + imagePath + "\"";
            }
            return imagePath;
        }
        /// <summary>
        /// Ends a transfer. Handlers are removed first, so no later event reaches a closed dialog;
        /// then the progress dialog closes and the service cleans up.
        /// </summary>
        void FinishTransfer()
        {
            DisconnectEvents();
            CloseProgress();
            if (transferService != null)
            {
                transferService.CleanUp();
            }
        }

        /// <summary>
        /// Case-insensitive membership test that lower-cases both sides with the invariant culture.
        /// A null array or a null search text gives false.
        /// </summary>
        bool ArrayContains(string[] array, string toFind)
        {
            if (array == null)
            {
                return false;
            }
            if (toFind == null)
            {
                return false;
            }
            string toSearchFor = toFind.ToLowerInvariant();

            foreach (string id in array)
            {
                if (id.ToLowerInvariant() == toSearchFor) return true;
            }

            return false;
        }

        /// <summary>
        /// True for anything Uri.CheckHostName accepts: IPv4 and IPv6 addresses and DNS-style
        /// names. Null or empty text gives Unknown and therefore false, and a value with a space is
        /// also Unknown.
        /// </summary>
        bool IsIpAddressValid(string ipAddressOrHostName)
        {
            return Uri.CheckHostName(ipAddressOrHostName ?? string.Empty) != UriHostNameType.Unknown;
        }

        /// <summary>
        /// Checks that a device type supports an interface by looking up the interface's id in the
        /// type's Transfer_ESInterfaces list. Ethernet and S7 Ethernet also need parameter2 to be a
        /// valid host. A missing device type service or proxy, a null list, or an unknown interface
        /// name gives false.
        /// </summary>
        bool CheckCommunicationSettings(Type deviceType, string deviceInterface, string parameter2)
        {
            //
            // Check access to service
            //
            IDeviceTypeService service = (IDeviceTypeService)this.Context.GetService((typeof(IDeviceTypeService)));
            if (service == null)
            {
                return false;
            }

            IPropertyAccess prop = service.GetDeviceTypeProxy(deviceType);
            if (prop != null)
            {
                PropertyResults pres;
                // The property must be a string array or null; null makes every ArrayContains call
                // below return false.
                string[] interfaceID = (string[])prop.GetProperty("Transfer_ESInterfaces", out pres);
                switch (deviceInterface)
                {
                    case DEVICEMODEUSBSERIAL:
                        {
                            return ArrayContains(interfaceID, "serialviausbppi");
                        }

                    case DEVICEMODEUSBSTICK:
                        {
                            return ArrayContains(interfaceID, "usb-stick");
                        }

                    case DEVICEMODESERIALPPI:
                        {
                            return ArrayContains(interfaceID, "serialviaserialppi");
                        }
                    case DEVICEMODESERIAL:
                        {
                            return ArrayContains(interfaceID, "serial");
                        }

                    case DEVICEMODEMPI:
                        {
                            return ArrayContains(interfaceID, "mpi/dp");
                        }

                    case DEVICEMODEETHERNET:
                        {
                            return ArrayContains(interfaceID, "ethernet") && IsIpAddressValid(parameter2);
                        }

                    case DEVICEMODES7ETHERNET:
                        {
                            return ArrayContains(interfaceID, "s7ethernet") && IsIpAddressValid(parameter2);
                        }

                    case DEVICEMODEUSB:
                        {
                            return ArrayContains(interfaceID, "usb");
                        }

                    case DEVICEMODEHTTP:
                        {
                            return ArrayContains(interfaceID, "http");
                        }

                    case DEVICEMODEFILE:
                        {
                            return ArrayContains(interfaceID, "file");
                        }
                    default:
                        {
                            return false;
                        }
                }
            }

            return false;
        }
        /// <summary>
        /// A non-empty Parameter4 accepts the device without any interface check. Otherwise the
        /// device's type, interface and Parameter2 are checked.
        /// </summary>
        bool CheckCommunicationSettings(IHmiDevice device)
        {
            if (device == null)
            {
                return false;
            }
            DeviceInterfaceInfo info = device.DeviceInterface;
            string deviceInterface = info.InterfaceType;
            return !string.IsNullOrEmpty(info.Parameter4) || CheckCommunicationSettings(device.GetDeviceType(), deviceInterface, info.Parameter2);
        }
        /// <summary>
        /// Builds or validates the communication string. Without a device, it returns the stored
        /// user setting unchecked when checkSettings is false. Otherwise it returns the setting
        /// only if every field passes, and any failed check gives an empty string. With a device,
        /// it builds a string from the device's type info and interface, for example
        /// "DEVICE=N;IMAGE=V;INTERFACE=SERIAL;PARAMS=COM1#115200;".
        /// </summary>
        string GetCommunicationSettingsString(IHmiDevice selectedDevice, bool checkSettings)
        {
            // selecteddevice = null -> project mode
            if (selectedDevice == null)
            {
                ICustomizationService customizationService = this.Context.GetService(typeof(ICustomizationService)) as ICustomizationService;
                string settingStr = customizationService?.GetSettingString(CustomizationTypes.User, settingNameCom);
                if (!checkSettings)
                {
                    return settingStr;
                }
                // A missing setting becomes an empty array. Fewer than three non-empty parts fails
                // before any key is read.
                string[] parts = settingStr?.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) ?? new string[] { };
                if (parts.Length < 3)
                {
                    return string.Empty;
                }

                string deviceType = string.Empty;
                string deviceImage = string.Empty;
                string deviceInterface = string.Empty;
                string deviceParams = string.Empty;
                // General settings: DEVICE=<Internal-Name+Version>;IMAGE=<OfficialVersion>;INTERFACE=<ID>;PARAMS=<Parameter#1>#<Parameter#2>
                foreach (string kvpair in parts)
                {
                    // Each part must contain exactly one '='. "PARAMS=a=b" splits into three
                    // pieces and fails, as does any key not listed below.
                    string[] k_v = kvpair.Split(new char[] { '=' });
                    if (k_v.Length != 2)
                    {
                        return string.Empty;
                    }
                    switch (k_v[0])
                    {
                        case "OTHER":
                            break;
                        case "DEVICE":
                            deviceType = k_v[1];
                            break;
                        case "IMAGE":
                            deviceImage = k_v[1];
                            break;
                        case "INTERFACE":
                            deviceInterface = k_v[1];
                            break;
                        case "PARAMS":
                            deviceParams = k_v[1];
                            break;
                        default:
                            {
                                return string.Empty;
                            }
                    }
                }
                if (string.IsNullOrEmpty(deviceType) || string.IsNullOrEmpty(deviceImage) || string.IsNullOrEmpty(deviceInterface))
                {
                    return string.Empty;
                }

                //
                // Check if deviceType is known by Utah
                //

                IDeviceTypeService devTypeService = UtahApplication.ManagerContext.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;

                if (devTypeService == null)
                {
                    return string.Empty;
                }


                IDeviceTypeInfo devType = devTypeService.GetDeviceTypeInfo(deviceType, false);

                if (devType == null)
                {
                    return string.Empty;
                }

                // The stored IMAGE must equal the device type's official version exactly, so a
                // setting saved for another version is rejected.
                if (deviceImage != devType.OfficialVersion)
                {
                    return string.Empty;
                }

                if (devTypeService.GetDeviceTypeProxy(deviceType) == null)
                {
                    return string.Empty;
                }

                string parameter2 = string.Empty;
                // Only "IPADDRESS#<host>" or "PCNAME#<host>" supply a host for the Ethernet
                // checks. Serial parameters such as "COM1#115200" leave parameter2 empty, which
                // the serial check does not need.
                string[] split = deviceParams.Split(new char[] { '#' });
                if (split.Length == 2)
                {
                    if (split[0] == "IPADDRESS" || split[0] == "PCNAME")
                    {
                        parameter2 = split[1];
                    }
                }

                if (!CheckCommunicationSettings(devType.DeviceType, deviceInterface, parameter2))
                {
                    return string.Empty;
                }

                return settingStr;
            }
            // With a device and checkSettings true, an unsupported interface gives an empty string
            // before anything is built.
            if (checkSettings && !CheckCommunicationSettings(selectedDevice))
            {
                return string.Empty;
            }

            //
            // Create communication setting string from deviceinfo / interface / params
            //
            DeviceInterfaceInfo info = selectedDevice.DeviceInterface;
            IDeviceTypeInfo utahTypeInfo = selectedDevice.GetDeviceTypeInfo();
            // Missing type info puts the literal texts "Unknown device" and "Unknown version" into
            // the string.
            string sUtahInfo = $"DEVICE={utahTypeInfo?.InternalVersionAndName ?? "Unknown device"};IMAGE={utahTypeInfo?.OfficialVersion ?? "Unknown version"};";
            switch (info.InterfaceType)
            {
                case DEVICEMODEUSB:
                case DEVICEMODEUSBSERIAL:
                    sUtahInfo += $"INTERFACE={info.InterfaceType};";
                    break;
                case DEVICEMODEMPI:
                case DEVICEMODEFILE:
                case DEVICEMODEUSBSTICK:
                    sUtahInfo += $"INTERFACE={info.InterfaceType};PARAMS={info.Parameter1};";
                    break;
                case DEVICEMODEHTTP:
                case DEVICEMODESERIAL:
                    sUtahInfo += $"INTERFACE={info.InterfaceType};PARAMS={info.Parameter1}#{info.Parameter2};";
                    break;
                case DEVICEMODEETHERNET:
                case DEVICEMODES7ETHERNET:
                    // A valid host adds INTERFACE and PARAMS=IPADDRESS#host when Parameter1 is
                    // "IP", and PCNAME#host otherwise. An invalid host gives an empty string when
                    // checking, or keeps only the DEVICE and IMAGE entries when not.
                    if (IsIpAddressValid(info.Parameter2))
                    {
                        sUtahInfo += $"INTERFACE={info.InterfaceType};PARAMS=";
                        if (info.Parameter1 == "IP")
                        {
                            sUtahInfo += $"IPADDRESS#{info.Parameter2};";
                        }
                        else
                        {
                            sUtahInfo += $"PCNAME#{info.Parameter2};";
                        }
                    }
                    else if (checkSettings)
                    {
                        sUtahInfo = string.Empty;
                    }

                    break;
                case DEVICEMODESERIALPPI:
                    // Serial PPI is written as plain SERIAL with the same two parameters.
                    sUtahInfo += $"INTERFACE={DEVICEMODESERIAL};PARAMS={info.Parameter1}#{info.Parameter2};";
                    break;
                default:
                    if (checkSettings)
                    {
                        sUtahInfo = string.Empty;
                    }

                    break;
            }
            return sUtahInfo;
        }

        /// <summary>
        /// Returns communication settings. Opens ComSettingsDialog on new device or DisplayComSetting() for already known devices.
        /// </summary>
        public string GetCommunicationSettings(IHmiDevice selectedDevice, bool forceDialog = false, bool suppressDialog = false, bool checkSettings = true)
        {
            // With forceDialog, the settings dialog is shown; the result is null when it is
            // cancelled, or the checked string afterwards, possibly empty. Otherwise an acceptable
            // string is returned at once. When there is none and dialogs are allowed, the dialog
            // is shown and the settings are read again. The recursive calls pass suppressDialog
            // true, so recursion stops after one level.
            string settingStr = string.Empty;

            if (forceDialog)
            {
                settingStr = ComSettings(selectedDevice);
                if (!string.IsNullOrEmpty(settingStr))
                {
                    settingStr = GetCommunicationSettings(selectedDevice, false, true, true);
                }
                return settingStr;
            }

            settingStr = GetCommunicationSettingsString(selectedDevice, checkSettings);
            if (!string.IsNullOrEmpty(settingStr))
            {
                return settingStr;
            }

            if (!suppressDialog && !string.IsNullOrEmpty(ComSettings(selectedDevice)))
            {
                settingStr = GetCommunicationSettings(selectedDevice, false, true, true);
            }
            return settingStr;
        }

        /// <summary>
        /// Turns a communication string into a description of the form "&lt;official name&gt; -
        /// &lt;interface text&gt;". Entries are split at the first '=', and PARAMS is split at '#'
        /// into two mode values. A known DEVICE name is replaced by its official name and sets
        /// lastDeviceType; an unknown one stays as written. Example:
        /// "DEVICE=X;INTERFACE=SERIAL;PARAMS=COM1#115200;" gives "&lt;name of X&gt; - COM1: 115200"
        /// followed by the localized baud text.
        /// </summary>
        string GetFriendlyLinkInfo(string deviceLink, bool includeOther)
        {
            string result = deviceLink;
            ResourceManager rm = new ResourceManager(typeof(TransferResources));
            // Get device name from link info
            string[] info = deviceLink.Split(';');
            string deviceType = "";
            string interfaceType = "";
            string strMode0 = "";
            string strMode1 = "";

            foreach (string kvpair in info)
            {
                string kv = "";
                string vl = "";
                int beg = kvpair.IndexOf('=');
                if (beg > -1)
                {
                    kv = kvpair.Substring(0, beg);
                    vl = kvpair.Substring(beg + 1);
                }
                else
                {
                    kv = kvpair;
                }

                switch (kv)
                {
                    case "DEVICE":
                        deviceType = vl;
                        break;
                    case "INTERFACE":
                        interfaceType = vl;
                        break;
                    case "PARAMS":
                        string[] parms = vl.Split('#');
                        int pl = parms.Length;
                        if (pl > 0)
                        {
                            strMode0 = parms[0];
                        }
                        if (pl > 1)
                        {
                            strMode1 = parms[1];
                        }
                        break;
                }
            }

            IDeviceTypeService DeviceService = UtahApplication.ManagerContext.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
            if (DeviceService != null)
            {
                IDeviceTypeInfo devType = DeviceService.GetDeviceTypeInfo(deviceType, false);
                if (devType != null)
                {
                    lastDeviceType = devType.DeviceType;
                    deviceType = devType.OfficialDeviceName;
                }
            }

            result = deviceType + " - ";
            if (interfaceType == DEVICEMODESERIAL)
            {
                //
                // <port>: <baudrate>
                //
                result += strMode0 + ": " + strMode1 + " " + rm.GetString("Baud.Text");
            }
            else if (interfaceType == DEVICEMODEMPI)
            {
                //
                // MPI: MPI Station = <station>
                //
                result += rm.GetString("ModeMPI.Text");
                result += ": " + rm.GetString("MPIStation.Text") + " = " + strMode0;
            }
            else if (interfaceType == DEVICEMODEETHERNET)
            {
                result += rm.GetString("ModeEthernet.Text");
                // Ethernet parameters are stored as IPADDRESS#host or PCNAME#host, so the second
                // mode value is the host.
                result += ": " + strMode1;
            }
            else if (interfaceType == DEVICEMODES7ETHERNET)
            {
                result += rm.GetString("ModeS7Ethernet.Text");
                result += ": " + strMode1;
            }
            else if (interfaceType == DEVICEMODEUSB)
            {
                result += rm.GetString("ModeUSB.Text");
            }
            else if (interfaceType == DEVICEMODEUSBSERIAL)
            {
                result += rm.GetString("ModeUSBSerial.Text");
            }
            else if (interfaceType == DEVICEMODEUSBSTICK)
            {
                result += rm.GetString("ModeUSBStick.Text");
                result += ": " + strMode0;
            }
            else if (interfaceType == DEVICEMODESERIALPPI)
            {
                result += strMode0 + ": " + strMode1 + " " + rm.GetString("Baud.Text");
            }
            else if (interfaceType == DEVICEMODEHTTP)
            {
                result += rm.GetString("ModeHTTP.Text");
                result += ": " + strMode0;
                result += " " + rm.GetString("UserName.Text") + " = " + strMode1;
            }
            else if (interfaceType == DEVICEMODEFILE)
            {
                result += rm.GetString("ModeFile.Text");
                result += ": " + strMode0;
            }
            else
            {
                result += rm.GetString("ModeUndefined.Text");
            }

            return result;
        }
        #endregion

        #region Private Progress Dialog Handling Methods

        /// <summary>
        /// Opens the named progress dialog unless one is already open; the service is fetched only
        /// once. A new dialog gets the cancel settings and the OnCancel handler, and the service is
        /// told the number of steps. bProgressOpen becomes true even without a service, so later
        /// updates do nothing and CloseProgress just resets the flag. For an open dialog, only
        /// currentProgressTitle changes.
        /// </summary>
        void InitializeProgress(string sTitle, int allSteps, bool allowCancel = true, bool enableCancel = true)
        {
            if (progressService == null)
            {
                progressService = this.Context.GetService(typeof(IProgressDialogService)) as IProgressDialogService;
            }
            currentProgressTitle = sTitle;
            if (!bProgressOpen && progressService != null)
            {

                dialog = progressService.Create(progressDialogName, sTitle);
                dialog.AllowCancel = allowCancel;
                dialog.EnableCancel = enableCancel;
                dialog.OnCancel += new System.ComponentModel.CancelEventHandler(this.OnCancel);
                //
                // Allow n-update steps
                //
                progressService.Init(progressDialogName, allSteps);
            }
            bProgressOpen = true;
        }

        /// <summary>
        /// A null activity keeps the previous text, so step-only updates do not blank it. Nothing
        /// happens without a progress service.
        /// </summary>
        void UpdateProgress(string sActivity, int iStep)
        {
            if (sActivity != null)
            {
                currentProgressActivity = sActivity;
            }
            if (progressService != null)
            {
                progressService.Update(progressDialogName, iStep, currentProgressActivity);
            }

        }

        /// <summary>
        /// Changes the cancel button of the last dialog created by InitializeProgress; it does
        /// nothing before the first one exists.
        /// </summary>
        void EnableCancel(bool bCanBeCancel)
        {
            if (dialog != null)
            {
                dialog.EnableCancel = bCanBeCancel;
            }
        }

        void UpdateProgressText(string sActivity)
        {
            if (sActivity != null)
            {
                currentProgressActivity = sActivity;
            }

            if (dialog != null)
            {
                dialog.CurrentActivity = sActivity;
            }

        }


        /// <summary>
        /// Closes at most once per open, because the flag is cleared before the service call;
        /// repeated calls do nothing.
        /// </summary>
        void CloseProgress()
        {
            if (bProgressOpen)
            {
                bProgressOpen = false;
                if (progressService != null)
                {
                    progressService.Close(progressDialogName);
                }
            }
        }

        /// <summary>
        /// Raised by the progress dialog's cancel button. InitializeProgress subscribes this
        /// handler to each new dialog.
        /// </summary>
        private void OnCancel(object sender, System.ComponentModel.CancelEventArgs args)
        {
            //
            // Cancel operation itself is done on transfer service
            // Close progress when the transfer service does not take over the cancel.
            //
            if (transferService != null)
            {
                if (!transferService.Cancel())
                {
                    CloseProgress();
                }

            }
            else
            {
                CloseProgress();
            }
        }

        #endregion

        #region Database Backup/Restore

        /// <summary>
        /// Backs up the main project's database to dbFile. A null or empty dbFile throws
        /// ArgumentException before anything is logged. Returns true only when the database service
        /// exists and the call returns; exceptions are logged and shown, not rethrown.
        /// </summary>
        public bool BackupDatabase(string dbFile)
        {
            bool success = false;
            if (string.IsNullOrEmpty(dbFile))
            {
                throw new ArgumentException("Parameter cannot be empty", nameof(dbFile));
            }
            WriteLog("Starting to backup database " + dbFile);
            try
            {
                IDatabaseBackupAndRestoreService backupService = this.Context.GetService(typeof(IDatabaseBackupAndRestoreService)) as IDatabaseBackupAndRestoreService;
                if (backupService != null)
                {
                    backupService.BackupDatabase(dbFile, UtahApplication.MainProjectContext);
                    WriteLog("Backup to " + dbFile + " succeeded!");
                    success = true;
                }
            }
            catch (Exception ex)
            {
                WriteLog(ex.ToString());
                ErrorService.AddMessage(this, OutputChannels.Log | OutputChannels.User, ex);
            }
            return success;
        }

        /// <summary>
        /// Restores a database file under a name taken from the file; for example,
        /// "C:\Work\Plant.bak" restores as "Plant". It passes the fixed version texts "1.0".
        /// Returns false without a message when the database service is missing. Exceptions are
        /// logged and reported to the current category as RestoreDatabaseException.
        /// </summary>
        public bool RestoreDatabase(string dbFile)
        {
            bool success = false;
            if (string.IsNullOrEmpty(dbFile))
            {
                throw new ArgumentException("Parameter cannot be empty", nameof(dbFile));
            }
            //
            // Database name from dbFile
            //
            string dbData = Path.GetFileNameWithoutExtension(dbFile);
            //
            // Dotnet and transfer version
            //
            string dotNet = "1.0";
            string transferVersion = "1.0";
            WriteLog("Starting to restore database " + dbFile);
            try
            {
                IDatabaseBackupAndRestoreService backupService = this.Context.GetService(typeof(IDatabaseBackupAndRestoreService)) as IDatabaseBackupAndRestoreService;
                if (backupService != null)
                {
                    backupService.RestoreDatabase(dbFile, dbData, dotNet, transferVersion, Context);
                    WriteLog("Restore to " + dbData + " succeeded!");
                    success = true;
                }
            }
            catch (Exception ex)
            {
                WriteLog(ex.ToString());

                MultiLanguageString msg = new MultiLanguageString("RestoreDatabaseException", typeof(AppTransferSnapIn));
                ErrorService.AddMessage(this, OutputChannels.All, currentCategory, MessageLevels.Error, msg, null, ex);
            }
            return success;
        }

        /// <summary>
        /// Saves the main project's database. A missing service does nothing, and exceptions are
        /// logged and reported, not rethrown.
        /// </summary>
        public void SaveDatabase()
        {
            try
            {
                IDatabaseBackupAndRestoreService backupService = this.Context.GetService(typeof(IDatabaseBackupAndRestoreService)) as IDatabaseBackupAndRestoreService;
                if (backupService != null)
                {
                    backupService.SaveDatabase(UtahApplication.MainProjectContext);
                }
            }
            catch (Exception ex)
            {
                WriteLog(ex.ToString());
                ErrorService.AddMessage(this, OutputChannels.Log | OutputChannels.User, ex);
            }
        }

        #endregion
        /// <summary>
        /// Runs the operation chosen in the USB function package dialog. The operation name is
        /// compared case-insensitively, and any other operation is ignored.
        /// </summary>
        void DoUSBFunctionPackageControl()
        {

            if (ShowUSBFunctionPackageControl(out string settingStr, out string operation) == DialogResult.OK)
            {
                if ("OSUPDATE".Equals(operation, StringComparison.OrdinalIgnoreCase))
                {
                    OSUpdateByUSBStick(settingStr);
                }
                else if ("RESCUESTICK".Equals(operation, StringComparison.OrdinalIgnoreCase))
                {
                    DoRescueStick(settingStr);
                }
            }
        }

        /// <summary>
        /// Creates a rescue stick. From the settings it keeps the whole "DEVICE=..." entry, the
        /// form that GetImagePath and GetRescueStickPath expect. It takes the file name from
        /// between the first '&lt;' and '&gt;' of the PARAMS value. The service then receives the
        /// device, the file name, the unquoted image path and the rescue-stick path. Empty settings
        /// report NoValidSettings.
        /// </summary>
        public void DoRescueStick(string deviceSettings)
        {
            CheckCategories();
            currentCategory = categoryRescueStick;
            currentAction = AppTransferAction.RescueStick;
            ErrorService.ClearCategory(currentCategory);

            ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));
            PreviousMessage = string.Empty;

            if (!string.IsNullOrEmpty(deviceSettings))
            {
                // Parse settings
                string devType = string.Empty;
                string rsFileName = string.Empty;
                foreach (string kvpair in deviceSettings.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string key = string.Empty;
                    string value = string.Empty;

                    // An entry with anything other than exactly one '=' leaves the key empty and
                    // is skipped by the default case. Example: "PARAMS=E:#<rescue.img>" gives
                    // "rescue.img"; without angle brackets, the name is empty.
                    string[] keyValue = kvpair.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                    if (keyValue.Length == 2)
                    {
                        key = keyValue[0];
                        value = keyValue[1];
                    }
                    switch (key)
                    {
                        case "DEVICE":
                            devType = kvpair;
                            break;
                        case "PARAMS":
                            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("<([^>]*)>");
                            string rsStickFileName = string.Empty;
                            System.Text.RegularExpressions.Match match = regex.Match(value);
                            if (match.Success)
                            {
                                rsStickFileName = match.Groups[1].Value;
                            }
                            rsFileName = rsStickFileName;
                            break;
                        default:
                            {
                                // continue here moves to the next entry, which has the same effect
                                // as leaving the switch.
                                continue;
                            }
                    }
                }
                string imagePath = GetImagePath(devType);
                string rsFilePath = GetRescueStickPath(devType);

                transferService = this.Context.GetService(typeof(ITransferService)) as ITransferService;
                if (transferService != null)
                {
                    try
                    {
                        // Passing false, false opens a rescue-stick progress dialog whose cancel
                        // button is neither allowed nor enabled.
                        InitializeProgress(rm.GetString("RescueStickProgressTitle"), 100, false, false);
                        UpdateProgress(rm.GetString("ActivityRescueStick"), 1);
                        ErrorService.AddMessage(this, OutputChannels.All, currentCategory, MessageLevels.Information, "ActivityRescueStick");

                        //
                        // Connect events that should occur only once per transfer action
                        //
                        ConnectEvents();

                        transferService.RescueStick(devType, rsFileName, imagePath.Replace("\"", ""), rsFilePath);
                    }
                    catch (Exception ex)
                    {
                        ErrorService.AddMessageToLogFile(this, ex);
                        string msg = rm.GetString("RescueStickFailed");
                        ErrorService.AddMessage(this, OutputChannels.Log | OutputChannels.User, currentCategory, MessageLevels.Error, msg, null, ex);
                    }
                }
            }
            else
            {
                string msg = rm.GetString("NoValidSettings");
                TransferMessage(MessageSeverity.Error, msg);
                TransferFinished(false);
            }
        }

        private string GetRescueStickPath(string deviceType)
        {
            string dtype = deviceType.Split(new char[] { '=' })[1];
            IDeviceTypeService devTypeService = Context.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
            if (devTypeService != null)
            {
                IPropertyAccess propAccess = devTypeService.GetDeviceTypeProxy(dtype);
                if (propAccess != null)
                {
                    object obj;
                    PropertyResults pres;
                    obj = propAccess.GetProperty("Transfer_RescueStickFileName", out pres);
                    if (pres == PropertyResults.PropertyValueValid)
                    {
                        var rsFileName = obj.ToString();
                        using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\SIEMENS\\WCFSMARTSetup"))
                        {
                            if (regKey != null)
                            {
                                object regVal = regKey.GetValue("Support Path");
                                if (regVal != null)
                                {
                                    return Path.Combine(regVal.ToString(), "RescueSticks", rsFileName);
                                }
                            }
                        }

                    }
                }
            }
            return null;
        }


        private DialogResult ShowUSBFunctionPackageControl(out string settingStr, out string operation)
        {
            using (SimpleDialog dialog = new SimpleDialog())
            {
                ResourceManager rm = new ResourceManager(typeof(AppTransferSnapIn));
                dialog.FormBorderStyle = FormBorderStyle.FixedSingle;

                IDialog genericDlg = dialog;

                genericDlg.Style = DialogStyle.Standard;
                genericDlg.Buttons = DialogButtons.OK | DialogButtons.Cancel;
                genericDlg.Title = rm.GetString("USBFunctionPackageDialogTitle");
                using (USBFunctionPackageControl control = new USBFunctionPackageControl())
                {
                    genericDlg.Add(control);
                    DialogResult result = genericDlg.Show();
                    // The outputs are read from the control only on OK, before it is disposed; on
                    // any other result both are empty.
                    settingStr = result == DialogResult.OK ? control.SettingString : string.Empty;
                    operation = result == DialogResult.OK ? control.Operation : string.Empty;
                    return result;
                }
            }
        }
    }
}
