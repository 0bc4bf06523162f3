/*
 * Hosts the application's main MDI window and serves as its central command target and smart-start
 * controller. Commands reach OnCommand, which tries its own switch first, then view toggling, then
 * undo, copy-paste and toolbar-button targets fetched from the context on first use. Deferred
 * commands are queued and drained when a posted WM_USER message reaches WndProc. WndProc also
 * handles system-wide registered messages that let several instances coordinate a hidden listening
 * mode, in which the frame is hidden, its working set trimmed and the process kept resident
 * instead of exiting. Attach must run first because almost every member reads Context; PostAttach
 * and Dispose complete the lifecycle, and frame placement and UI language are restored and saved
 * through configuration services.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Resources;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Signature;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Text;
using System.Runtime.InteropServices;
using DevExpress.XtraBars;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
    /// <summary>
    /// During Attach the frame registers itself in the context as the IWorkbenchFrame and
    /// IApplicationHost services. Dispose removes those registrations unless PreDetach has run.
    /// </summary>
    [UtahSnapInService(), UtahGlobalAttribute()]
    public class WorkbenchFrame : UTAHToolBarForm, IWorkbenchFrame, IControl, IApplicationHost
    {
        #region Member attributes
        /// <summary>
        /// Private message the frame posts to its own handle after queuing a deferred command.
        /// WndProc's default branch drains the queue when it arrives, so queued commands run later
        /// from the message loop rather than inside the caller.
        /// </summary>
        private const int WM_UTAHDOCOMMANDS = 0x0400 /* WM_USER */;

        /// <summary>
        /// Holds CommandArgs queued by DispatchCommand with fDeferred true. It is created last in
        /// the constructor, which is why both the dispatch path and the drain path test it for
        /// null.
        /// </summary>
        private Queue deferredMessageQueue;
        private const string projectAboutID = "Help.About";
        /// <summary>
        /// The three handler fields cache command targets that OnCommand fetches from the context
        /// on first need. ResetHandler clears them, so the next command looks them up again.
        /// </summary>
        private ICommandTarget undoHandler;
        private ICommandTarget uiTypeEditorHandler;
        private ICommandTarget copyPasteHandler;
        private bool locked;
        /// <summary>
        /// Key under which the maximized flag is stored in, and read from, the customization
        /// service.
        /// </summary>
        private static string sFrameMaximized = "FrameMaximized";
        /// <summary>
        /// Upper bound in pixels for the width of the project path item; SetName caps the measured
        /// path width to this value.
        /// </summary>
        private const int MaxWidth = 1200; //sufficient for normal screen resolution
        /// <summary>
        /// isSessionEndingCanceled is set from WM_ENDSESSION, and isInDoQueryEndSession is true
        /// only while DoQueryEndSession raises the exit event. IsSessionEndingCanceled reports true
        /// only when both hold.
        /// </summary>
        private bool isSessionEndingCanceled = false;
        private bool isInDoQueryEndSession = false;
        /// <summary>
        /// stores the registered smartstart window message id.
        /// </summary>
        private int smartStartWindowMessage;
        /// <summary>
        /// Ids of the other coordination messages. RegisterWindowMessage returns the same id in
        /// every process that registers the same string, so separate instances can signal each
        /// other by broadcast.
        /// </summary>
        private int smartOpenProjectWindowMessage;
        private int smartCloseWindowMessage;
        private int smartAfterActivateMessage;
        private int smartEnd;
        private int smartOnlyEnd;
        /// <summary>
        /// Window state recorded just before the frame is hidden; RestoreWindowState reapplies it,
        /// with Minimized mapped to Normal. Its default value is Normal.
        /// </summary>
        private FormWindowState silentWindowState;
        /// <summary>
        /// True only while GoInListeningMode broadcasts the close message, so this instance's own
        /// WndProc ignores its own broadcast.
        /// </summary>
        private bool sendingSmartCloseMessage = false;
        /// <summary>
        /// Cache from command id to menu item, built by GetMenuItemFromCommandID. Only successful
        /// lookups are stored in it.
        /// </summary>
        private IDictionary dictionaryCommandIDResourceMap;
        private LanguageController languageController;
        /// <summary>
        /// Bar manager service that EnableBarLayout fetches once and then reuses.
        /// </summary>
        private IBarManagerCreator creator;
        /// <summary>
        /// Whether the main window was enabled when a UI freeze began. The unfreeze handler
        /// re-enables the window only in that case, so a window that was disabled before the freeze
        /// stays disabled.
        /// </summary>
        private bool isEnabledAtFreeze;
        /// <summary>
        /// Maps a message number to handlers that WndProc calls for every message with that number.
        /// RegisterForSpecificMessage fills it, and Dispose clears it.
        /// </summary>
        private Dictionary<int, IList<EventHandler>> registeredMessageHandler = new Dictionary<int, IList<EventHandler>>();
        #endregion

        #region Controls declaration
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        protected ISnapInHost snapInHost = null;
        private DevExpress.XtraBars.BarStaticItem staticItem;
        private ToolbarFormControlX toolbarFormControlX;
        /// <summary>
        /// Window handle value that makes SendNotifyMessage deliver the message to all top-level
        /// windows.
        /// </summary>
        private const int HWND_BROADCAST = 0xFFFF;
        #endregion

        #region LifeCycle
        /// <summary>
        /// Registers the coordination messages first, since that needs no window handle, then
        /// builds the designer layout, the custom settings and the toolbar control. Until the
        /// deferred queue is created at the end, a deferred dispatch is not queued and returns
        /// false.
        /// </summary>
        public WorkbenchFrame()
            : base()
        {
            RegisterWindowsMessages();
            InitializeComponent();
            InitializeCustom();
            InitialToolBarControl();
            this.FormType = ThemeBorderStyle.AppWindow;
            deferredMessageQueue = new Queue();
        }

        /// <summary>
        /// Runs once before the first instance is built, so the resource manager is initialised
        /// before any constructor code reads resources.
        /// </summary>
        static WorkbenchFrame()
        {
            NortaVelResourceManager.Initialize();
        }
        #endregion

        #region Initialization

        private void RegisterWindowsMessages()
        {
            smartStartWindowMessage = User32.RegisterWindowMessage("UtahSmartStart");
            smartOpenProjectWindowMessage = User32.RegisterWindowMessage("UtahSmartOpenProject");
            smartCloseWindowMessage = User32.RegisterWindowMessage("UtahSmartClose");
            smartAfterActivateMessage = User32.RegisterWindowMessage("UtahSmartAfterActivate");
            smartEnd = User32.RegisterWindowMessage("UtahSmartEnd");
            smartOnlyEnd = User32.RegisterWindowMessage("UtahEndSmartOnly");
        }

        /// <summary>
        /// Drops the cached command targets and makes the frame an MDI container that accepts drops
        /// and appears in the taskbar. Layout is suspended around these changes.
        /// </summary>
        private void InitializeCustom()
        {
            this.SuspendLayout();
            ResetHandler();
            if (this.Text == null)
            {
                this.Text = "NortaVel flexible SMART V5";
            }

            // customizing the mainform
            this.AllowDrop = true;
            this.IsMdiContainer = true;
            this.ShowInTaskbar = true;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Builds the toolbar control that acts as the frame's menu bar, plus a static item that
        /// SetName later fills with the project path. The static item springs to take leftover
        /// width and has a 20 pixel indent. Bar clicks on static items are not handled, and the
        /// toolbars popup is off. BeginInit and EndInit bracket the setup so the control applies
        /// its properties together.
        /// </summary>
        void InitialToolBarControl()
        {
            this.ShowText = false;

            this.staticItem = new DevExpress.XtraBars.BarStaticItem();
            this.toolbarFormControlX = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar.ToolbarFormControlX();
            ((System.ComponentModel.ISupportInitialize)(this.toolbarFormControlX)).BeginInit();

            this.staticItem.Name = "ProjectStaticName";
            this.staticItem.LeftIndent = 20;
            this.staticItem.ItemAppearance.SetFont(FontMetrics.DefaultLargeBoldFont);
            this.staticItem.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
            this.staticItem.ItemAppearance.Normal.Options.UseTextOptions = true;
            this.staticItem.ItemAppearance.Normal.TextOptions.Trimming = DevExpress.Utils.Trimming.Default;

            // 
            // toolbarFormControlX
            // 
            this.toolbarFormControlX.AccessibleName = "Main menu";
            // Binds the control to this form; it is then added to Controls and assigned as the
            // form's toolbar control before EndInit.
            this.toolbarFormControlX.ToolbarForm = this;
            this.toolbarFormControlX.HandleBarStaticItemClicks = false;
            this.toolbarFormControlX.Manager.AllowShowToolbarsPopup = false;
            this.toolbarFormControlX.Manager.ShowFullMenus = true;
            this.Controls.Add(this.toolbarFormControlX);
            this.ToolbarFormControl = toolbarFormControlX;
            ((System.ComponentModel.ISupportInitialize)(this.toolbarFormControlX)).EndInit();
        }

        private void ResetHandler()
        {
            undoHandler = null;
            copyPasteHandler = null;
            uiTypeEditorHandler = null;
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkbenchFrame));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.MinimumSize = new System.Drawing.Size(1016, 736);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.Name = "WorkbenchFrame";
            this.ResumeLayout(false);

        }
        #endregion

        #region Window Procedure

        /// <summary>
        /// Handles session end, close, activation and the deferred-command message first. It then
        /// calls every handler registered for the message number, then processes the smart-start
        /// messages, and finally calls the base procedure. Two paths return early and skip both the
        /// registered handlers and base processing: a refused WM_QUERYENDSESSION, and SC_CLOSE.
        /// </summary>
        protected override void WndProc(ref Message message)
        {
            WindowsMessages msg = (WindowsMessages)(message.Msg);
            switch (msg)
            {
                // DoQueryEndSession returns true when the exit event was canceled. In that case
                // m.Result is 0, which refuses the shutdown, so returning here keeps base
                // processing from touching it. Otherwise the frame closes its windows and the
                // application exits before the base answers.
                case WindowsMessages.WM_QUERYENDSESSION:
                    if (DoQueryEndSession(ref message))
                        return;
                    ExitFinally();
                    break;

                // A WM_ENDSESSION with a nonzero wParam means the session is ending; DoEndSession
                // then saves settings through the app loader.
                case WindowsMessages.WM_ENDSESSION:
                    DoEndSession(ref message);
                    break;

                case WindowsMessages.WM_SYSCOMMAND:
                    // Only SC_CLOSE is taken over; the low four bits of wParam are used by the
                    // system and are masked off before the comparison.
                    // Returning skips the base close so the frame can go into listening mode
                    // instead of being destroyed.
                    if ((message.WParam.ToInt64() & 0xFFF0) == 0xF060 /*SC_CLOSE*/ )
                    {

                        ExitApplication(true);
                        return;
                    }
                    break;

                // Any activation change resets the freeze handler's record of pressed keys.
                case WindowsMessages.WM_ACTIVATEAPP:
                    UIFreezeHandler.ResetKeyPressedState();
                    break;

                default:
                    // WM_USER and the registered message ids are not used as switch cases, so they
                    // are compared here and in ProcessSmartstartMessages instead.
                    if (msg == (WindowsMessages)WM_UTAHDOCOMMANDS)
                    {
                        // Run deferred commands
                        ProcessAndClearDeferredMessageQueue();
                    }
                    break;
            }
            // Handlers run in registration order, each receiving this frame as sender and a new
            // EventArgs.
            if (registeredMessageHandler.ContainsKey(message.Msg))
            {
                foreach (EventHandler eventHandler in registeredMessageHandler[message.Msg])
                {
                    eventHandler(this, new EventArgs());
                }
            }
            // Smart-start handling may set message.Result, and the updated copy is what the base
            // procedure receives.
            message = ProcessSmartstartMessages(message);
            base.WndProc(ref message);
        }

        /// <summary>
        /// Adds a handler for a raw message number. Negative numbers and null handlers are ignored,
        /// and adding the same handler twice makes it run twice for each message.
        /// </summary>
        public void RegisterForSpecificMessage(int message, EventHandler handler)
        {
            if (message < 0 || handler == null) return;

            if (registeredMessageHandler == null)
            {
                registeredMessageHandler = new Dictionary<int, IList<EventHandler>>();
            }

            IList<EventHandler> handlerList = null;
            if (!registeredMessageHandler.ContainsKey(message))
            {
                handlerList = new List<EventHandler>();
                registeredMessageHandler[message] = handlerList;
            }
            else
            {
                handlerList = registeredMessageHandler[message];
            }
            handlerList.Add(handler);
        }

        /// <summary>
        /// Removes one occurrence of the handler. Once a number's list is empty, the entry itself
        /// is dropped so WndProc's lookup no longer finds it.
        /// </summary>
        public void UnRegisterForSpecificMessage(int message, EventHandler handler)
        {
            if (message < 0 || handler == null) return;

            if (registeredMessageHandler == null)
            {
                registeredMessageHandler = new Dictionary<int, IList<EventHandler>>();
                return;
            }

            if (registeredMessageHandler.ContainsKey(message))
            {
                IList<EventHandler> handlerList = registeredMessageHandler[message];
                handlerList.Remove(handler);
                if (handlerList.Count == 0)
                {
                    registeredMessageHandler.Remove(message);
                }
            }
        }

        /// <summary>
        /// Drains the deferred queue in FIFO order through the command router. The drain stops
        /// early for a smart-start command raised in this process rather than passed between
        /// instances, while the wait-notification flag is set. It then clears all remaining
        /// commands and enters listening mode without saving frame placement.
        /// </summary>
        private void ProcessAndClearDeferredMessageQueue()
        {
            if (deferredMessageQueue != null)
            {
                while (deferredMessageQueue.Count > 0)
                {
                    CommandArgs commandArgs = (CommandArgs)deferredMessageQueue.Dequeue();

                    CommandArgsForSmartStart cafss = commandArgs as CommandArgsForSmartStart;
                    if (commandArgs != null
                        && cafss != null
                        && !cafss.IsPassedBetweenInstances
                        && ConfigService != null
                        && ConfigService.SmartStartState.IsWaitNotificationSet()
                )
                    {
                        // Discard raw commmand line arguments and go to listening mode
                        deferredMessageQueue.Clear();

                        // Clean abort of any process ... go to listening mode
                        GoInListeningMode(false);
                        break;
                    }
                    else
                    {
                        // Using framework command routing should be sufficient
                        ICommandRouter commandRouter = Context.GetService(typeof(ICommandRouter)) as ICommandRouter;
                        if (commandRouter != null)
                        {
                            commandRouter.DispatchCommand(this, commandArgs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every branch acts only when the settings allow smart start. Start and open-project
        /// requests are honoured only by a silent instance in listening mode. After-activate
        /// restores and raises a frame that is not silent. Close shuts down a listening instance
        /// unless the broadcast is its own. End and end-only either shut the instance down or mark
        /// a hidden silent launch as canceled.
        /// </summary>
        private Message ProcessSmartstartMessages(Message message)
        {
            if (UseSmartStart())
            {
                if (message.Msg == smartStartWindowMessage)
                {
                    if (ConfigService != null && ConfigService.SilentMode &&
                        ConfigService.SmartStartState.IsInListeningMode)
                    {
                        StartSmart(ConfigService);
                    }
                    // Result is set to 1 whether or not this instance actually started, so the
                    // sender gets the same answer from any instance with smart start enabled.
                    message.Result = new IntPtr(1); // avoid further processing
                }
                else if (message.Msg == smartOpenProjectWindowMessage)
                {
                    if (ConfigService != null && ConfigService.SilentMode &&
                        ConfigService.SmartStartState.IsInListeningMode)
                    {
                        StartSmartOpenProject(ConfigService);
                    }
                }
                else if (message.Msg == smartAfterActivateMessage)
                {
                    if (ConfigService != null && !ConfigService.SilentMode)
                    {
                        RestoreWindowState();
                        this.BringToFront(); // Make NortaVel topmost window
                    }
                }
                else if (message.Msg == smartCloseWindowMessage)
                {
                    if (ConfigService != null && ConfigService.SmartStartState.IsInListeningMode &&
                        !sendingSmartCloseMessage)
                    {
                        // Shutdown application
                        ExitApplication(false);
                    }
                }
                else if (message.Msg == smartEnd)
                {
                    // For smartEnd, a hidden instance that is starting silently only marks itself
                    // canceled. Every other instance, including visible ones, goes through the
                    // exit event without the listening-mode checks.
                    if (IsLaunchingSilently())
                    {
                        if (ConfigService != null)
                        {
                            ConfigService.SmartStartState.IsCanceled = true;
                        }
                        // User chose to launch NortaVel from running instance --> do nothing, this one will be smart-aborted by the other one
                    }
                    else
                    {
                        // Shutdown application
                        ExitApplication(false);
                    }
                }
                else if (message.Msg == smartOnlyEnd)
                {
                    // smartOnlyEnd is narrower. A listening instance exits, a hidden silent launch
                    // marks itself canceled, and a visible instance that is not listening ignores
                    // the message.
                    if (ConfigService != null)
                    {
                        if (ConfigService.SmartStartState.IsInListeningMode)
                        {
                            // Shutdown application
                            ExitApplication(false);
                        }
                        else if (IsLaunchingSilently())
                        {
                            ConfigService.SmartStartState.IsCanceled = true;
                        }
                    }
                    // User chose to launch NortaVel from running instance --> do nothing, this one will be smart-aborted by the other one
                }
            }

            return message;
        }
        #endregion

        #region Command Handling

        /// <summary>
        /// Returns false when no IActiveResources is available. Otherwise it returns whether the
        /// resource manager lets the property frame be activated.
        /// </summary>
        private bool CanActivePropertyView()
        {
            bool isActive = false;
            IActiveResources activeResources = Context.GetService(typeof(IResourceManager)) as IActiveResources;
            if (activeResources != null)
            {
                isActive = activeResources.CanActivateFrame("PropertyFrame");
            }
            return isActive;
        }

        /// <summary>
        /// Forwards a click to every registered color picker named BackColor, passing the sender as
        /// the selected toolbar button (null if the sender is not one). Returns true if at least
        /// one picker matched, and false if the service or its list is missing or empty.
        /// </summary>
        private bool DoColorPictureButtonBackColor(object sender, CommandArgs commandArgs)
        {
            bool commandHandled = false;
            IColorPickerButtons colorPickerButtons = Context.GetService(typeof(IColorPickerButtons)) as IColorPickerButtons;
            if (colorPickerButtons == null)
            {
                return commandHandled;
            }
            if (colorPickerButtons.ColorPickerButtons == null || colorPickerButtons.ColorPickerButtons.Count < 1)
            {
                return commandHandled;
            }
            foreach (IToolBarButtonDropDown variable in colorPickerButtons.ColorPickerButtons)
            {
                IColorPickerButton pickerButton = variable as IColorPickerButton;
                if (pickerButton != null && pickerButton.Name == "BackColor")
                {
                    IToolBarButtonResource buttonSelected = sender as IToolBarButtonResource;
                    variable.ButtonClick(sender, buttonSelected, null);

                    commandHandled = true;
                }
            }

            return commandHandled;
        }

        /// <summary>
        /// Before the back-color dropdown opens, asks each matching picker to show its dropdown
        /// under the menu item's dropdown control. The command counts as handled on any name match,
        /// even when the sender is not a MenuItemX and nothing is shown.
        /// </summary>
        private bool DoColorPictureButtonBackColorBeforeDropDown(object sender, CommandArgs commandArgs)
        {
            bool commandHandled = false;
            IColorPickerButtons colorPickerButtons = Context.GetService(typeof(IColorPickerButtons)) as IColorPickerButtons;
            if (colorPickerButtons == null)
            {
                return commandHandled;
            }
            if (colorPickerButtons.ColorPickerButtons == null || colorPickerButtons.ColorPickerButtons.Count < 1)
            {
                return commandHandled;
            }
            foreach (IToolBarButtonDropDown variable in colorPickerButtons.ColorPickerButtons)
            {
                IColorPickerButton pickerButton = variable as IColorPickerButton;
                if (pickerButton != null && pickerButton.Name == "BackColor")
                {
                    IToolBarButtonResource buttonSelected = sender as IToolBarButtonResource;

                    if (sender is MenuItemX dropDownItem)
                    {
                        if (dropDownItem.DropDownControl is Control control)
                        {
                            variable.ShowDropDown(control, buttonSelected, this.Context);
                        }
                    }

                    commandHandled = true;
                }
            }

            return commandHandled;
        }

        /// <summary>
        /// Works like the back-color click handler, but for pickers named ForeColor.
        /// </summary>
        private bool DoColorPickerButtonLineColor(object sender, CommandArgs commandArgs)
        {
            bool commandHandled = false;
            IColorPickerButtons colorPickerButtons = Context.GetService(typeof(IColorPickerButtons)) as IColorPickerButtons;
            if (colorPickerButtons == null)
            {
                return commandHandled;
            }
            if (colorPickerButtons.ColorPickerButtons == null || colorPickerButtons.ColorPickerButtons.Count < 1)
            {
                return commandHandled;
            }
            foreach (IToolBarButtonDropDown variable in colorPickerButtons.ColorPickerButtons)
            {
                IColorPickerButton pickerButton = variable as IColorPickerButton;
                if (pickerButton != null && pickerButton.Name == "ForeColor")
                {
                    IToolBarButtonResource buttonSelected = sender as IToolBarButtonResource;
                    variable.ButtonClick(sender, buttonSelected, null);

                    commandHandled = true;
                }
            }

            return commandHandled;
        }

        /// <summary>
        /// ForeColor counterpart of the before-dropdown handler: the same name match, dropdown
        /// placement and handled rule.
        /// </summary>
        private bool DoColorPickerButtonLineColorBeforeDropDown(object sender, CommandArgs commandArgs)
        {
            bool commandHandled = false;
            IColorPickerButtons colorPickerButtons = Context.GetService(typeof(IColorPickerButtons)) as IColorPickerButtons;
            if (colorPickerButtons == null)
            {
                return commandHandled;
            }
            if (colorPickerButtons.ColorPickerButtons == null || colorPickerButtons.ColorPickerButtons.Count < 1)
            {
                return commandHandled;
            }
            foreach (IToolBarButtonDropDown variable in colorPickerButtons.ColorPickerButtons)
            {
                IColorPickerButton pickerButton = variable as IColorPickerButton;
                if (pickerButton != null && pickerButton.Name == "ForeColor")
                {
                    IToolBarButtonResource buttonSelected = sender as IToolBarButtonResource;

                    if (sender is MenuItemX dropDownItem)
                    {
                        if (dropDownItem.DropDownControl is Control control)
                        {
                            variable.ShowDropDown(control, buttonSelected, this.Context);
                        }
                    }

                    commandHandled = true;
                }
            }

            return commandHandled;
        }

        // - WorkbenchFrame command handling ------------------------------------------------------------

        public bool OnCommand(object sender, CommandArgs commandArgs)
        {
            // Tries handlers in a fixed order and stops at the first that reports handled: the
            // switch below, view toggling in OnViewCommand, and then the undo, copy-paste and
            // toolbar-button targets. UpdateCommandUI cases set menu state but leave
            // commandHandled false, so the request still reaches the later targets. Commands whose
            // handler returns false also continue down the chain, for example Project.Exit when
            // the frame goes into listening mode.
            bool commandHandled = false;
            string commandID = commandArgs.CommandID;

            switch (commandID)
            {
                case "View.PropertyView.UpdateCommandUI":
                    {
                        IMenuItemResource menuSelected = sender as IMenuItemResource;
                        if (menuSelected == null)
                        {
                            break;
                        }
                        menuSelected.Enabled = CanActivePropertyView();
                        break;
                    }
                case "Project.Exit":
                    commandHandled = ExitApplication(true);
                    break;
                case projectAboutID:
                    commandHandled = ShowAboutDialog();
                    break;

                case "View.ToolBars.UpdateCommandUI":
                    AddAllToolbars(sender, commandArgs);
                    break;

                case "WindowsMenuCommandID":
                    InvokeWindowsDialog(sender, commandArgs);
                    break;
                case "WorkbenchFrame.SilentMode":
                    commandHandled = ProcessSilentModeCommand(commandArgs);
                    break;

                case "Workbench.WakeOnListeningMode":
                    OnWakeOnListeningModeCommand(sender, commandArgs);
                    commandHandled = true;
                    break;

                case "Workbench.GoInListeningMode":
                    OnGoInListeningModeCommand(sender, commandArgs);
                    commandHandled = true;
                    break;

                case "Workbench.CheckServices":
                    OnCheckServicesCommand(sender, commandArgs);
                    commandHandled = true;
                    break;

                // View.ResetLayout leaves commandHandled false. OnViewCommand then declines it
                // because no "View" follows the prefix, so the later targets also see it.
                case "View.ResetLayout":
                    OnResetLayout();
                    break;
                case "View.ResetLayout.UpdateCommandUI":
                    {
                        IMenuItemResource menuSelected = sender as IMenuItemResource;
                        if (menuSelected == null)
                        {
                            break;
                        }
                        // Enabled only while a main project context exists.
                        menuSelected.Enabled = UtahApplication.MainProjectContext is object;
                        break;
                    }
                case "Main.View.UpdateCommandUI":
                    this.UpdateSelectedView(sender, commandArgs);
                    break;

                case "Tools.LaunchMicroWin.UpdateCommandUI":
                    {
                        IMenuItemResource menuItem = sender as IMenuItemResource;
                        if (menuItem == null)
                        {
                            break;
                        }

                        menuItem.Enabled = IsMicroWinInstalled();
                        break;
                    }

                case "Tools.LaunchMicroWin":
                    LaunchMicroWin();
                    commandHandled = true;
                    break;
                case "OnColorPickerButton1ID":
                    commandHandled = DoColorPictureButtonBackColor(sender, commandArgs);
                    break;
                case "OnColorPickerButton1ID.BeforeDropDown":
                    commandHandled = DoColorPictureButtonBackColorBeforeDropDown(sender, commandArgs);
                    break;
                case "OnColorPickerButton2ID":
                    commandHandled = DoColorPickerButtonLineColor(sender, commandArgs);
                    break;
                case "OnColorPickerButton2ID.BeforeDropDown":
                    commandHandled = DoColorPickerButtonLineColorBeforeDropDown(sender, commandArgs);
                    break;
                case "ToolsOptionsID":
                    LoadOptions();
                    commandHandled = true;
                    break;
            }

            if (!commandHandled)
            {
                commandHandled = OnViewCommand(sender, commandArgs);
            }

            if (!commandHandled)
            {
                // Each fallback target is looked up on first use and cached. A failed lookup stays
                // null and is retried on the next command.
                if (undoHandler == null)
                {
                    undoHandler = Context.GetService(typeof(UndoCommandTarget)) as ICommandTarget;
                }
                if (undoHandler != null)
                {
                    commandHandled = undoHandler.OnCommand(sender, commandArgs);
                }
            }

            if (!commandHandled)
            {
                if (copyPasteHandler == null)
                {
                    copyPasteHandler = Context.GetService(typeof(CopyPasteCommandTarget)) as ICommandTarget;
                }
                if (copyPasteHandler != null)
                {
                    commandHandled = copyPasteHandler.OnCommand(sender, commandArgs);
                }
            }

            if (!commandHandled)
            {
                if (uiTypeEditorHandler == null)
                {
                    // The toolbar-buttons service acts as a target only if it also implements
                    // ICommandTarget.
                    IToolBarButtons toolBarButtons = Context.GetService(typeof(IToolBarButtons)) as IToolBarButtons;

                    uiTypeEditorHandler = toolBarButtons as ICommandTarget;
                }
                if (uiTypeEditorHandler != null)
                {
                    commandHandled = uiTypeEditorHandler.OnCommand(sender, commandArgs);
                }
            }

            return commandHandled;
        }

        /// <summary>
        /// Indicates that MicroWin is installed or not
        /// </summary>
        public static bool IsMicroWinInstalled()
        {
            // The tool counts as installed when the registry property for its main file is
            // non-empty.
            return !String.IsNullOrEmpty(NortaVelConfiguration.GetMicroWinRegProperty("MainFile", true));
        }

        /// <summary>
        /// Activates an already running copy of the external tool, or starts it. The process name
        /// is the main file's name without its extension, so a path ending in Tool.exe gives Tool.
        /// Only the first matching process is used: if its main window has the minimized style it
        /// is restored, otherwise it is brought to the foreground. An empty registry value does
        /// nothing.
        /// </summary>
        private void LaunchMicroWin()
        {
            string mainFile = NortaVelConfiguration.GetMicroWinRegProperty("MainFile", true);
            if (!String.IsNullOrEmpty(mainFile))
            {
                FileInfo fi = new FileInfo(mainFile);
                string processName = fi.Name;
                processName = processName.Substring(0, processName.Length - fi.Extension.Length);

                Process[] processes = Process.GetProcessesByName(processName);
                if (processes.Length > 0)
                {
                    IntPtr hwnd = processes[0].MainWindowHandle;
                    if ((User32.GetWindowLong(hwnd, User32.WindowLongFlags.GWL_STYLE) & 0x20000000 /* WS_MINIMIZE */) != 0)
                    {
                        User32.ShowWindow(hwnd, User32.ShowWindowCommands.SW_RESTORE);
                    }
                    else
                    {
                        User32.SetForegroundWindow(hwnd);
                    }
                }
                else
                {
                    Process.Start(mainFile);
                }
            }
        }

        /// <summary>
        /// Switches silent mode only when a context exists and the first argument is a bool. It
        /// always reports handled, even for malformed arguments, so this command never reaches the
        /// other targets.
        /// </summary>
        private bool ProcessSilentModeCommand(CommandArgs commandArgs)
        {
            if (Context != null && commandArgs != null &&
                commandArgs.Arguments != null && commandArgs.Arguments.Length > 0)
            {
                object arg0 = commandArgs.Arguments[0];
                if (arg0 != null && arg0 is bool)
                {
                    ChangeSilentMode((bool)arg0, true);
                }
            }
            return true;
        }

        /// <summary>
        /// Applies new working-set bounds, where -1 leaves that bound unchanged; nothing happens
        /// unless min is below max, so the initial -1/-1 pair is skipped entirely. The assignment
        /// order keeps min from passing max. For example, with a current max of 1,400,000 and a
        /// request for 1,500,000 to 2,000,000, the new min is not below the current max, so max is
        /// raised first. OS failures are logged.
        /// </summary>
        void SetWorkingSet(long minWorkingSet, long maxWorkingSet)
        {
            if (minWorkingSet >= maxWorkingSet)
            {
                return;
            }
            Process proc = Process.GetCurrentProcess();
            if (proc != null)
            {
                try
                {
                    if (minWorkingSet >= proc.MaxWorkingSet.ToInt64())
                    {
                        if ((-1) != maxWorkingSet)
                        {
                            proc.MaxWorkingSet = new IntPtr(maxWorkingSet);
                        }
                        if ((-1) != minWorkingSet)
                        {
                            proc.MinWorkingSet = new IntPtr(minWorkingSet);
                        }
                    }
                    else
                    {
                        if ((-1) != minWorkingSet)
                        {
                            proc.MinWorkingSet = new IntPtr(minWorkingSet);
                        }
                        if ((-1) != maxWorkingSet)
                        {
                            proc.MaxWorkingSet = new IntPtr(maxWorkingSet);
                        }
                    }
                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    ErrorService.AddMessageToLogFile(this, ex);
                }
            }
        }

        /// <summary>
        /// Working-set bounds saved before entering silent or listening mode. They stay -1 until
        /// saved, and SetWorkingSet ignores the pair while both are -1.
        /// </summary>
        long oldMaxWorkingSet = -(1);
        long oldMinWorkingSet = -(1);

        /// <summary>
        /// Records the current bounds for LoadSavedWorkingSet. Returns false only when no process
        /// object is available.
        /// </summary>
        bool SaveCurrentWorkingSet()
        {
            Process proc = Process.GetCurrentProcess();
            if (proc == null)
            {
                return false;
            }
            oldMinWorkingSet = proc.MinWorkingSet.ToInt64();
            oldMaxWorkingSet = proc.MaxWorkingSet.ToInt64();
            return true;
        }

        void LoadSavedWorkingSet()
        {
            SetWorkingSet(oldMinWorkingSet, oldMaxWorkingSet);
        }

        /// <summary>
        /// Entering silent mode freezes workbench updates if they are not already frozen, saves the
        /// working-set bounds, sets them to 1,500,000 to 2,000,000 bytes and hides the frame.
        /// Leaving it undoes all freezes, resyncs the UI language, shows splitters and the frame,
        /// restores either the remembered window state or Normal, and reapplies the saved bounds.
        /// Nothing happens without a configuration service.
        /// </summary>
        void ChangeSilentMode(bool silentValue, bool restoreWindowState)
        {
            if (ConfigService != null)
            {
                ConfigService.SilentMode = silentValue;
                if (silentValue)
                {
                    if (!UIFreezeHandler.IsUIFreezeActive)
                    {
                        UIFreezeHandler.EnableWorkbenchUpdates(false);
                    }
                    Process proc = Process.GetCurrentProcess();
                    if (proc != null)
                    {
                        try
                        {
                            oldMinWorkingSet = proc.MinWorkingSet.ToInt64();
                            oldMaxWorkingSet = proc.MaxWorkingSet.ToInt64();
                            proc.MaxWorkingSet = new IntPtr(2000000);
                            proc.MinWorkingSet = new IntPtr(1500000);
                        }
                        catch (System.ComponentModel.Win32Exception ex)
                        {
                            ErrorService.AddMessageToLogFile(this, ex);
                        }
                    }
                    MinimizeWorkbenchFrame();
                }
                else
                {
                    UIFreezeHandler.DoRealUnFreezeAll();
                    SynchronizeLanguageWithStoredOne();
                    foreach (Control ctrl in Controls)
                    {
                        if (ctrl is System.Windows.Forms.Splitter)
                        {
                            ctrl.Visible = true;
                        }
                    }
                    Visible = true;
                    if (restoreWindowState)
                    {
                        RestoreWindowState();
                    }
                    else
                    {
                        this.WindowState = FormWindowState.Normal;
                    }
                    SetWorkingSet(oldMinWorkingSet, oldMaxWorkingSet);
                }
            }
        }

        /// <summary>
        /// Hides a visible frame and leaves a hidden one untouched. From Normal or Maximized it can
        /// save placement, remembers the state for RestoreWindowState, schedules removal of the
        /// taskbar button, and steps through Normal to Minimized before hiding. An already
        /// minimized frame only saves the maximized flag and keeps the state remembered earlier.
        /// </summary>
        private void MinimizeWorkbenchFrame(bool saveState)
        {
            if (this.Visible)
            {
                if (this.WindowState == FormWindowState.Maximized || this.WindowState == FormWindowState.Normal)
                {
                    if (saveState)
                    {
                        SaveLastFrameRect();
                        SaveFrameMaximized();
                    }
                    // Note that the resource manager saves this one as well
                    silentWindowState = this.WindowState;

                    // hack, to prevent flicker while hiding nortaVel
                    this.BeginInvoke(new System.Action(() => this.ShowInTaskbar = false));

                    // Work around for a problem with the windows size calculation at restarting NortaVel
                    // after listening mode. Thus RestoreBounds returns wrong values. 
                    // see FB 508051
                    // restore >> minimize - maybe strange - but its neccessary
                    this.WindowState = FormWindowState.Normal;
                    this.WindowState = FormWindowState.Minimized;

                    // First call works well, but without setting on "not it settings"
                    // taskbar entry isn't created
                    UIFreezeHandler.EnableWorkbenchUpdates(true);
                    UIFreezeHandler.EnableWorkbenchUpdates(false);
                }
                else if (this.WindowState == FormWindowState.Minimized)
                {
                    if (saveState)
                    {
                        SaveFrameMaximized();
                    }
                }
                // Every branch ends by hiding the frame. LockWindowUpdate with a null handle
                // releases any window-update lock held at this point.
                this.Visible = false;
                User32.LockWindowUpdate(IntPtr.Zero);
            }
        }

        /// <summary>
        /// Minimizes the workbench Frame (e.g. if a new project is opened for example)
        /// </summary>
        public void MinimizeWorkbenchFrame()
        {
            // This public form always saves frame placement before hiding.
            this.MinimizeWorkbenchFrame(true);
        }

        /// <summary>
        /// True when the configuration reports a silent start; false when there is no configuration
        /// service.
        /// </summary>
        private bool CheckSmartStartRequested()
        {
            bool startSilently = false;

            if (ConfigService != null)
            {
                startSilently = ConfigService.SmartStartState.IsStartingSilently;
            }

            return startSilently;
        }


        private void RestoreWindowState()
        {
            // Fix problem when silentWindowState was minimized, but initially 
            // silent start was requested via command-line (which is not known as smart-start)
            FormWindowState state = silentWindowState;
            if (FormWindowState.Minimized == state)
            {
                state = FormWindowState.Normal;
            }
            this.WindowState = state;
        }

        /// <summary>
        /// Shows the about dialog modally, disposes it after it closes, and always reports handled.
        /// </summary>
        private bool ShowAboutDialog()
        {
            AboutDialog dlg = new AboutDialog(Context);

            dlg.ShowDialog(this);
            dlg.Dispose();

            return true;
        }

        private void OnResetLayout()
        {
            // Ask Docking window to reset its layout to its orginal one
            IActiveResources activeResources = ResourceManager as IActiveResources;
            if (activeResources != null)
            {
                activeResources.ResetDefaultLayout();
            }
        }

        /// <summary>
        /// Looks up the frame generator under the IFrame service key. Nothing happens if that
        /// service is not an IFrameGenerator.
        /// </summary>
        private void UpdateSelectedView(object sender, CommandArgs commandArgs)
        {
            IFrameGenerator frameGenForEditor = Context.GetService(typeof(IFrame)) as IFrameGenerator;

            if (frameGenForEditor != null)
            {
                frameGenForEditor.UpdateSelectedViewMenuItem();
            }
        }

        /// <summary>
        /// Cached after the first successful lookup. It stays null, and is looked up again, while
        /// Context is null or the service is missing.
        /// </summary>
        private IResourceManager resourceManager;
        private IResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null && Context != null)
                {
                    resourceManager = Context.GetService(typeof(IResourceManager)) as IResourceManager;
                }
                return resourceManager;
            }
        }

        /// <summary>
        /// Toggles a dockable frame for view commands and declines UpdateCommandUI ids. The id must
        /// contain "View." or "view." followed later by "View" or "view". View.PropertyView
        /// qualifies because "View" appears in "PropertyView"; View.ResetLayout does not. The
        /// resource is named by the menu item's id without its first three characters. Returns true
        /// for every id that passes these tests, even when no menu item or frame is found.
        /// </summary>
        private bool OnViewCommand(object sender, CommandArgs commandArgs)
        {
            if (commandArgs.CommandID.IndexOf(".UpdateCommandUI") > 0)
            {
                return false;
            }
            int index = commandArgs.CommandID.IndexOf("View.");
            if (index < 0)
            {
                // try to find the old prefix
                index = commandArgs.CommandID.IndexOf("view.");
                if (index < 0)
                {
                    return false;
                }
            }
            // Skips the five prefix characters, so the second search starts after the prefix.
            index += 5; // length of the prefix "View." or "view."
            if ((commandArgs.CommandID.IndexOf("View", index) < 0) &&
                (commandArgs.CommandID.IndexOf("view", index) < 0))
            {
                return false;
            }

            // When the sender is not a menu item, the item is resolved from the command id through
            // the cached lookup.
            IMenuItemResource menuSelected = sender as IMenuItemResource;

            if (menuSelected == null)
            {
                menuSelected = GetMenuItemFromCommandID(commandArgs.CommandID);
            }

            if (menuSelected != null)
            {
                IResourceManager resMan = ResourceManager;
                if (resMan != null)
                {
                    IDockableFrame frameToSetVisible = resMan.GetResource(menuSelected.ID.Substring(3),null) as IDockableFrame;
                    if (frameToSetVisible != null)
                    {
                        // Visibility is read once, so both the custom state and SetVisible receive
                        // its inverse.
                        bool IsFrameVisible = frameToSetVisible.Visible;

                        IBarManagerCreator service =
                            UtahApplication.SnapinContext.GetService(typeof(IBarManagerCreator)) as IBarManagerCreator;

                        // The custom visible state is stored unless the frame is auto-hidden and
                        // currently visible.
                        if (service != null
                            &&
                            (frameToSetVisible.AutoHide == false || IsFrameVisible ==  false))
                        {
                            frameToSetVisible.CustomVisibleState =
                                service.SetResourceCustomState(frameToSetVisible as ICustomResource, (!IsFrameVisible));
                        }

                        // The property frame is shown or hidden only when the resource manager
                        // allows activating it.
                        if (commandArgs.CommandID == "View.PropertyView" &&
                            menuSelected.ID.Substring(3).Equals("PropertyFrame"))
                        {
                            if (CanActivePropertyView())
                            {
                                frameToSetVisible.SetVisible(!IsFrameVisible, !IsFrameVisible);
                            }
                        }
                        else
                        {
                            frameToSetVisible.SetVisible(!IsFrameVisible, !IsFrameVisible);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Toggles the named dockable frame the same way OnViewCommand does, but without the menu
        /// lookup or the property-frame activation check.
        /// </summary>
        public void RefreshFloatingWindow(string resId)
        {
            IResourceManager resMan = ResourceManager;
            if (resMan != null)
            {
                IDockableFrame frameToSetVisible = resMan.GetResource(resId, null) as IDockableFrame;
                if (frameToSetVisible != null)
                {
                    bool IsFrameVisible = frameToSetVisible.Visible;

                    IBarManagerCreator service =
                        UtahApplication.SnapinContext.GetService(typeof(IBarManagerCreator)) as IBarManagerCreator;

                    if (service != null
                        &&
                        (frameToSetVisible.AutoHide == false || IsFrameVisible == false))
                    {
                        frameToSetVisible.CustomVisibleState =
                            service.SetResourceCustomState(frameToSetVisible as ICustomResource, (!IsFrameVisible));
                    }

                    frameToSetVisible.SetVisible(!IsFrameVisible, !IsFrameVisible);
                }
            }
        }

        /// <summary>
        /// Created lazily on first access, so callers never see null.
        /// </summary>
        private IDictionary CommandIDToResourceMap
        {
            get
            {
                if (dictionaryCommandIDResourceMap == null)
                {
                    dictionaryCommandIDResourceMap = new Dictionary<string, IMenuItemResource>();
                }
                return (dictionaryCommandIDResourceMap);
            }
        }

        /// <summary>
        /// A cache hit returns at once. A miss asks the resource manager and stores only non-null
        /// results, so unknown ids are looked up again each time. A null id returns null.
        /// </summary>
        private IMenuItemResource GetMenuItemFromCommandID(string commandID)
        {
            IMenuItemResource menuItem = null;
            if (commandID != null)
            {
                if (CommandIDToResourceMap.Contains(commandID))
                {
                    return (CommandIDToResourceMap[commandID] as IMenuItemResource);
                }
                menuItem = CheckResourceManager(commandID);

                if (menuItem != null)
                {
                    CommandIDToResourceMap.Add(commandID, menuItem);
                }
            }
            return menuItem;
        }

        /// <summary>
        /// Returns null when there is no resource manager or when the command resource is not a
        /// menu item.
        /// </summary>
        private IMenuItemResource CheckResourceManager(string commandID)
        {
            IResourceManager resMan = ResourceManager;
            IMenuItemResource menuItem = null;
            if (resMan != null)
            {
                menuItem = resMan.GetCommandResource(commandID) as IMenuItemResource;
            }
            return (menuItem);
        }

        /// <summary>
        /// if application closes
        /// </summary>
        private bool ExitApplication(bool checkForSmartStart)
        {
            // Raises ApplicationExit first, and a cancel there stops everything. Without
            // checkForSmartStart the process exits straight away. With it, the process still exits
            // when AUTOCLOSE is TRUE, memory is low, or listening mode cannot be entered.
            // Otherwise it stays resident in listening mode, Exiting is reset and customization is
            // saved. The result is true only when the process is exiting.
            Exiting = OnApplicationExit();
            if (Exiting)
            {
                if (!checkForSmartStart)
                {
                    ExitFinally();
                }
                else
                {
                    if (CheckAutoCloseRequested())
                    {
                        ExitFinally();
                    }
                    else if (IsMemoryLow())
                    {
                        ExitFinally();
                    }
                    else if (!GoInListeningMode(true))
                    {
                        ExitFinally();
                    }
                    else
                    {
                        Exiting = false; // We are back in listening mode now
                        ICustomizationServiceManagment customizationMgmt = (ICustomizationServiceManagment)Context.GetService(typeof(ICustomizationService));
                        if (customizationMgmt != null)
                        {
                            customizationMgmt.Save();
                        }
                    }
                }
            }
            // Exiting == false can also be the case if the user canceled the exit operation in
            // an event handler (usually ApplicationExit event)
            // In this case the silent background start marker (SSO file) tolerates two false
            // processes, because the first process with the silent start is marked too
            if (!Exiting && ConfigService != null && ConfigService.SmartStartState.IsStartingSilently)
            {
                ConfigService.SmartStartState.RemoveSilentBackgroundStartMarker();
            }

            return Exiting; // Indicates if exit was aborted
        }

        // Invoked by the Command PROJECT_EXIT
        private bool OnApplicationExit()
        {
            // PreventShutdown--> CancelEventArgs.Cancel is true
            CancelEventArgs eventArgs = new CancelEventArgs();
            // Exiting is true while ApplicationExit handlers run, so they can see that an exit is
            // under way. Afterwards it stays true unless a handler set Cancel. Without an event
            // manager, nothing can cancel.
            Exiting = true;
            if (EventManager != null)
            {
                EventManager["ApplicationExit"].Targets.Invoke(this, eventArgs);
            }
            Exiting = !eventArgs.Cancel;
            return Exiting;
        }

        /// <summary>
        /// exits the application plain. 
        /// This method inteded to be used as a closure, after smartstart checks have been passed.
        /// </summary>
        private void ExitFinally()
        {
            // Hides the frame, saving placement, closes each MDI child, and then asks the message
            // loops to end.
            MinimizeWorkbenchFrame();

            foreach (Form server in this.MdiChildren)
            {
                server.Close();
            }
            Application.Exit();
        }

        /// <summary>
        /// What to do if the system requires application shutdown
        /// </summary>
        private bool DoQueryEndSession(ref Message m)
        {
            // Raises ApplicationExit with the in-query flag set and the canceled flag cleared. A
            // cancel answers 0, which refuses the session end; anything else answers 1. Returns
            // true when the answer is 0.
            if (m.Msg == (int)WindowsMessages.WM_QUERYENDSESSION)
            {
                try
                {
                    isInDoQueryEndSession = true;
                    isSessionEndingCanceled = false;
                    Exiting = OnApplicationExit();
                    if (!Exiting)
                        m.Result = IntPtr.Zero;  // 0 (false = cancel end session)
                    else
                        m.Result = new IntPtr(1);
                }
                finally
                {
                    isInDoQueryEndSession = false;
                }
            }
            return (m.Result == IntPtr.Zero);
        }

        /// <summary>
        /// What to do if the system (and the NortaVel process) is going to shutdown. Do all the necessary stuff.
        /// </summary>
        private void DoEndSession(ref Message m)
        {
            if (m.Msg == (int)WindowsMessages.WM_ENDSESSION)
            {
                // A nonzero wParam means the session really ends. Zero means it was canceled,
                // which is recorded for IsSessionEndingCanceled.
                bool bIsEnd = Convert.ToBoolean(m.WParam.ToInt64());
                isSessionEndingCanceled = (!bIsEnd);
                if (bIsEnd)
                {
                    MinimizeWorkbenchFrame();
                    if (ConfigService != null && ConfigService.SmartStartState.IsStartingSilently)
                    {
                        ConfigService.SmartStartState.RemoveSilentBackgroundStartMarker();
                    }
                    // let the AppLoader save all the settings and de-attach the context
                    IContextCreator creator = Context.GetService(typeof(IContextCreator)) as IContextCreator;
                    // Only the app loader can save settings and detach the context here. Any other
                    // context creator leads to a log entry instead.
                    if (creator is AppLoader)
                    {
                        (creator as AppLoader).UnInitialize();
                    }
                    else
                    {
                        // The settings cannot be saved now, so write a note to the log file.
                        string text = "Cannot get the AppLoader to un-initialize the application context and to save settings.";
                        ErrorService.AddMessage(this, OutputChannels.File, 0, MessageLevels.Inform, text, null, null, null, null, null);
                    }
                }
            }
        }

        #region Options
        /// <summary>
        /// Registers an Environment root page and a language child page in the options dialog. The
        /// captions are resource ids resolved against this type.
        /// </summary>
        private void AddToOptions()
        {
            IOptionsManager optionsManager = Context.GetService(typeof(IOptionsManager)) as IOptionsManager;
            if (optionsManager != null)
            {
                MultiLanguageString environmentString =
                    new MultiLanguageString("Environment", this.GetType());
                optionsManager.AddRoot(environmentString, 10);

                MultiLanguageString languageString =
                    new MultiLanguageString("SetLanguage", this.GetType());
                optionsManager.AddChild(environmentString.ResourceID, typeof(SetLanguage), typeof(SetLanguageOptions),
                    languageString, 10);
            }
        }
        /// <summary>
        /// Opens the options control through the options manager, if that service exists.
        /// </summary>
        private void LoadOptions()
        {
            IOptionsManager optionsManager = Context.GetService(typeof(IOptionsManager)) as IOptionsManager;
            if (optionsManager != null)
            {
                optionsManager.LoadControl();
            }
        }
        #endregion

        /// <summary>
        /// Ignores its argument and lets the context's resource manager create resources for this
        /// frame.
        /// </summary>
        public void CreateResources(IResourceManager resourceManagerOriginal)
        {
            IResourceManager resMan = (IResourceManager)Context.GetService(typeof(IResourceManager));
            if (resMan != null)
            {
                resMan.CreateResource(Context, this);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Written by the exit paths. It is true while the exit event runs, and afterwards only if
        /// the process is really leaving.
        /// </summary>
        public bool Exiting { get; private set; } = false;

        /// <summary>
        /// True only inside DoQueryEndSession, after a WM_ENDSESSION reporting cancellation has
        /// arrived since the query began.
        /// </summary>
        public bool IsSessionEndingCanceled { get { return isInDoQueryEndSession && isSessionEndingCanceled; } }

        /// <summary>
        /// Reports whether the last freeze managed to lock window updates. The freeze handlers set
        /// both this property and its backing field.
        /// </summary>
        public bool Locked
        {
            get { return locked; }
            set
            {
                if (value != locked)
                {
                    locked = value;
                }
            }
        }

        /// <summary>
        /// Returns this frame; MainWindow returns the same object.
        /// </summary>
        public System.Windows.Forms.Form MainFrame
        {
            get
            {
                return this;
            }
        }

        public DevExpress.XtraBars.BarStaticItem StaticItem
        {
            get { return staticItem; }
        }

        public DevExpress.XtraBars.ToolbarForm.ToolbarFormControl ToolbarControl
        {
            get { return toolbarFormControlX; }
        }

        public System.Windows.Forms.IWin32Window MainWindow
        {
            get
            {
                return MainFrame;
            }
        }
        #endregion

        #region ICommandTarget Members

        /// <summary>
        /// A deferred dispatch queues the command, posts the private message and returns true
        /// without running it; the command executes when WndProc drains the queue. A direct
        /// dispatch goes through the command router and counts as handled whenever a router exists.
        /// Reading Handle creates the window handle if it does not exist yet.
        /// </summary>
        public bool DispatchCommand(CommandArgs args, bool fDeferred)
        {
            bool commandHandled = false;

            if (fDeferred)
            {
                // Queue command arguments
                if (deferredMessageQueue != null)
                {
                    deferredMessageQueue.Enqueue(args);

                    // Send a message to ourselves to get a message loop
                    User32.PostMessage(this.Handle, WM_UTAHDOCOMMANDS, IntPtr.Zero, IntPtr.Zero);
                    commandHandled = true;
                }
            }
            else
            {
                ICommandRouter commandRouter = Context.GetService(typeof(ICommandRouter)) as ICommandRouter;
                if (commandRouter != null)
                {
                    commandRouter.DispatchCommand(this, args);
                    commandHandled = true;
                }
            }

            return commandHandled;
        }

        /// <summary>
        /// Routes a smart-start command according to the mode stored inside it.
        /// </summary>
        public bool DispatchCommand(CommandArgsForSmartStart args)
        {
            return DispatchCommand(args.CommandMode, (CommandArgs)args);
        }

        /// <summary>
        /// Null arguments return false. CommandRouter and WorkbenchDeferred go through the overload
        /// above, and WorkbenchDirect calls OnCommand on this frame, bypassing the router. Any
        /// other mode returns false.
        /// </summary>
        public bool DispatchCommand(CommandMode mode, CommandArgs args)
        {
            bool commandHandled = false;

            if (args == null)
            {
                return commandHandled;  // false
            }
            switch (mode)
            {
                case CommandMode.CommandRouter:
                    commandHandled = DispatchCommand(args, false);
                    break;
                case CommandMode.WorkbenchDeferred:
                    commandHandled = DispatchCommand(args, true);
                    break;
                case CommandMode.WorkbenchDirect:
                    commandHandled = OnCommand(this, args);
                    break;
            }
            return commandHandled;
        }
        #endregion

        #region Edition Info
        private string edition = String.Empty;

        /// <summary>
        /// Stores the edition name. It stays empty when there is no configuration or version info.
        /// </summary>
        private void CacheEditionInfo()
        {
            if (ConfigService != null)
            {
                IVersionInfo info = ConfigService.VersionInfo;
                if (info != null)
                {
                    edition = info.EditionName;
                }
            }
        }

        #region Title
        // the original name without unique name at the end of the name
        private string utahStartName = string.Empty;

        /// <summary>
        /// Sets the title to the start name, a dash and the project name, and shows the project
        /// path in the static item. The project extension is appended if missing, and the name is
        /// joined to filePath. Item width is the measured path width rounded up, plus the indent
        /// and 20: 830.4 gives 871, 1350 gives 1200. The caption is shortened to that width and the
        /// full path becomes the hint. A null name hides the item and resets the title.
        /// </summary>
        public void SetName(string newName, string filePath)
        {
            if (newName != null)
            {
                this.Text = utahStartName + " - " + newName;
                if (newName.EndsWith(NortaVelConfiguration.HmiExtension))
                {
                    filePath = Path.Combine(filePath, newName);
                }
                else
                {
                    newName = newName + NortaVelConfiguration.HmiExtension;
                    filePath = Path.Combine(filePath, newName);
                }
                Font font = staticItem.ItemAppearance.Normal.GetFont();

                SizeF bounds;
                using (Graphics measureGraphics = this.CreateGraphics())
                {
                    bounds = measureGraphics.MeasureString(filePath, font);
                }
                int fullWidth = ((int)Math.Ceiling(bounds.Width)) + staticItem.LeftIndent + 20;
                staticItem.MaxWidth = (fullWidth > MaxWidth) ? MaxWidth : fullWidth;

                using (Graphics graphics = this.CreateGraphics())
                {
                    int extraWidth = ShortLongStringHelper.TextWidth(newName, font, graphics) + 20;
                    staticItem.Caption = ShortLongStringHelper.SetShortName(filePath, staticItem.MaxWidth,
                        font, graphics, extraWidth, newName.Length + 1);
                }

                staticItem.Hint = filePath;

                staticItem.Visibility = BarItemVisibility.Always;
            }
            else
            {
                staticItem.Visibility = BarItemVisibility.Never;
                this.Text = utahStartName;
            }
        }

        /// <summary>
        /// Sets the start title to a fixed fallback, then replaces it with the product's common
        /// name when version info is available. SetName prefixes every title with this value.
        /// </summary>
        private void SaveWorkbenchOriginalName()
		{
			utahStartName = "NortaVel flexible SMART V5";

			// get the product name
			if (ConfigService != null)
			{
				IVersionInfo info = ConfigService.VersionInfo;
				if (info != null)
				{
					utahStartName = info.ProductNameCommon;
				}
			}
		}
        #endregion
        #endregion
        #region IWorkbenchFrame Members

        /// <summary>
        /// Language queries forward to the lazily created controller. They return null, or NoChange
        /// for CanSwitch, while no context exists.
        /// </summary>
        CultureInfo[] IWorkbenchFrame.LanguageChoice
        {
            get
            {
                if (LanguageController != null)
                {
                    return LanguageController.LanguageChoice;
                }
                else
                {
                    return null;
                }
            }
        }
        CultureSwitchResults IWorkbenchFrame.CanSwitch(CultureInfo newCulture)
        {
            if (LanguageController != null)
            {
                return LanguageController.CanSwitch(newCulture);
            }
            else
            {
                return CultureSwitchResults.NoChange;
            }
        }

        CultureInfo[] IWorkbenchFrame.InstalledUtahCultures
        {
            get
            {
                if (LanguageController != null)
                {
                    return LanguageController.InstalledUtahCultures;
                }
                else
                {
                    return null;
                }
            }
        }

        CultureInfo[] IWorkbenchFrame.PossibleCultures
        {
            get
            {
                if (LanguageController != null)
                {
                    return LanguageController.PossibleCultures;
                }
                else
                {
                    return null;
                }
            }
        }

        CultureInfo IWorkbenchFrame.NextUICulture
        {
            get
            {
                if (LanguageController != null)
                {
                    return LanguageController.NextUICulture;
                }
                else
                {
                    return null;
                }
            }
        }

        void IWorkbenchFrame.SaveCurrentUserLanguage()
        {
            if (LanguageController != null)
            {
                LanguageController.SaveCurrentUserLanguage();
            }
        }

        IContainer IWorkbenchFrame.Components
        {
            get
            {
                return components;
            }
        }

        public Type SnapInType { get; set; } = null;
        #endregion

        #region IResource Members

        /// <summary>
        /// The frame is a resource with an empty id and type Frame; Release does nothing.
        /// </summary>
        public string ID { get; } = string.Empty;

        public ResourceType Type { get; } = ResourceType.Frame;

        public void Release()
        {
        }
        #endregion

        #region IControl Members

        bool IControl.Visible
        {
            get { return this.Visible; }
            set { this.Visible = value; }
        }

        /// <summary>
        /// The frame reports no parent and ignores attempts to set one.
        /// </summary>
        IControl IControl.Parent
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// These IControl events forward to the matching Form events, so subscribers receive this
        /// form as sender.
        /// </summary>
        event EventHandler IControl.VisibleChanged
        {
            add { this.VisibleChanged += value; }
            remove { this.VisibleChanged -= value; }
        }

        event EventHandler IControl.DockChanged
        {
            add { this.DockChanged += value; }
            remove { this.DockChanged -= value; }
        }

        event EventHandler IControl.ParentChanged
        {
            add { this.ParentChanged += value; }
            remove { this.ParentChanged -= value; }
        }
        #endregion
        #region Locale switching

        /// <summary>
        /// Created on first access once a context exists. ResetLanguageController drops it, so the
        /// next access rereads the stored cultures.
        /// </summary>
        private LanguageController LanguageController
        {
            get
            {
                if (languageController == null && Context != null)
                {
                    languageController = new LanguageController(Context);
                }
                return languageController;
            }
        }

        void SynchronizeLanguageWithStoredOne()
        {
            // to pick up new cultures saved by framework startup
            ResetLanguageController();

            if (LanguageController != null)
            {
                LanguageController.SynchronizeLanguageWithStoredOne();
            }
        }

        void ResetLanguageController()
        {
            languageController = null;
        }

        #endregion

        #region Frame placement

        /// <summary>
        /// set the bounds for the frame window
        /// </summary>
        private void SetBounds()
        {
            // Restores the maximized flag and the last rectangle. The size is clipped to the work
            // area of the screen holding the saved corner. The position is recentred when the
            // frame would start within 40 pixels of the right or bottom edge, end within 40 of the
            // left edge, or start above the top. In a work area 1920 wide at x 0, a saved x of
            // 1900 is not below 1880, so x becomes (1920 - saved width) / 2.
            if (GetLastFrameMaximized())
            {
                WindowState = FormWindowState.Maximized;
            }

            Rectangle bounds = GetLastFrameRect();
            Rectangle workArea = System.Windows.Forms.Screen.FromPoint(bounds.Location).WorkingArea;
            int width = (workArea.Width < bounds.Width) ? workArea.Width : bounds.Width;
            int height = (workArea.Height < bounds.Height) ? workArea.Height : bounds.Height;
            this.Size = new System.Drawing.Size(width, height);
            this.StartPosition = FormStartPosition.Manual;
            int x = bounds.X;
            int y = bounds.Y;

            if (x >= (workArea.X + workArea.Width - 40) || ((x + width) <= (workArea.X + 40)) ||
                y >= (workArea.Y + workArea.Height - 40) || y < workArea.Y)
            {
                x = workArea.X + ((workArea.Width - bounds.Width) / 2);
                y = workArea.Y + ((workArea.Height - bounds.Height) / 2);
            }

            Location = new System.Drawing.Point(x, y);
        }

        /// <summary>
        /// Reads the stored maximized flag. A missing setting, a missing service or a non-bool
        /// value leaves the result false; exceptions go through the global-exception check and are
        /// then logged.
        /// </summary>
        private bool GetLastFrameMaximized()
        {
            bool maximized = false;
            try
            {
                object ret = ((ICustomizationService)Context.GetService(typeof(ICustomizationService))).
                    GetSetting(CustomizationTypes.CType, sFrameMaximized);
                if (ret != null)
                {
                    maximized = ((bool)ret);
                }
            }
            catch (SystemException ex)
            {
                SmartStartErrorHelper.CheckRethrowGlobalExceptions(ex);
                ErrorService.AddMessageToLogFile(this, ex);
            }
            return maximized;
        }

        /// <summary>
        /// Stores whether the frame is currently maximized. It is called from the minimize path,
        /// where an already minimized frame stores false.
        /// </summary>
        private void SaveFrameMaximized()
        {
            try
            {
                ICustomizationService customizationService = (ICustomizationService)Context.GetService(typeof(ICustomizationService));
                if (customizationService != null)
                {
                    customizationService.SaveSetting(CustomizationTypes.CType, sFrameMaximized, (WindowState == FormWindowState.Maximized));
                }
            }
            catch (SystemException ex)
            {
                SmartStartErrorHelper.CheckRethrowGlobalExceptions(ex);
                ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        /// <summary>
        /// Returns the saved rectangle. When none is saved, it uses the current size, clipped to
        /// the work area under the cursor, and centres it there.
        /// </summary>
        private Rectangle GetLastFrameRect()
        {
            Rectangle area = System.Windows.Forms.Screen.FromPoint(Cursor.Position).WorkingArea;
            int width = Size.Width <= area.Width ? Size.Width : area.Width;
            int height = Size.Height <= area.Height ? Size.Height : area.Height;

            Rectangle bounds = NortaVelConfiguration.NortaVelFrameSettings?.LastFrameRect ?? System.Drawing.Rectangle.Empty;
            if (bounds.IsEmpty)
            {
                int x = area.X + ((area.Width - width) / 2);
                int y = area.Y + ((area.Height - height) / 2);

                bounds = new System.Drawing.Rectangle(x, y, width, height);
            }

            return bounds;
        }

        /// <summary>
        /// Saves only from Normal or Maximized. A maximized frame's bounds cover the screen, so the
        /// location moves 100 pixels inward and the size becomes the restore size. Bounds of
        /// -8,-8,1936x1056 with a 1200x800 restore size become 92,92,1200x800. The customization
        /// service must exist even though the rectangle is written to the frame settings.
        /// </summary>
        private void SaveLastFrameRect()
        {
            try
            {
                if (WindowState == FormWindowState.Normal || WindowState == FormWindowState.Maximized)
                {
                    ICustomizationService customizationService = (ICustomizationService)Context.GetService(typeof(ICustomizationService));
                    if (customizationService != null)
                    {
                        Rectangle bounds = this.Bounds;
                        if (WindowState == FormWindowState.Maximized)
                        {
                            bounds.Inflate(-100, -100);
                            bounds.Size = this.RestoreBounds.Size;
                        }
                        NortaVelConfiguration.NortaVelFrameSettings.LastFrameRect = bounds;
                        NortaVelFrameSettings.Save();
                    }
                }
            }
            catch (SystemException ex)
            {
                SmartStartErrorHelper.CheckRethrowGlobalExceptions(ex);
                ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        /// <summary>
        /// Offers a copy effect only for a single dropped file whose extension the name service
        /// accepts. Other file drops show no-drop, and non-file data keeps the base effect.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            if (e != null && e.Data != null && e.Data.GetDataPresent(DataFormats.FileDrop, false))
            {
                e.Effect = DragDropEffects.None;
                object filesOrDirectories = e.Data.GetData(DataFormats.FileDrop);
                if (filesOrDirectories != null && filesOrDirectories is string[])
                {
                    string[] fileNames = (string[])filesOrDirectories;
                    if ((fileNames.Length == 1) && (!String.IsNullOrEmpty(fileNames[0])))
                    {
                        INameService service = Context.GetService(typeof(INameService)) as INameService;
                        if (service != null)
                        {
                            if (service.CheckFileExtension(fileNames[0]))
                            {
                                e.Effect = DragDropEffects.Copy;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Whenever the frame becomes visible it is raised and its taskbar button is restored,
        /// undoing the removal scheduled while hiding.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {
                this.BringToFront();
                ShowInTaskbar = true;
            }
        }

        /// <summary>
        /// The WorkbenchFrameLoad targets run before base.OnLoad, so they see the frame before Load
        /// event handlers do.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (EventManager != null)
            {
                EventManager["WorkbenchFrameLoad"].Targets.Invoke(this, null);
            }
            base.OnLoad(e);
        }
        /// <summary>
        /// A single dropped file is opened by routing a Project.Open command that carries its path.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            if (e != null && e.Data != null && e.Data.GetDataPresent(DataFormats.FileDrop, false))
            {
                e.Effect = DragDropEffects.Copy;
            }
            object filesOrDirectories = e.Data.GetData(DataFormats.FileDrop);
            if (filesOrDirectories != null && filesOrDirectories is string[])
            {
                string[] fileNames = (string[])filesOrDirectories;
                if ((fileNames.Length == 1) && (!String.IsNullOrEmpty(fileNames[0])))
                {
                    CommandArgs cargs = new CommandArgs("Project.Open",
                        new object[]
                        { fileNames[0] }
                                                       );
                    ICommandRouter commandService = Context.GetService(typeof(ICommandRouter)) as ICommandRouter;
                    if (commandService != null)
                    {
                        commandService.DispatchCommand(this, cargs);
                    }
                }
            }
        }
        #endregion

        #region IApplicationHost Members

        /// <summary>
        /// Set by Attach. Most members read it, so they depend on Attach having run.
        /// </summary>
        protected IContext Context { get; private set; }

        /// <summary>
        /// Looked up on every access rather than cached.
        /// </summary>
        protected IEventManager EventManager
        {
            get { return Context.GetService(typeof(IEventManager)) as IEventManager; }
        }

        #region Freeze Handling
        /// <summary>
        /// Subscribes to the freeze handler found through the event manager, so the frame locks
        /// when a freeze starts and unlocks when it ends.
        /// </summary>
        private void SubscribeForRefreshEvents()
        {
            if (EventManager != null)
            {
                UIFreezeHandler fh = UIFreezeHandler.GetUIFreezeHandler(EventManager);

                if (fh != null)
                {
                    fh.UIFreezeStart += new EventHandler(FreezeWorkbenchEventHandler);
                    fh.UIFreezeEnd += new EventHandler(UpdateWorkbenchEventHandler);
                }
            }
        }

        /// <summary>
        /// Paints pending updates before locking window updates. It then disables the main window
        /// if it was enabled, records that, and switches the bar layout off.
        /// </summary>
        private void FreezeWorkbenchEventHandler(object sender, EventArgs args)
        {
            if (MainFrame != null)
            {
                MainFrame.Update();
                locked = User32.LockWindowUpdate(MainFrame.Handle);
                isEnabledAtFreeze = User32.IsWindowEnabled(MainFrame.Handle);
                if (isEnabledAtFreeze)
                {
                    User32.EnableWindow(MainFrame.Handle, 0);
                }
                Locked = locked;
            }
            EnableBarLayout(false);
        }

        /// <summary>
        /// Releases the update lock and re-enables the window only if the freeze disabled it. The
        /// invalidate and the bar layout switch happen under suspended layout, so they apply
        /// together on resume.
        /// </summary>
        private void UpdateWorkbenchEventHandler(object sender, EventArgs args)
        {
            locked = User32.LockWindowUpdate(IntPtr.Zero);
            if (isEnabledAtFreeze)
            {
                User32.EnableWindow(MainFrame.Handle, 1);
            }
            Locked = false;
            if (MainFrame != null)
            {
                MainFrame.SuspendLayout();
                MainFrame.Invalidate();
            }
            EnableBarLayout(true);
            if (MainFrame != null)
            {
                MainFrame.ResumeLayout();
            }
        }

        /// <summary>
        /// The creator is looked up once and cached. Passing true calls StopManagerUpdates and
        /// passing false calls StartManagerUpdates, which is how the freeze and unfreeze handlers
        /// above use it.
        /// </summary>
        private void EnableBarLayout(bool enable)
        {
            if (creator == null)
            {
                creator = Context.GetService(typeof(IBarManagerCreator)) as IBarManagerCreator;
            }
            if (creator != null)
            {
                if (enable)
                {
                    creator.StopManagerUpdates();
                }
                else
                {
                    creator.StartManagerUpdates();
                }
            }
        }
        #endregion

        public bool Attach(IContext context)
        {
            // Stores the context and registers this frame as workbench frame and application host
            // before anything else. A UILANGUAGE argument switches the UI culture; an unknown
            // culture name throws an ArgumentException that is ignored, and the stored-language
            // sync runs instead. On a first start that is not silent, the setup culture from the
            // registry becomes the thread's UI culture. Bounds are restored last, and the method
            // always returns true.
            Context = context;
            ((IServiceContainer)Context).AddService(typeof(IWorkbenchFrame), this);
            ((IServiceContainer)Context).AddService(typeof(IApplicationHost), this);

            bool setLanguageFromCommandLine = false;
            IConfiguration configService = Context.GetService(typeof(IConfiguration)) as IConfiguration;
            if (configService != null && configService.OtherArgs.Contains("UILANGUAGE"))
            {
                string lang = (string)configService.OtherArgs["UILANGUAGE"];
                try
                {
                    CultureInfoX switchCulture = new CultureInfoX(CultureInfo.GetCultureInfo(lang));
                    SetLanguageOptions sLang = new SetLanguageOptions();
                    sLang.SwitchLanguage(switchCulture, true);
                    setLanguageFromCommandLine = true;
                }
                catch (ArgumentException)
                {
                }
            }

            if (!CheckSmartStartRequested())
            {
                IContextCreator appStarter = Context.GetService(typeof(IContextCreator)) as IContextCreator;
                if (appStarter is AppLoader && (appStarter as AppLoader).FirstStart)
                {
                    // get culture settings from nortavel registry settings
                    CultureInfo setupCulture = LanguageController.ReadSetupLanguageFromRegistry();
                    if (setupCulture != null)
                    {
                        Thread.CurrentThread.CurrentUICulture = setupCulture;
                    }
                }
            }

            if (!setLanguageFromCommandLine)
            {
                SynchronizeLanguageWithStoredOne();
            }

            SetBounds();   // restore frame rectangle

            return (true);
        }

        /// <summary>
        /// Guards PostAttach so that its registrations run only once.
        /// </summary>
        bool bPostAttach = false;
        public void PostAttach()
        {
            // Adds option pages, registers help, subscribes to freeze events, and caches the
            // edition and product name before clearing the project name. The order matters because
            // SetName(null, null) builds the title from the name saved just before it.
            if (!bPostAttach)
            {
                AddToOptions();

                // register for help
                IHmiHelp help = Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if (help != null)
                {
                    help.RegisterHelp(this, "FRAMEWORK_MAIN", null, null);
                }
                SubscribeForRefreshEvents();

                CacheEditionInfo();    // cached to retrieve efficiently in TitleBar.
                SaveWorkbenchOriginalName();
                SetName(null, null);

                bPostAttach = true;
            }
        }

        /// <summary>
        /// Set by PreDetach, which always answers OK. While it is true, Dispose leaves the service
        /// registrations alone.
        /// </summary>
        bool bPreDetach = false;
        public PreDetachResult PreDetach(bool canCloseQuery)
        {
            bPreDetach = true;
            return (PreDetachResult.OK);
        }

        /// <summary>
        /// Only the help registration is undone here; the service registrations are removed in
        /// Dispose.
        /// </summary>
        public void Detach()
        {
            IHmiHelp help = Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
            if (help != null)
            {
                help.UnregisterHelp(this);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool fDisposing)
        {
            // Removes the two service registrations only when PreDetach has not run. It also
            // clears the message handler table and disposes the designer components.
            if (fDisposing)
            {
                if (Context != null && !bPreDetach)
                {
                    ((IServiceContainer)Context).RemoveService(typeof(IWorkbenchFrame));
                    ((IServiceContainer)Context).RemoveService(typeof(IApplicationHost));
                }
                registeredMessageHandler.Clear();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(fDisposing);
        }
        #endregion

        #region View commands

        /// <summary>
        /// Adds the toolbars list item only while the submenu has no links, so repeated UI updates
        /// do not add duplicates.
        /// </summary>
        private void AddAllToolbars(object sender, CommandArgs commandArgs)
        {
            // initially build barsubitem
            BarSubItem barSubItem = sender as BarSubItem;
            if (barSubItem != null && barSubItem.ItemLinks.Count == 0)
            {
                barSubItem.BeginUpdate();
                BarToolbarsListItemX toolbarsList = new BarToolbarsListItemX();
                barSubItem.AddItem(toolbarsList);
                barSubItem.EndUpdate();
            }
        }
        #endregion

        /// <summary>
        /// Shows the windows dialog only when the edit-frame service implements both
        /// IResourceGenerator and the dialog interface.
        /// </summary>
        private void InvokeWindowsDialog(object sender, CommandArgs commandArgs)
        {
            object generator = Context.GetService(typeof(IEditFrame));
            IResourceGenerator resGenerator = generator as IResourceGenerator;

            if (resGenerator is IEditFrameWindowsDialog)
            {
                (resGenerator as IEditFrameWindowsDialog).ShowWindowsDialog();
            }
        }

        #region Implement SmartStart

        /// <summary>
        /// True only when the AUTOCLOSE argument is a string equal to TRUE ignoring case, so "true"
        /// and "True" both count.
        /// </summary>
        private bool CheckAutoCloseRequested()
        {
            bool autoClose = false;
            if (ConfigService != null)
            {
                object val = ConfigService.OtherArgs["AUTOCLOSE"];
                if (val != null && val is string && ((string)val).ToUpper() == "TRUE")
                {
                    autoClose = true;
                }
            }
            return autoClose;
        }

        /// <summary>
        /// Looked up anew on each access, so it is null before Attach.
        /// </summary>
        private IConfiguration ConfigService
        {
            get
            {
                IConfiguration configService = null;
                if (Context != null)
                {
                    configService = Context.GetService(typeof(IConfiguration)) as IConfiguration;
                }
                return configService;
            }
        }
        /// <summary>
        /// False when there is no configuration or no smart-start state; otherwise the settings
        /// decide.
        /// </summary>
        private bool UseSmartStart()
        {
            bool startPossible = false;
            if (ConfigService != null && ConfigService.SmartStartState != null)
            {
                startPossible = ConfigService.SmartStartState.IsSmartStartPossibleInSettings();
            }

            return startPossible;
        }

        /// <summary>
        /// True only for a hidden frame whose configuration reports a silent start.
        /// </summary>
        private bool IsLaunchingSilently()
        {
            bool silently = false;
            if (ConfigService != null && ConfigService.SmartStartState != null)
            {
                silently = ConfigService.SmartStartState.IsStartingSilently;
            }
            return (!Visible) && silently;
        }

        /// <summary>
        /// Stamps the smart-start object with this process's id and window handle and writes it
        /// back. Nothing happens if no object can be read.
        /// </summary>
        private void StartSmart(IConfiguration configService)
        {
            SmartStartObject sso = SmartStartObject.Deserialize();
            if (sso != null)
            {
                // No need to take care of raw command line, because this process will continue
                // as usually, while the resident process will discard it.
                Process proc = Process.GetCurrentProcess();
                sso.ProcessId = proc.Id;
                sso.Hwnd = Handle;
                sso.Serialize();
            }
        }

        /// <summary>
        /// Loads the data handed over in the smart-start object into the configuration, then
        /// dispatches its following commands in order, each by its own mode. If the object cannot
        /// be read or loaded, or has no commands, smart start is aborted and the process exits. An
        /// exception is logged and aborts smart start without exiting.
        /// </summary>
        private void StartSmartOpenProject(IConfiguration configService)
        {
            // No need to take care of raw command line, because this process will continue
            // as usually, while the resident process will discard those as well, as they will
            // be de-serialized from SSO file
            SmartStartObject sso = null;
            try
            {
                bool done = false;
                sso = SmartStartObject.Deserialize();
                if (sso != null && sso.LoadExchangeableData(configService as IConfigurationSetter))
                {
                    // Now recursive startup executed by "remote control"
                    CommandArgsForSmartStart[] followingCommands = sso.GetFollowingCommands();
                    if ((followingCommands != null) && (followingCommands.Length > 0))
                    {
                        for (int idx = 0; idx < followingCommands.Length; idx++)
                        {
                            CommandArgsForSmartStart fc = followingCommands[idx];
                            DispatchCommand(fc);
                        }
                        done = true;
                    }
                }
                if (!done)
                {
                    CancelSmartStart(sso);
                    ExitFinally();
                }
            }
            catch (Exception ex)
            {
                SmartStartErrorHelper.CheckRethrowGlobalExceptions(ex);
                ErrorService.AddMessageToLogFile(this, ex);
                CancelSmartStart(sso);
            }
        }

        /// <summary>
        /// Asks the context to check the run permission of attached services; returns false when
        /// there is no context.
        /// </summary>
        private bool CheckServices()
        {
            if (Context != null)
            {
                Context.CheckRunPermissionOfAttachedServices();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Allowed only when smart start is possible and the frame is not already listening.
        /// </summary>
        private bool IsListeningModeAllowed()
        {
            bool allowed = false;
            if (ConfigService != null)
            {
                if (this.UseSmartStart() && (!ConfigService.SmartStartState.IsInListeningMode))
                {
                    allowed = true;
                }
            }
            return allowed;
        }

        /// <summary>
        /// Removes the silent start marker in every case. If listening is allowed and not canceled,
        /// it turns silent mode on, freezes updates, saves and trims the working set, hides the
        /// frame, marks the state as listening and tells other instances to close. Returns true
        /// only when all of that ran. Exceptions are logged and return false, which makes
        /// ExitApplication exit.
        /// </summary>
        private bool GoInListeningMode(bool saveState)
        {
            bool done = false;
            if (ConfigService != null)
            {
                // Clean up first silent lifecycle command....
                ConfigService.SmartStartState.RemoveSilentBackgroundStartMarker();

                if (IsListeningModeAllowed())
                {
                    try
                    {
                        if (!ConfigService.SmartStartState.IsCanceled)
                        {
                            // All operations in this sub-path must not fail and must not be unpair...

                            // Best with recent condition, because of status toggle...
                            ConfigService.SilentMode = true;
                            if (!UIFreezeHandler.IsUIFreezeActive)
                            {
                                UIFreezeHandler.EnableWorkbenchUpdates(false);
                            }
                            SaveCurrentWorkingSet();
                            SetWorkingSet(1500000, 2000000);
                            GoInvisible(saveState);
                            ConfigService.SmartStartState.IsInListeningMode = true;

                            // Signal other processes to release some memory
                            sendingSmartCloseMessage = true;
                            // SendNotifyMessage runs this thread's own window procedure
                            // synchronously, so the flag is still set when this frame receives its
                            // broadcast and ignores it. Other listening instances shut down,
                            // leaving this one resident.
                            try
                            {
                                User32.SendNotifyMessageA(new IntPtr(HWND_BROADCAST), smartCloseWindowMessage,
                                    IntPtr.Zero, IntPtr.Zero);
                            }
                            finally
                            {
                                sendingSmartCloseMessage = false;
                            }
                            done = true;
                        }
                        // else 'restart' canceled... silently exit
                    }
                    catch (Exception ex) // all exceptions
                    {
                        SmartStartErrorHelper.CheckRethrowGlobalExceptions(ex);
                        ErrorService.AddMessageToLogFile(this, ex);
                    }
                }
            }

            return done;
        }

        /// <summary>
        /// A single bool argument chooses whether the window is shown; anything else shows it.
        /// </summary>
        private void OnWakeOnListeningModeCommand(object sender, CommandArgs commandArgs)
        {
            if (commandArgs != null && commandArgs.Arguments.Length == 1 && commandArgs.Arguments[0] is bool)
            {
                bool withNortaVelWindow = Convert.ToBoolean(commandArgs.Arguments[0]);

                WakeOnListeningMode(withNortaVelWindow);
            }
            else
            {
                WakeOnListeningMode(true);
            }
        }

        private void OnCheckServicesCommand(object sender, CommandArgs commandArgs)
        {
            CheckServices();
        }

        /// <summary>
        /// Enters listening mode through the normal exit path, so ApplicationExit handlers can
        /// still cancel; the command is ignored while already listening.
        /// </summary>
        private void OnGoInListeningModeCommand(object sender, CommandArgs commandArgs)
        {
            if (ConfigService != null)
            {
                if (!ConfigService.SmartStartState.IsInListeningMode)
                {
                    ExitApplication(true);
                }
            }
        }

        /// <summary>
        /// Leaves listening mode, and returns false when there is no configuration or the frame is
        /// not listening. Becoming visible undoes the UI freeze and shows the frame in its
        /// remembered state. Staying hidden keeps or starts the freeze, and the frame stays hidden.
        /// In both cases the language is resynced and the working-set bounds saved on entry are
        /// reapplied.
        /// </summary>
        private bool WakeOnListeningMode(bool beVisible)
        {
            if (ConfigService == null)
            {
                return false;
            }
            else if (!ConfigService.SmartStartState.IsInListeningMode)
            {
                return false;
            }
            bool unfreeze = beVisible;

            // All operations in this sub-path must not fail and must not be unpair...

            // Update configuration service

            // Best with recent condition, because of status toggle
            ConfigService.SmartStartState.IsInListeningMode = false;

            ConfigService.SilentMode = (!beVisible);

            if (unfreeze)
            {
                UIFreezeHandler.DoRealUnFreezeUI();
            }
            else if (!UIFreezeHandler.IsUIFreezeActive)
            {
                UIFreezeHandler.EnableWorkbenchUpdates(false);
            }
            SynchronizeLanguageWithStoredOne();
            if (beVisible)
            {
                GoVisible(true);
            }
            else
            {
                GoInvisible(false);
            }
            LoadSavedWorkingSet();

            return true;
        }

        /// <summary>
        /// A frame that is already visible is left as it is.
        /// </summary>
        private void GoVisible(bool restoreWindowState)
        {
            if (this.Visible) return;
            this.Visible = true;
            if (restoreWindowState)
            {
                RestoreWindowState();
            }
            else
            {
                this.WindowState = FormWindowState.Normal;
            }
        }
        private void GoInvisible(bool saveState)
        {
            if (!this.Visible) return;
            MinimizeWorkbenchFrame(saveState);
        }

        /// <summary>
        /// Aborts through the given object, or through a new one when none could be read.
        /// </summary>
        private bool CancelSmartStart(SmartStartObject sso)
        {
            if (sso == null)
            {
                sso = new SmartStartObject();
            }
            return sso.AbortSmartStart();
        }
        #endregion

        #region Memory watching

        /// <summary>
        /// Get the EnsureFree defined in the application configuration file (NortaVel.exe.config)
        /// </summary>
        private long EnsureFree
        {
            // Read once from the SmartStart.FreeMemory app setting. Zero doubles as the not-loaded
            // marker, so an unparsable or zero setting falls back to 0x10000000 bytes
            // (268,435,456), and that default then stays cached.
            get
            {
                if (0 == ensureFree)
                {
                    // get EnsureFree from configuration file
                    String ensureFreeConfigValue = System.Configuration.ConfigurationManager.AppSettings["SmartStart.FreeMemory"];
                    if (ensureFreeConfigValue != null)
                    {
                        try
                        {
                            ensureFree = Int64.Parse(ensureFreeConfigValue);
                        }
                        catch (FormatException)
                        {
                            ensureFree = 0;
                        }
                    }

                    // if configuration value is not avail, take default one
                    if (0 == ensureFree)
                    {
                        ensureFree = 0x10000000;  // 0.25 GB
                    }
                }
                return ensureFree;
            }
        }

        long ensureFree = 0;

        /// <summary>
        /// Check the memory monitor, if available memory is less than trigger value
        /// </summary> 
        private bool IsMemoryLow()
        {
            // Starts as true, so without a context or memory monitor, memory counts as low and
            // ExitApplication exits instead of entering listening mode.
            bool memLow = true;
            if (Context != null)   // avoid NRE
            {
                IMemoryMonitor memMon = Context.MemoryMonitor;
                if (memMon != null)
                {
                    memLow = memMon.IsVirtualMemoryLimitExceeded(this.EnsureFree);   // 0x10000000 0.25Gio free...
                }
            }
            return memLow;
        }
        #endregion
    }
}
