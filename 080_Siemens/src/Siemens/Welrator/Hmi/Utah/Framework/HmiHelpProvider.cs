/*
 * Supplies hover tooltips and F1 help for Windows Forms controls, toolbar item links and document
 * tabs, and registers itself as the help service of the host context. Controls are registered
 * either with fixed text and a help id looked up from resources and an id table, or through an
 * IHmiHelpObjectSupport object that is asked for text and keys at the current mouse position; both
 * kinds end up as entries in one dictionary keyed by the control, with event handlers hooked on
 * it. Mouse moves drive a state machine (Inactive, Active, Expanded) through one shared tip timer,
 * a close timer and a check timer, and each tip timer tick runs whatever action is pending. While
 * a tip is up, a global mouse hook and a keyboard message filter let a click outside, Escape or F1
 * close or escalate it. The id table is loaded after startup from saved settings or from XML files
 * under the Help folder, and Attach must run before PostAttach so the context and the tip form
 * exist.
 */
namespace Siemens.Welrator.Hmi.Utah.Framework {
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Layout;
    using System.Diagnostics;
    using System.Drawing;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Runtime.InteropServices;
    using System.IO;
    using System.Xml;
    using System.Resources;
    using System.Threading;

    using Siemens.Welrator.Hmi.Utah.Common;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.Services;
    using Siemens.Welrator.Hmi.Utah.Common.Utils;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
    using Siemens.Welrator.Hmi.Utah.Common.UI.ToolTips;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Forms;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;
    using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
    using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
    using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraBars.Docking2010;
    using DevExpress.XtraBars.Docking2010.Views;
    using DevExpress.XtraBars.Docking2010.Views.Tabbed;

    /// <summary>
    /// Acts as the help service, the help manager, a loadable unit and an application message
    /// filter at once; the filter part is only in the application's filter list after a tip has
    /// been shown or expanded and until it is hidden or detached.
    /// </summary>
    [UtahSnapInService]
    [UtahGlobal]
    public class HmiHelpProvider: Siemens.Welrator.Hmi.Utah.Common.Base.IHmiHelp, IHmiHelpManager, ILoadable, IMessageFilter
    {    
		#region Constructor ----------------------------------------------------------
		/// <summary>
		/// Captures the UI culture name at construction; SetFilePaths and OnCultureChanged
		/// overwrite it later, so it is only a starting value.
		/// </summary>
		public HmiHelpProvider()
        {
            currentCulture = Thread.CurrentThread.CurrentUICulture.Name;
        }
        #endregion

		#region Properties -----------------------------------------------------------
		//===========================================================================
		// IContext
		//===========================================================================
		#region Property IContext Context
		private IContext context = null;
		/// <summary>
		/// Set by Attach and replaced by FindSnapIn with the help view snap-in's own context once
		/// that snap-in is found, so later GetService calls go to that context.
		/// </summary>
		public IContext Context
		{
			get
			{
				return context;
			}
            set
            {
                context = value;
            }
		}
		#endregion ======================================================
		#endregion -------------------------------------------------------------------

        #region Methods IHmiHelpManager ----------------------------------------------
        /// <summary>
        /// Walks the control tree depth first and detaches every handler this class can attach,
        /// whether or not it was attached to that control; removing a delegate that was never added
        /// leaves an event unchanged, and each new delegate here compares equal to the attached one
        /// because target and method match. Objects that are not controls are only dropped from the
        /// two dictionaries. Null is ignored.
        /// </summary>
        public void UnregisterHelp(object obj) {
                if (obj == null) {
                return;
                }
                Control ctl = obj as Control;
                if (ctl != null) {
                    foreach (Control control in ctl.Controls) {
                        UnregisterHelp(control);
                    }
                    ctl.MouseMove -= new MouseEventHandler(MouseMoveControl);
                    ctl.MouseLeave -= new EventHandler(MouseLeave);
                    ctl.Click -= new EventHandler(MouseClick);
                    ctl.HelpRequested -= new HelpEventHandler(HelpRequested);
                    ctl.ControlAdded -= new ControlEventHandler(ControlAdded);
                    ctl.ControlRemoved -= new ControlEventHandler(ControlRemoved);
                    ctl.KeyPress -= new KeyPressEventHandler(KeyPressed);
                    ctl.Disposed -= new EventHandler(ObjectDisposed);
                    ctl.HandleCreated -= new EventHandler(HandleCreated);
                    ctl.HandleDestroyed -= new EventHandler(HandleDestroyed);
                // Clears the hover target so a later timer tick does not act on a control that is
                // leaving the registry.
                if (ttActiveControl == ctl) {
                        ttActiveControl = null;
                    }
                    ctl = null;
                }
                // htObjectsSeen caches the resource text found for the control, a null result
                // included; removing it lets a later registration search the resources again.
                if (htObjectsSeen.ContainsKey(obj)) {
                htObjectsSeen.Remove(obj);
                }
                if (ttTips.ContainsKey(obj)) {
                    ttTips.Remove(obj);
                }
            }

        /// <summary>
        /// Every RegisterHelp overload routes to Register with no fixed map id (-1); without
        /// keywords the id is looked up from the control's Tag or type name, and without a text
        /// object the text comes from resources.
        /// </summary>
        public void RegisterHelp(object obj) {
            RegisterHelp(obj, null, null, null);
            }

        public void RegisterHelp(object obj, string helpKeywords, object toolTipText) {
            RegisterHelp(obj, helpKeywords, toolTipText, null);
        }

        public void RegisterHelp(object obj, string helpKeywords, object toolTipText, string helpFile) {
            Register(true, obj, helpKeywords, -1, toolTipText, helpFile, false);
        }

        /// <summary>
        /// bAutoRegister also hooks ControlAdded and ControlRemoved and replays ControlAdded for
        /// the existing children, so a whole subtree inherits this control's id and text.
        /// </summary>
        public void RegisterHelp(object obj, string helpKeywords, object toolTipText, string helpFile, bool bAutoRegister) {
            Register(true, obj, helpKeywords, -1, toolTipText, helpFile, bAutoRegister);
        }

        /// <summary>
        /// Only IHmiHelpObjectSupport implementers are queued, with the object acting as its own
        /// event source; HandleQueue runs on every call and drains whatever is queued, including
        /// entries left by earlier calls.
        /// </summary>
        public void RegisterHelpInterface(object obj) {
            if (obj is IHmiHelpObjectSupport) {
                IFQueueEntry ifqe = new IFQueueEntry(obj, obj);
                ttQueue.Enqueue(ifqe);
            }
            HandleQueue();
        }

        /// <summary>
        /// The supporter answers text and help-key queries, while eventSource supplies the control
        /// or controls whose mouse, key and help events get hooked; HandleQueue maps toolbars and
        /// editor controls to those controls.
        /// </summary>
        public void RegisterHelpInterface(object interfaceSupporter, object eventSource) {
            if (interfaceSupporter is IHmiHelpObjectSupport) {
                IFQueueEntry ifqe = new IFQueueEntry(interfaceSupporter, eventSource);
                ttQueue.Enqueue(ifqe);
            }
            HandleQueue();
        }

        /// <summary>
        /// F1Mode set to HelpKeyModes.CommandId makes F1 on the control open the help viewer
        /// directly instead of going through the tooltip.
        /// </summary>
        public void RegisterHelpInterface(object interfaceSupporter, object eventSource, HelpKeyModes F1Mode) {
            if (interfaceSupporter is IHmiHelpObjectSupport) {
                IFQueueEntry ifqe = new IFQueueEntry(interfaceSupporter, eventSource);
                ifqe.F1Mode = F1Mode;
                ttQueue.Enqueue(ifqe);
            }
            HandleQueue();
        }

        /// <summary>
        /// AutoRegister on the queue entry makes HandleQueue hook ControlAdded and ControlRemoved,
        /// so children added later are registered with the same supporter.
        /// </summary>
        public void RegisterHelpInterface(object interfaceSupporter, object eventSource, HelpKeyModes F1Mode, bool bAutoRegister) {
            if (interfaceSupporter is IHmiHelpObjectSupport) {
                IFQueueEntry ifqe = new IFQueueEntry(interfaceSupporter, eventSource);
                ifqe.F1Mode = F1Mode;
                ifqe.AutoRegister = bAutoRegister;
                ttQueue.Enqueue(ifqe);
            }
            HandleQueue();
        }

        /// <summary>
        /// True only when the tip form exists and is shown; the form is null before Attach and
        /// after Detach.
        /// </summary>
        public bool IsToolTipVisible {
            get {
            return ttForm != null && ttForm.Visible;
        }
        }

        /// <summary>
        /// Requires a visible tip first, so it is false whenever ttForm is null.
        /// </summary>
        public bool IsToolTipFocused {
            get {
                return IsToolTipVisible && ttForm.Focused;
            }
        }

        /// <summary>
        /// From Inactive it forces the short tip open even when tooltips are disabled, then expands
        /// it to the help page when online help is initialized and the entry has an extended part;
        /// if nothing could be shown it falls back to opening the help viewer directly. From Active
        /// it only expands, and an Expanded tip is left alone. Pending tip and close timers are
        /// stopped first so a tick cannot interfere.
        /// </summary>
        public void ShowCompleteHelp(object needHelp) {
            Timer.Stop(); CloseTimer.Stop();
            // Setting ActiveObject also picks the mode: a bar item link selects DevX, a control
            // selects Control, a document selects DevDocument; any other value keeps the previous
            // target and mode.
            ActiveObject = needHelp;
            if (ttState == ToolTipStates.Inactive) {
                ttAction = ToolTipActions.Activate;
                bool expand = ProcessToolTip(true);
                if (expand && IsOnlineHelpAvailable && hasExtended) {
                    ttAction = ToolTipActions.Expand;
                    ProcessToolTip(true);
                }
                // expand is false when no tooltip text was found, which is the case for controls
                // registered with a help id but no text.
                if (!expand) {
                    ShowDirectHelp();
                }
            }
            else if (ttState == ToolTipStates.Active  &&  IsOnlineHelpAvailable) {
                ttAction = ToolTipActions.Expand;
                    ProcessToolTip(true);
                }
            }

        /// <summary>
        /// Uses whatever object is current for the mode, so it acts on the last hovered control,
        /// link or document.
        /// </summary>
        public void ShowCompleteHelp() {
            ShowCompleteHelp(ActiveObject);
        }

        /// <summary>
        /// The given point becomes the anchor of the tip; Point.Empty lets CalculateLocation use
        /// the current cursor instead.
        /// </summary>
        public void ShowCompleteHelp(object needHelp, Point cursorPos) {
            ttMousePosition = cursorPos;
            ShowCompleteHelp(needHelp);
        }

        /// <summary>
        /// Does nothing while the same object already has an open tip and the mouse stays within
        /// tipDistance of it. Otherwise the old tip is hidden with the explicit flag cleared and
        /// the new one is activated without forcing, so AreToolTipsEnabled still applies. The flag
        /// is stored only after ProcessToolTip, because ProcessToolTip skips every action while it
        /// is set; when true, the Timer is stopped to cancel an expand timer the activation may
        /// have armed, and the tip stays until HideToolTipExplicit, a click or a key press.
        /// </summary>
        public void ShowToolTip(object needHelp, Point cursorPos, bool doesOnlyExplicitHide) {
            if (ActiveObject != needHelp || ttState == ToolTipStates.Inactive || CalculateTipDistance(Control.MousePosition) > tipDistance) {
                HideToolTipExplicit();
                Timer.Stop();
                CloseTimer.Stop();
                ActiveObject = needHelp;
                ttMousePosition = cursorPos;
                ttAction = ToolTipActions.Activate;
                ProcessToolTip(false);

                this.doesOnlyExplicitHide = doesOnlyExplicitHide;
                if (this.doesOnlyExplicitHide) {
                    Timer.Stop();
                }
            }
        }

        /// <summary>
        /// topicUrl must not be null. With a "::/" separator the left part names the help file and
        /// the right part the topic: "Main.chm::/pages/a.htm" gives the topic "pages/a.htm" and the
        /// file "Main.chm", which is placed under the current help path because it has no slash or
        /// backslash. Without the separator the whole string is passed as the topic and the file
        /// stays empty.
        /// </summary>
        public void ShowMainTopic(string topicUrl) {
            HideToolTip();
            string helpFile;
            string fullTopicUrl="";
            int sepIdx = topicUrl.IndexOf("::/");
            if (sepIdx > -1) {
                helpFile = topicUrl.Substring(sepIdx+3);
                fullTopicUrl = topicUrl.Substring(0,sepIdx);
                if (fullTopicUrl.IndexOfAny(new char[]{'\\','/'}) <= -1) {
                    fullTopicUrl = Path.Combine(currentHelpPath, fullTopicUrl);
                }
            } else {
                helpFile = topicUrl;
            }
            SnapIn.DisplayTopic(helpFile, fullTopicUrl);
        }

        /// <summary>
        /// Collapses and hides the form through HideToolTipEx, removes the mouse hook and key
        /// filter, and then, unless explicit-only mode is on, hides the form, records the time for
        /// the shorter reshow delay and returns to Inactive. The hook is only detached when the key
        /// filter is installed; ProcessTooltipModeActivate attaches both together.
        /// </summary>
        public void HideToolTip() {
            HideToolTipEx();
            if (bMessageFilterAdded) {
                MouseHook.MouseHookObject.Detach(new MouseNotifyEventHandler(Notify_MouseHook));
                RemoveKeyFilter();
            }
            if (doesOnlyExplicitHide == false && IsToolTipVisible) {
                ttLastRequest = Environment.TickCount;
                ttForm.Hide();
                ttState = ToolTipStates.Inactive;
            }
        }

        /// <summary>
        /// Drops an Expanded tip back to Active and cancels a pending expansion, then asks the form
        /// to hide itself; it never sets Inactive, so a later mouse move still treats an Active tip
        /// as open until HideToolTip or ProcessClose resets the state.
        /// </summary>
        public void HideToolTipEx() {
            if (ttState == ToolTipStates.Expanded) {
                ttState = ToolTipStates.Active;
            }
            if (ttAction == ToolTipActions.Expand) {
                Timer.Stop();
            ttAction = ToolTipActions.None;
            }
            if (IsToolTipVisible) {
            ttForm.HideMe();
        }
        }

        /// <summary>
        /// Clears the explicit-only flag first, because HideToolTip skips the final hide and the
        /// reset to Inactive while that flag is set.
        /// </summary>
        public void HideToolTipExplicit() {
            doesOnlyExplicitHide = false;
            HideToolTip();
        }

        /// <summary>
        /// Starts the 100 ms close timer only when a tip is open; the tick hides it unless the
        /// mouse is over the tip by then.
        /// </summary>
        public void ScheduleClose() {
            if (ttState == ToolTipStates.Active || ttState == ToolTipStates.Expanded) {
                CloseTimer.Start();
            }
        }

        /// <summary>
        /// Returns -1 for null, empty or unknown keys, and takes a string of digits as the id
        /// itself. Other keys are normalized before the table lookup: trimmed, upper-cased with the
        /// invariant culture, spaces, dots and commas turned into underscores, and everything up to
        /// and including the last "UTAH_" cut off when that marker does not start the string. For
        /// example "MySnapIn.UTAH_Open File" becomes "MYSNAPIN_UTAH_OPEN_FILE", the marker sits at
        /// index 9, and "OPEN_FILE" is looked up.
        /// </summary>
        public int FindHelpId(string cmdId) {
            int id = -1;
            if (!string.IsNullOrEmpty(cmdId)) {
                //Check number conversion first
                if (IsNumeric(cmdId)) {
                    id = Int32.Parse(cmdId);
                    LogHelpCall("CommandID = " + cmdId, " HelpId = " + id.ToString());
                    return id;
                }

                string searchID = cmdId.Trim().ToUpper(CultureInfo.InvariantCulture);
                if (searchID.Length > 0) {
                    searchID = searchID.Replace(' ', '_').Replace('.', '_').Replace(',', '_');
                    int pos = searchID.LastIndexOf("UTAH_");
                    // A marker at index 0 is kept, so "UTAH_OPEN" is looked up as it stands.
                    if (pos > 0) {
                        searchID = searchID.Substring(pos + +5);
                    }
                    if (ttMapIds.ContainsKey(searchID)) {
                        // The table can come from FillMapIDs or from stored settings, and
                        // Convert.ToInt32 accepts any convertible value it holds.
                        id = Convert.ToInt32(ttMapIds[searchID]);
                        LogHelpCall("CommandID = " + searchID, "HelpId = " + id.ToString());
                    } else {
                        LogHelpCall("CommandID = " + searchID, "HelpId missing!");
                    }               
                }
            }
            return id;
        }

        /// <summary>
        /// Resource managers go to the overload below; for anything else the text comes from
        /// FindToolTipText and is an empty string when none is found.
        /// </summary>
        public string FindText(object obj, string memberName) {
            if (obj != null && obj is ResourceManager) {
                return FindText(obj as ResourceManager, memberName);
            }
            string res = "";
            MultiLanguageString ts = FindToolTipText(obj, memberName);
            if (ts != null) {
                res = ts.ToString();
            }
            return res;
        }

        /// <summary>
        /// Tries five keys in a fixed order and stops at the first one present: name.ToolTipText,
        /// name_ToolTipText, nameToolTipText, name_Description and the bare name. An empty string
        /// found under a key still ends the search and yields null, as does a name missing under
        /// every key. Exceptions other than out-of-memory and stack overflow are logged and also
        /// yield null.
        /// </summary>
        public string FindText(ResourceManager resMan, string memberName) {
            string res = null;
            try {
                if (resMan != null && memberName.Length > 0) {
                    string resKey = memberName + ".ToolTipText";
                    string text = resMan.GetString(resKey);
                    if (text == null) {
                        resKey = memberName + "_ToolTipText";
                        text = resMan.GetString(resKey);
                    }
                    if (text == null) {
                        resKey = memberName + "ToolTipText";
                        text = resMan.GetString(resKey);
                    }
                    if (text == null) {
                        resKey = memberName + "_Description";
                        text = resMan.GetString(resKey);
                    }
                    if (text == null) {
                        resKey = memberName;
                        text = resMan.GetString(resKey);
                    }
                    if (text != null && text.Length > 0) {
                        res = text;
                    }
                }
            } catch(OutOfMemoryException) {
                throw;
            } catch(StackOverflowException) {
                throw;
            } catch(Exception ex) {
                ErrorService.AddMessageToLogFile(this, ex);
                LogHelpCall("Exception in FindToolTipText: ");
                LogHelpCall(ex.ToString());
            }
            return res;
        }

        /// <summary>
        /// Delegates to HelpIdMapper; nothing in this class caches the result.
        /// </summary>
        public string GetUrlFromHelpId(int helpId, string helpFile) {
            return HelpIdMapper.MapHelpId2Url(helpId, helpFile);
        }

        //IHelpControlling
        public bool IsOnlineHelpAvailable {
            // Becomes true only once InitializeOnlineHelpSystem has run after the deferred init
            // timer; until then ShowCompleteHelp does not expand tips.
            get {
                return isOnlineHelpInitialized;
            }
        }
        /// <summary>
        /// When false, hover tooltips stay off, but ShowCompleteHelp still opens them because it
        /// forces ProcessToolTip.
        /// </summary>
        public bool AreToolTipsEnabled {
            get {
                return areToolTipsEnabled;
            }
            set {
                areToolTipsEnabled = value;
            }
        }
        /// <summary>
        /// Decides whether an activated tip with an extended part arms the 3 s expand timer by
        /// itself.
        /// </summary>
        public bool AutoToolTipExpansion {
            get {
                return autoToolTipExpansion;
            }
            set {
                autoToolTipExpansion = value;
            }
        }

        #endregion ------------------------------------

        #region fields markup tooltips    
        #region mapping Help Ids
        /// <summary>
        /// Static, so every instance shares one table of normalized names to numeric help ids;
        /// LoadSettings may swap in the stored table, and FillMapIDs only parses XML while the
        /// table is still empty.
        /// </summary>
        private static Hashtable ttMapIds = new Hashtable();
        /// <summary>
        /// Hex offset string to subsystem name; FindSubsystem converts the keys back to numbers
        /// when it searches.
        /// </summary>
        private static SortedList slOffsets = new SortedList();
        #endregion

        //truncating delays in tooltip display process
        private const int TT_RESHOWRESETDELAY = 10000;  //the time in ms after which a new tooltip delay will be queried
        /// <summary>
        /// Also serves as the deferred start delay of the online help initialization.
        /// </summary>
        private const int TT_INITIALDELAY = 2000;   //first tooltip display when mouse enters
        private const int TT_RESHOWDELAY = 600;   //subsequent tooltip delay while mouse moves over
        private const int TT_EXPANDDELAY = 3000;   //additional help
        /// <summary>
        /// Delay before a scheduled close is carried out; ProcessClose skips the close if the mouse
        /// is over the tip by then.
        /// </summary>
        private const int TT_CLOSEDELAY = 100;
        /// <summary>
        /// Interval at which an open tip compares the mouse distance against tipDistance.
        /// </summary>
        private const int TT_CHECKTIMERDELAY = 500;
        /// <summary>
        /// Wait between F1 in the key filter and the complete-help action.
        /// </summary>
        private const int TT_COMPLETEDELAY = 1000;
        /// <summary>
        /// Extra pixels allowed beyond the closest mouse distance before a tip closes.
        /// </summary>
        private const int DistanceSafetyMargin = 10;
        /// <summary>
        /// Pixels kept free between a tip and the edge of the working area.
        /// </summary>
        private const int WorkingAreaBorder = 2;

        //settings keys
        private const string MAPIDKEY = "HELPMAPIDLIST";
        private const string OFFSETLISTKEY = "HELPOFFSETLIST";
        private const string NORESOURCESKEY = "HELPNORESOURCELIST";
        private const string TOOLTIPTEXTSKEY = "HELPTIPTEXTSLIST";

        //keyboard messages
        private const int WM_KEYDOWN = 0x0100;
        /// <summary>
        /// Compared for equality with the whole lParam of a WM_KEYDOWN message, not with the key
        /// code in wParam.
        /// </summary>
        private const int LPARAM_KEY_ESCAPE = 0x00010001;
        private const int LPARAM_KEY_F1 = 0x003B0001;

        /// <summary>
        /// Found on first use through the SnapIn property.
        /// </summary>
        private HelpViewSnapIn helpSnapIn;
        private IEventManager eventManager;

        /// <summary>
        /// Main help file path, built by SetFilePaths from the help path and the culture.
        /// </summary>
        private string ttHelpFile = "";
        /// <summary>
        /// Path prefix for per-subsystem tip help files; the subsystem name and ".chm" are appended
        /// to it.
        /// </summary>
        private string ttTipFile = "";
        /// <summary>
        /// Holds IFQueueEntry items until HandleQueue hooks their controls; each
        /// RegisterHelpInterface call drains it.
        /// </summary>
        private Queue ttQueue = new Queue();
        /// <summary>
        /// Types known to have no usable resources; later lookups skip them until the culture
        /// changes.
        /// </summary>
        private IDictionary<Type, bool> htNoResourceTypes = new Dictionary<Type, bool>();
        /// <summary>
        /// Hits of FindToolTipTextFromType, keyed by full type name plus "." plus member name.
        /// </summary>
        private IDictionary<string, MultiLanguageString> htToolTipTexts = new Dictionary<string, MultiLanguageString>();
        private Siemens.Welrator.Hmi.Utah.Common.UI.ToolTips.ToolTip ttForm;

        /// <summary>
        /// Anchor point of the next tip in screen coordinates; Point.Empty means no anchor, and
        /// CalculateLocation then falls back to the cursor.
        /// </summary>
        private Point ttMousePosition = Point.Empty;
        /// <summary>
        /// Registry of every hooked control, keyed by the control object; Register and HandleQueue
        /// only ever add controls.
        /// </summary>
        private IDictionary<object, ToolTipEntry> ttTips = new Dictionary<object, ToolTipEntry>();
        private Point ttPrevMousePos = Point.Empty;
        /// <summary>
        /// With 4, a move from (100,100) to (103,102) is ignored and one to (104,100) is handled.
        /// </summary>
        private int iHysteresis = 4;   // tolerance for mouse movements for activating a tooltip

        /// <summary>
        /// Shared by the show, expand and complete actions; ttAction tells its next tick what to
        /// do.
        /// </summary>
        private UtahTimer tipTimer;
        private UtahTimer closeTimer;
        private UtahTimer checkTimer;
        private UtahTimer initTimer;

        /// <summary>
        /// Resource text found per control, null results included, so the parent walk in
        /// FindToolTipText runs once per control.
        /// </summary>
        private IDictionary<object, MultiLanguageString> htObjectsSeen = new Dictionary<object, MultiLanguageString>();
       
        /// <summary>
        /// Inactive when no tip is up, Active for the short tip, Expanded once the help page is
        /// displayed in the tip.
        /// </summary>
        private ToolTipStates ttState = ToolTipStates.Inactive;
        private ToolTipActions ttAction = ToolTipActions.None;
        /// <summary>
        /// Set by activation to the entry shown last; expansion prefers it over a fresh lookup, and
        /// nothing clears it.
        /// </summary>
        private ToolTipEntry currentTipEntry = null;

        /// <summary>
        /// Help id found by the last activation; expansion in DevX mode uses it.
        /// </summary>
        private int helpId = -1;
        private bool isOnlineHelpInitialized = false;
        private ToolTipModes ttMode = ToolTipModes.Control;
        /// <summary>
        /// Control under the mouse: set by mouse moves, handle creation and help requests, cleared
        /// on dispose, handle destruction and unregistration.
        /// </summary>
        private Control ttActiveControl = null;
        /// <summary>
        /// Subsystem name from the last ResolveId call, used to build the tip help file in DevX
        /// mode.
        /// </summary>
        private string ttDevXSubsystem = "";
        private Document ttDevDocument = null;

        private long ttLastRequest = 0;
        /// <summary>
        /// Allowed distance in pixels between mouse and tip before it closes; activation sets it to
        /// the current distance plus DistanceSafetyMargin and later it only shrinks.
        /// </summary>
        private int tipDistance = 0;
        /// <summary>
        /// True when the shown tip can be expanded, that is when a help id was found for it.
        /// </summary>
        private bool hasExtended = false;
        private string currentCulture = "";
        private string currentHelpPath = "";
        private BarItemLink ttActiveDevXLinkItem = null;
        private bool areToolTipsEnabled = true;
        private bool autoToolTipExpansion = true;

        /// <summary>
        /// Set by HelpRequested and cleared when F1 schedules complete help; while set, the
        /// Complete action does nothing.
        /// </summary>
        private bool bHelpRequestHandled = false;
        private bool bModalMode = false;
        private bool bPathInitialized = false;
        /// <summary>
        /// True while this object is in the application's message filter list; it guards both
        /// adding and removing.
        /// </summary>
        private bool bMessageFilterAdded = false;
        private bool bLogHelpCalls = false;
        /// <summary>
        /// While true, ProcessToolTip does nothing and HideToolTip skips the final hide and the
        /// reset to Inactive; only HideToolTipExplicit clears it.
        /// </summary>
        private bool doesOnlyExplicitHide = false;

        /// <summary>
        /// Mouse position seen at the last idle event; the idle handler only does its work when the
        /// position differs.
        /// </summary>
        private Point prevMousePosition = new Point(-100, -100);

        #endregion


        #region Properties -----------------------------------------------------------
        private ToolTipModes Mode {
            get {
                return ttMode;
            }
            set {
                ttMode = value;
            }
        }

        //ToolTipProvider
        public string HelpFile {
            get {
                return ttHelpFile;
            }
            set {
                ttHelpFile = value;
            }
        }
        /// <summary>
        /// Empty until SetFilePaths runs; after that it ends with the culture folder.
        /// </summary>
        public string HelpPath {
            get {
                return currentHelpPath;
            }
        }
        /// <summary>
        /// Reflects the last FindRelevantParent call: true when the tip was given a modal form as
        /// parent.
        /// </summary>
        public bool DialogMode {
            get {
                return bModalMode;
            }
        }

        #endregion


        #region Methods --------------------------------------------------------------

        /// <summary>
        /// Only schedules the work: the 2 s init timer later runs InitializeOnlineHelpSystem, and
        /// IsOnlineHelpAvailable stays false until then. Nothing happens when the help snap-in is
        /// missing or has online help disabled.
        /// </summary>
        public void InitializeOnlineHelp() {
            if (SnapIn != null && SnapIn.IsOnlineHelpEnabled) {
                //Don't initialize OnlineHelp during startup, but schedule it after the startup phase
                isOnlineHelpInitialized = false;
                InitializeTimer.Start();
            }
        }

        #region Methods ILoadable ----------------------------------------------------
        /// <summary>
        /// Registers this object under both help interfaces of the context and creates the tip
        /// form; the context must be an IServiceContainer, or the explicit casts throw. Help call
        /// logging is switched on when the process command line contains LOG_HELP_CALLS.
        /// </summary>
        public bool Attach(IContext context) {
            this.context = context;
            ((IServiceContainer)this.context).AddService(typeof(IHmiHelpManager), this);
            ((IServiceContainer)this.context).AddService(typeof(Siemens.Welrator.Hmi.Utah.Common.Base.IHmiHelp), this);
            bLogHelpCalls = Environment.CommandLine.IndexOf("LOG_HELP_CALLS") > -1;
            ttForm = new Siemens.Welrator.Hmi.Utah.Common.UI.ToolTips.ToolTip(this);
            return true;
        }

        /// <summary>
        /// Hooks events only after Attach, because RegisterEvents reads the stored context for the
        /// event manager.
        /// </summary>
        public void PostAttach() {
            RegisterEvents();
        }

        /// <summary>
        /// Stops the idle polling before detach, so no synthetic mouse moves reach controls that
        /// are being closed.
        /// </summary>
        public PreDetachResult PreDetach(bool canCloseQuery) {
            Application.Idle -= new EventHandler(ApplicationIdleEvent);
            return PreDetachResult.Ok;
        }

        /// <summary>
        /// Saves the id tables while the context is still usable, then removes the hook and the
        /// filter and drops all registrations and the tip form. Exceptions other than out-of-memory
        /// and stack overflow are logged and leave the remaining steps undone.
        /// </summary>
        public void Detach() {
            try {
                SaveSettings();
                if (bMessageFilterAdded) {
                    MouseHook.MouseHookObject.Detach(new MouseNotifyEventHandler(Notify_MouseHook));
                }
                RemoveKeyFilter();
                htObjectsSeen.Clear();
                ttTips.Clear();
                ttQueue.Clear();
                if (ttForm != null) {
                    ttForm.Dispose();
                    ttForm = null;
                }
            } catch(OutOfMemoryException) {
                throw;
            } catch(StackOverflowException) {
                throw;
            } catch(Exception ex) {
                ErrorService.AddMessageToLogFile(this, ex);
                LogHelpCall("Exception in Detach()!");
                LogHelpCall(ex.ToString());
            }
        }
        #endregion

        #region Methods IMessageFilter -----------------------------------------------
        /// <summary>
        /// Escape with an open tip schedules a close and swallows the key; F1 always schedules
        /// complete help and is swallowed; any other key schedules a close when a tip is open but
        /// still reaches the control.
        /// </summary>
        public bool PreFilterMessage(ref Message m) {
            if (m.Msg == WM_KEYDOWN) {
                if ((int)m.LParam == LPARAM_KEY_ESCAPE) {
                    if (ttState != ToolTipStates.Inactive) {
                        ScheduleClose();
                        return true;
                    }
                } else {
                    if ((int)m.LParam == LPARAM_KEY_F1) {
                        ScheduleCompleteHelp();
                        return true;
                    }
                    if (ttState != ToolTipStates.Inactive) {
                        ScheduleClose();
                    }
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Records the sender as the hover target on every move, even a small one, and unregisters
        /// a disposed sender. Moves below the hysteresis on both axes return early without updating
        /// ttPrevMousePos, so slow creeping adds up until one axis reaches 4 px. The rest goes to
        /// the handler for the current state.
        /// </summary>
        private void MouseMoveControl(object sender, MouseEventArgs e) {
            ttActiveControl = sender as Control;
            if (ttActiveControl != null) {
                if (ttActiveControl.IsDisposed) {
                    UnregisterHelp(ttActiveControl);
                    ttActiveControl = null;
                    return;
                }
                ttMousePosition = Control.MousePosition;
                int diffX = Math.Abs(ttPrevMousePos.X - ttMousePosition.X);
                int diffY = Math.Abs(ttPrevMousePos.Y - ttMousePosition.Y);
                if (!((diffX >= iHysteresis) || (diffY >= iHysteresis))) {
                    return;
                }
                ttPrevMousePos = ttMousePosition;
                if (ttState == ToolTipStates.Inactive) {
                    DoHandleMouseMoveTooltipStateInactive(sender, ttMousePosition);
                } else if (ttState == ToolTipStates.Active) {
                    DoHandleMouseMoveTooltipStateActive(ttMousePosition, diffX, diffY);
                } else {
                    DoHandleMouseMoveTooltipStateExpanded(ttMousePosition);
                }
            }
        }

        /// <summary>
        /// Leaving tipDistance schedules a close through the close timer, which still checks
        /// whether the mouse is over the tip. Moving closer shrinks tipDistance to the new distance
        /// plus DistanceSafetyMargin: with tipDistance 25, a distance of 8 gives 18, and the tip
        /// later closes once the mouse is more than 18 px away.
        /// </summary>
        private void DoHandleMouseMoveTooltipStateExpanded(Point ptMouse) {
            int px = CalculateTipDistance(ptMouse);
            if (px > tipDistance) {
                //delayed close
                Timer.Stop(); 
            ttAction = ToolTipActions.Close;
                CloseTimer.Start();
            } else if (px + DistanceSafetyMargin < tipDistance) {
                tipDistance = px + DistanceSafetyMargin;
            }
        }
        /// <summary>
        /// Only interface entries react to leaving the tip area: the supporter is asked for the
        /// text at the new position; different non-empty text activates a fresh tip, the same text
        /// moves the tip when this step exceeded 16 px on an axis, and empty text changes nothing.
        /// A running expand timer is then stopped and started again with its current interval, so
        /// each handled move pushes the expansion back.
        /// </summary>
        private void DoHandleMouseMoveTooltipStateActive(Point ptMouse, int diffX, int diffY) {
            ToolTipEntry te;
            if (CalculateTipDistance(ptMouse) > tipDistance) {
                // Adapt tooltipText, if type is interface
                if (ttTips.TryGetValue(ttActiveControl, out te)) {
                    if (te.Type == ToolTipEntry.ToolTipType.Interface) {
                        if (te.Interface.IsAlive) {
                            IHmiHelpObjectSupport hhos = te.Interface.Target as IHmiHelpObjectSupport;
                            if (hhos != null) {
                                string newText = PrepareText(hhos.GetHelpString(ttActiveControl, ttMousePosition));
                                if (newText != ttForm.CurrentText) {
                                    if (!string.IsNullOrEmpty(newText)) {
                                        Mode = ToolTipModes.Control;
                                        ttAction = ToolTipActions.Activate;
                                        ProcessToolTip(false);
                                    }
                                } else {
                                    if ((diffX > 16) || (diffY > 16)) {
                                        MoveToolTip(ttMousePosition);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (Timer.Enabled && ttAction == ToolTipActions.Expand) {
                Timer.Stop();
                StartStartTimer(ToolTipActions.Expand, Timer.Interval);
            }
        }
        /// <summary>
        /// Sets the pending action before starting, because the tick handler reads ttAction to
        /// decide what to do.
        /// </summary>
        private void StartStartTimer(ToolTipActions action, int interval) {
            ttAction = action;
            Timer.Interval = interval;
            Timer.Start();
        }
        /// <summary>
        /// Only registered controls start a tip. The delay is 600 ms when a tip was last shown,
        /// expanded or hidden less than 10 s ago, else 2000 ms; a tip hidden 4 s ago lets the next
        /// one appear after 600 ms.
        /// </summary>
        private void DoHandleMouseMoveTooltipStateInactive(object sender, Point ptMouse) {
            Timer.Stop();
            CloseTimer.Stop();
            Mode = ToolTipModes.Control;
            if (ttTips.ContainsKey(ttActiveControl)) {
                int intDelay;
                if ((Environment.TickCount - ttLastRequest) < TT_RESHOWRESETDELAY) {
                    intDelay = TT_RESHOWDELAY;
                } else {
                    intDelay = TT_INITIALDELAY;
                }
                CheckTimer.Stop();
                CloseTimer.Stop();
                StartStartTimer(ToolTipActions.Activate, intDelay);
            }
        }

        /// <summary>
        /// Keeps a pending show or expand when the mouse has moved onto the tip form itself, which
        /// is not a registered control.
        /// </summary>
        private void MouseLeave(object sender, EventArgs e) {
            if (!ttForm.IsMouseInside()) {
                Timer.Stop();
            }
        }

        /// <summary>
        /// Clicks and key presses close the tip even in explicit-only mode.
        /// </summary>
        private void MouseClick(object sender, EventArgs e) {
            HideToolTipExplicit();
        }

        private void KeyPressed(object sender, KeyPressEventArgs e) {
            HideToolTipExplicit();
        }

        /// <summary>
        /// Re-enters itself through BeginInvoke when raised off the control's thread. The sender
        /// becomes the active object and ttMousePosition is cleared, so the tip anchors at the
        /// cursor or at the supporter's rectangle. Interface entries whose own or supporter's
        /// F1Mode is CommandId open help directly; everything else takes the tooltip route of
        /// ShowCompleteHelp. Marking the event handled keeps it from being passed on to the parent
        /// control.
        /// </summary>
        private void HelpRequested(object sender, HelpEventArgs e) {
            Timer.Stop();
            CloseTimer.Stop();
            ActiveObject = sender;
            if (ttActiveControl == null) {
                return;
            }
            ttMousePosition = Point.Empty;
            if (ttActiveControl.InvokeRequired) {
                HelpRequested_Delegate helpRequested = new HelpRequested_Delegate(HelpRequested);
                ttActiveControl.BeginInvoke(helpRequested, new object[] {sender, e});
                return;
            }
            ToolTipEntry te;
            if (ttTips.TryGetValue(ttActiveControl, out te) && te.Type == ToolTipEntry.ToolTipType.Interface && te.Interface.IsAlive) {
                IHmiHelpObjectSupport hhos = te.Interface.Target as IHmiHelpObjectSupport;
                if (hhos != null) {
                    ToolTipEntry kapselTe;
                    // The second lookup uses the supporter object as key, which only matches when
                    // the supporter is itself a registered control, as after
                    // RegisterHelpInterface(obj) made it its own event source.
                    if ((te.F1Mode == HelpKeyModes.CommandId) || 
                        (ttTips.TryGetValue(hhos, out kapselTe) && kapselTe.F1Mode == HelpKeyModes.CommandId)) {
                        ShowDirectHelp();
                    } else {
                    ShowCompleteHelp(ttActiveControl);
                    }
                }
            } else {
                ShowCompleteHelp(ttActiveControl);
            }
            bHelpRequestHandled = true;
            e.Handled = true;
        }
        #region helpers --------------------------------------------------------------
        /// <summary>
        /// Reading the prefix runs SetFilePaths once, so it is valid even before online help is
        /// initialized.
        /// </summary>
        private string TipFile {
            get {
                if (bPathInitialized == false) {
                    SetFilePaths();
                }
                return ttTipFile;
            }
            set {
                ttTipFile = value;
            }
        }

        /// <summary>
        /// Guarded by bMessageFilterAdded, so activation may call it more than once without adding
        /// the filter twice.
        /// </summary>
        private void AddKeyFilter() {
            if (bMessageFilterAdded == false) {
                Application.AddMessageFilter(this);
                bMessageFilterAdded = true;
            }
        }

        private void RemoveKeyFilter() {
            if (bMessageFilterAdded) {
                Application.RemoveMessageFilter(this);
                bMessageFilterAdded = false;
            }
        }

        /// <summary>
        /// Clears the flag first, so a HelpRequested handled within the next second makes the
        /// Complete action skip its work.
        /// </summary>
        void ScheduleCompleteHelp() {
            bHelpRequestHandled = false;
            Timer.Stop();
            StartStartTimer(ToolTipActions.Complete, TT_COMPLETEDELAY);
        }

        /// <summary>
        /// Opens the help viewer for the active control without a tip. For interface entries the
        /// supporter's key decides: a key ending in .htm or .html is a topic name, any other key
        /// goes through FindHelpId, and a help file alone opens that file without a topic; file
        /// names are combined with the current help path. Plain entries, failed id lookups and
        /// collected supporters open the viewer with an empty topic, but a live target that is not
        /// a supporter returns without opening anything.
        /// </summary>
        private void ShowDirectHelp() {
            //shows help file with HelpKeyWord
            CloseTimer.Stop(); Timer.Stop();
            HideToolTip();
            bool bShown = false;
            ToolTipEntry te;
            if (ttActiveControl != null && ttTips.TryGetValue(ttActiveControl, out te)) {
                if (te.Type == ToolTipEntry.ToolTipType.Interface) {
                    if (te.Interface.IsAlive) {
                        IHmiHelpObjectSupport hhos = te.Interface.Target as IHmiHelpObjectSupport;
                        if (hhos == null) {
                            return;
                        }
                        string strKw = hhos.GetHelpKey(ttActiveControl, ttMousePosition);
                        string strHF = hhos.HelpFile(ttActiveControl);
                        if (strKw != null && strKw.Length > 0) {
                            if (strKw.EndsWith(".htm") || strKw.EndsWith(".html")) {
                                if (strHF != null && strHF.Length > 0) {
                                    SnapIn.DisplayTopic(strKw, Path.Combine(currentHelpPath, strHF));                            
                                } else {
                                    SnapIn.DisplayTopic(strKw);   
                                }
                                bShown = true;
                            } else {
                                int id = FindHelpId(strKw);
                                if (id > -1) {
                                    if (strHF != null && strHF.Length > 0) {
                                        SnapIn.DisplayTopic(id, Path.Combine(currentHelpPath, strHF));
                                    } else {
                                        SnapIn.DisplayTopic(id);
                                    }
                                    bShown = true;
                                }
                            }
                        } else if (strHF != null && strHF.Length > 0) { //Help file without specific help id
                            SnapIn.DisplayTopic(string.Empty, Path.Combine(currentHelpPath, strHF));
                            bShown = true;
                        }
                    }
                }
            } 
            if (!bShown) {
                SnapIn.DisplayTopic(string.Empty);
            }
        }
        /// <summary>
        /// Tries the Tag text first, then the full type name, both normalized by
        /// FindHelpId(string); a type "App.Ui.StartButton" is looked up as "APP_UI_STARTBUTTON".
        /// obj must not be null.
        /// </summary>
        private int FindHelpId(object obj) {
            int hid = -1;
            if (obj is Control) {
                Control c = obj as Control;
                if (c.Tag != null) {
                    string tag = c.Tag.ToString();
                    hid = FindHelpId(tag);
                }
            }
            if (hid < 0) {
                string typeStr = obj.GetType().ToString();
                hid = FindHelpId(typeStr);
            }
            return hid;
        }
        /// <summary>
        /// For controls, the control's Name is searched in the resources of its own type and then
        /// of each parent's type, since the designer resources of a form or user control hold keys
        /// of its children; the first non-empty hit wins and the result, null included, is cached
        /// per control. IHmiObject and type-adapter instances are resolved through the type
        /// hierarchy of their base HMI object or instance with objectName as key, and other objects
        /// through their own type.
        /// </summary>
        MultiLanguageString FindToolTipText(object obj, string objectName) {
            MultiLanguageString text = null;
            if (obj is Control) {
                Control c = obj as Control;
                #region support standard naming of Controls in Resx files
                // Instead of searching for the component type name in the resource file, search for the control's name.
                bool found = false;
                Control current = c;
                Type objectType = current.GetType();
                string controlName = c.Name;
                while (!found && objectType != null) {
                    // Checked on each step but always with the original control as key, so only
                    // the first pass can find a cached value.
                    if (htObjectsSeen.TryGetValue(obj, out text)) {
                        found = true;
                        break;
                    } else if (!htNoResourceTypes.ContainsKey(objectType) && !TypeIsSystemType(objectType)) {
                        try {
                            ResourceManager resMan = UtahApplication.CachedResourceManager(objectType);
                            // An empty control Name or a type without a resource manager marks the
                            // type as resource-less, which then also skips it for other controls
                            // of that type; the bare-name key that FindText tries is not tried
                            // here.
                            if (resMan != null && (controlName.Length > 0)) {
                                string resKey = controlName + ".ToolTipText";
                                string resourceString = resMan.GetString(resKey);
                                if (resourceString == null) {
                                    resKey = controlName + "_ToolTipText";
                                    resourceString = resMan.GetString(resKey);
                                }
                                if (resourceString == null) {
                                    resKey = controlName + "ToolTipText";
                                    resourceString = resMan.GetString(resKey);
                                }
                                if (resourceString == null) {
                                    resKey = controlName + "_Description";
                                    resourceString = resMan.GetString(resKey);
                                }
                                if (resourceString != null && resourceString.Length > 0) {
                                    text = new MultiLanguageString(resKey, objectType);
                                    found = true;
                                    break;
                                }
                            } else {
                                htNoResourceTypes[objectType] = true;
                            }
                        } catch(OutOfMemoryException) {
                            throw;
                        } catch(StackOverflowException) {
                            throw;
                        } catch(MissingManifestResourceException mmre) {
                            ErrorService.AddMessageToLogFile(this, mmre);
                            LogHelpCall("Exception in FindToolTipText: ");
                            LogHelpCall(mmre.ToString());
                            htNoResourceTypes[objectType] = true;
                        } catch(Exception ex) {
                            ErrorService.AddMessageToLogFile(this, ex);
                            LogHelpCall("Exception in FindToolTipText: ");
                            LogHelpCall(ex.ToString());
                        }
                    }
                    // Moves to the parent; at the top of the tree objectType stays null and the
                    // loop ends.
                    objectType = null;
                    if (current.Parent != null) {
                        current = current.Parent;
                        objectType = current.GetType();
                    }
                }
                #endregion
                // Stores even a null result, so a control without text is not searched again until
                // the culture changes or the control is unregistered.
                htObjectsSeen[obj] = text;
            } else if (obj is IHmiObject) {
                Type objectType = (obj as IHmiObject).BaseHmiObject.GetType();
                text = FindToolTipTextFromType(objectType, objectName);
            } else if (obj is IUITypeAdapter) {
                IUITypeAdapter adapter = obj as IUITypeAdapter;
                if ((adapter as ITypeDescriptorContext).Instance is IHmiObject) {
                    IHmiObject hmiObject = (adapter as ITypeDescriptorContext).Instance as IHmiObject;
                    hmiObject = hmiObject.BaseHmiObject;
                    text = FindToolTipText(hmiObject, objectName);
                } else {
                    Type objectType = (adapter as ITypeDescriptorContext).Instance.GetType();
                    text = FindToolTipTextFromType(objectType, objectName);
                }
            } else if (obj != null) {
                Type objectType = obj.GetType();
                text = FindToolTipTextFromType(objectType, objectName);
            }
            return text;
        }
        /// <summary>
        /// Looks for the member keys in the given type's resources and then in each base type,
        /// stopping at object, at the first System.* type or at a type known to lack resources, so
        /// for a class derived from a framework control the walk ends at that framework class. Only
        /// hits are cached, keyed by type name and member, so a miss repeats the walk next time.
        /// </summary>
        MultiLanguageString FindToolTipTextFromType(Type objType, string objectName) {
            if (objType == null || objType == typeof(object)) {
                return null;
            }
            MultiLanguageString text = null;
            string key = objType.ToString() + "." + objectName;
            if (htToolTipTexts.TryGetValue(key, out text)) {
                return text;
            }
            if (!htNoResourceTypes.ContainsKey(objType) && !TypeIsSystemType(objType)) {
                try {
                    ResourceManager resMan = UtahApplication.CachedResourceManager(objType);
                    // An empty member name marks the whole type as resource-less, as a type
                    // without resources would be.
                    if (objectName.Length > 0) {
                        string resKey = objectName + ".ToolTipText";
                        string resourceString = resMan.GetString(resKey);
                        if (resourceString == null) {
                            resKey = objectName + "_ToolTipText";
                            resourceString = resMan.GetString(resKey);
                        }
                        if (resourceString == null) {
                            resKey = objectName + "ToolTipText";
                            resourceString = resMan.GetString(resKey);
                        }
                        if (resourceString == null) {
                            resKey = objectName + "_Description";
                            resourceString = resMan.GetString(resKey);
                        }
                        if (resourceString != null && resourceString.Length > 0) {
                            text = new MultiLanguageString(resKey, objType);
                            htToolTipTexts.Add(key, text);
                        } else {
                            // Recurses on the base type; a hit there is cached under the base
                            // type's own key, not under this type's.
                            text = FindToolTipTextFromType(objType.BaseType, objectName);
                        }
                    } else {
                        htNoResourceTypes[objType] = true;
                    }
                } catch(OutOfMemoryException) {
                    throw;
                } catch(StackOverflowException) {
                    throw;
                } catch(MissingManifestResourceException) {
                    htNoResourceTypes[objType] = true;
                } catch(Exception ex) {
                    ErrorService.AddMessageToLogFile(this, ex);
                    LogHelpCall("Exception in FindToolTipText: ");
                    LogHelpCall(ex.ToString());
                }
            }
            return text;
        }
        /// <summary>
        /// Compares the full type name by prefix, so every type in the System namespaces counts,
        /// System.Windows.Forms controls included.
        /// </summary>
        bool TypeIsSystemType(Type tp) {
            if (tp.ToString().StartsWith("System.")) {
                return true;
            }
            return false;
        }
        #endregion

        #region Timer handling -------------------------------------------------------
        /// <summary>
        /// Created on first use with its tick handler attached, so Stop and Interval can be used
        /// before anything was started.
        /// </summary>
        UtahTimer Timer {
            get {
                if (tipTimer == null) {
                    tipTimer = new UtahTimer();
                    tipTimer.Enabled = false;
                    tipTimer.Interval = TT_INITIALDELAY;
                    tipTimer.Tick += new EventHandler(StartTimerEvent);
                }
                return tipTimer;
            }
        }

        /// <summary>
        /// Its tick always ends in ProcessClose.
        /// </summary>
        UtahTimer CloseTimer {
            get {
                if (closeTimer == null) {
                    closeTimer = new UtahTimer();
                    closeTimer.Enabled = false;
                    closeTimer.Interval = TT_CLOSEDELAY;
                    closeTimer.Tick += new EventHandler(CloseTimerEvent);
                }
                return closeTimer;
            }
        }

        /// <summary>
        /// Started when a tip is activated; its tick closes the tip once the mouse is beyond
        /// tipDistance.
        /// </summary>
        UtahTimer CheckTimer {
            get {
                if (checkTimer == null) {
                    checkTimer = new UtahTimer();
                    checkTimer.Enabled = false;
                    checkTimer.Interval = TT_CHECKTIMERDELAY;
                    checkTimer.Tick += new EventHandler(CheckTimerEvent);
                }
                return checkTimer;
            }
        }

        /// <summary>
        /// Disposed and set to null by its own tick, so each InitializeOnlineHelp call after that
        /// builds a new one.
        /// </summary>
        UtahTimer InitializeTimer {
            get {
                if (initTimer == null) {
                    initTimer = new UtahTimer();
                    initTimer.Enabled = false;
                    initTimer.Interval = TT_INITIALDELAY;
                    initTimer.Tick += new EventHandler(InitTimerEvent);
                }
                return initTimer;
            }
        }
        #endregion

        // SnapIn
        private HelpViewSnapIn SnapIn {
            // Looks the snap-in up until it is found; a missing snap-in is not remembered, so
            // every access retries.
            get {
                if (helpSnapIn == null) {
                    FindSnapIn();
                }
                return helpSnapIn;
            }
        }
        #region Eventhandling --------------------------------------------------------
        /// <summary>
        /// Stops first so the tick acts once; ProcessToolTip then runs the pending action without
        /// forcing, so disabled tooltips stay hidden.
        /// </summary>
        private void StartTimerEvent(object source, EventArgs e) {
            Timer.Stop();
            ProcessToolTip(false);
        }

        private void CloseTimerEvent(object source, EventArgs e) {
            CloseTimer.Stop();
            ProcessClose();
        }

        /// <summary>
        /// Applies the same distance rule as the Expanded mouse handler, but closes at once through
        /// ProcessClose instead of through the close timer.
        /// </summary>
        private void CheckTimerEvent(object source, EventArgs e) {
            int px = CalculateTipDistance(Control.MousePosition);
            if (px > tipDistance) {
                ProcessClose();
            } else if (px + DistanceSafetyMargin < tipDistance) {
                tipDistance = px + DistanceSafetyMargin;
            }
        }

        /// <summary>
        /// The one-shot timer is released before the initialization work runs.
        /// </summary>
        private void InitTimerEvent(object source, EventArgs e) {
            initTimer.Stop();
            initTimer.Dispose();
            initTimer = null;
            InitializeOnlineHelpSystem();
        }

        /// <summary>
        /// Called by the global mouse hook with a screen point; any pressed button outside the tip
        /// form hides the tip, while movement alone does nothing.
        /// </summary>
        private void Notify_MouseHook(Point ptMouse) {
            MouseButtons mb = Control.MouseButtons;
            if (mb != MouseButtons.None) {
                Rectangle myScreenRect = new Rectangle(0, 0, ttForm.Width, ttForm.Height);
                myScreenRect = ttForm.RectangleToScreen(myScreenRect);
                if (myScreenRect.Contains(ptMouse) == false) {
                    HideToolTip();
                }
            }
        }
        #endregion

        #region Positioning help tooltip ---------------------------------------------
        /// <summary>
        /// Appends one line to a fixed file in the temp folder when logging is on. A file above
        /// 1,000,000 bytes is renamed to the same name plus ".1", replacing an older one, so at
        /// most two files exist. Failures go to ErrorService and are otherwise ignored.
        /// </summary>
        internal void LogHelpCall(string call) {
            if (bLogHelpCalls) {
                StreamWriter sw = null;
                FileStream fs = null;
                try {
                    string logFile = Path.Combine(Path.GetTempPath(), "NortaVelHelpCalls.txt");
                    if (File.Exists(logFile) && (new FileInfo(logFile)).Length > 1000000) {
                        if (File.Exists(logFile + ".1")) {
                            File.Delete(logFile + ".1");
                        }
                        File.Move(logFile, logFile + ".1");
                    }
                    fs = new FileStream(logFile, FileMode.Append, FileAccess.Write, FileShare.Read);
                    sw = new StreamWriter(fs);
                    sw.WriteLine(call);
                    sw.Flush();
                } catch(OutOfMemoryException) {
                    throw;
                } catch(StackOverflowException) {
                    throw;
                } catch(Exception ex) {
                    ErrorService.AddMessageToLogFile(this, ex);
                    string s = ex.ToString();
                } finally {
                    if (sw != null) {
                        sw.Close();
                    }
                    if (fs != null) {
                        fs.Close();
                    }
                }
            }
        }

        /// <summary>
        /// A file argument containing '=' is taken as an already labeled text such as "CommandID =
        /// X" and written as it is; otherwise it gets the "File      = " label.
        /// </summary>
        internal void LogHelpCall(string file, string topic) {
            if (bLogHelpCalls) {
                if (file.IndexOf('=') > -1) {
                    LogHelpCall(file + " Topic: " + topic);
                } else {
                    LogHelpCall("File      = " + file + " Topic: " + topic);
                }
            }
        }

        internal void LogHelpCall(string file, int topic) {
            LogHelpCall(file, topic.ToString());
        }

        /// <summary>
        /// Places a popup below bottomLocation unless it would overrun the working area at the
        /// bottom by more than it would at the top, in which case it goes above topLocation; X is
        /// then clamped inside, the left edge winning for a popup wider than the area. With a
        /// bottom of 1040, bottomLocation.Y 900, topLocation.Y 880 and height 200, the bottom
        /// overlap is 60 and the top one -680, so the popup goes to Y 680.
        /// </summary>
        static internal Point CalculateLocation(Point bottomLocation, Point topLocation, Size popupSize, int shadowSize) {
            Point res = bottomLocation;
            Rectangle workRect = GetWorkingArea(topLocation);
            int bottomOverlap = bottomLocation.Y + popupSize.Height - workRect.Bottom;
            int topOverlap = workRect.Top - (topLocation.Y - popupSize.Height);
            if ((bottomOverlap > 0) && (bottomOverlap > topOverlap)) {
                res = topLocation;
                res.Y -= popupSize.Height;
            }
            if (res.X + popupSize.Width > workRect.Right) {
                res.X = workRect.Right - popupSize.Width;
            }
            if (res.X < workRect.Left) {
                res.X = workRect.Left;
            }
            return res;
        }
        /// <summary>
        /// With more than one monitor it uses the working area of the screen that contains
        /// refPoint; otherwise the primary working area.
        /// </summary>
        static internal Rectangle GetWorkingArea(Point refPoint) {
            Rectangle workRect = SystemInformation.WorkingArea;
            if (SystemInformation.MonitorCount > 1) {
                workRect = System.Windows.Forms.Screen.FromPoint(refPoint).WorkingArea;
            }
            return workRect;
        }
        /// <summary>
        /// Disabled controls receive no mouse events, so on each idle pass where the cursor moved,
        /// the window under it is hit-tested through accessibility, and a visible disabled child
        /// whose screen bounds equal the hit object's bounds gets a synthetic MouseMove. For a
        /// UITypeControl the move goes to its first child when that child is registered, otherwise
        /// to the first grandchild.
        /// </summary>
        private void ApplicationIdleEvent(object sender, EventArgs e) {
            Point mousePos = Control.MousePosition;
            if (mousePos != prevMousePosition) {
                bool mouseOverCtl = true;
                IntPtr hWnd = User32.WindowFromPoint(mousePos.X, mousePos.Y);
                if (hWnd != IntPtr.Zero) {
                    Control ctl = Control.FromHandle(hWnd);
                    if (ctl != null) {
                        AccessibleObject accobj = null;
                        try {
                            // Hit testing can raise COM errors; the pass then goes on without a
                            // hit object.
                            accobj = ctl.AccessibilityObject.HitTest(mousePos.X, mousePos.Y);
                        } catch (COMException) {
                            //ignore them
                        }
                        if (accobj != null) {
                            Rectangle rect = accobj.Bounds;
                            foreach (Control control in ctl.Controls) {
                                if (control.Visible && !control.Enabled) {
                                    if (ctl.RectangleToScreen(control.Bounds).Equals(rect)) {
                                        if (control is UITypeControl) {
                                            if (control.Controls.Count > 0) {
                                                ToolTipEntry te1;
                                                if (ttTips.TryGetValue(control.Controls[0], out te1)) {
                                                    Point p = control.Controls[0].PointToClient(mousePos);
                                                    MouseMoveControl(control.Controls[0], new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
                                                    mouseOverCtl = false;
                                                    break;
                                                }
                                                if (control.Controls[0].Controls.Count > 0) {
                                                    Point p = control.Controls[0].Controls[0].PointToClient(mousePos);
                                                    MouseMoveControl(control.Controls[0].Controls[0], new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
                                                    mouseOverCtl = false;
                                                    break;
                                                }
                                            }
                                        } else {
                                            Point p = control.PointToClient(mousePos);
                                            MouseMoveControl(control, new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
                                            mouseOverCtl = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // When the cursor is not over such a disabled child and the last target is
                // disabled, a leave is simulated so a pending tip does not open for it.
                if (mouseOverCtl && ttActiveControl != null && !ttActiveControl.Enabled) {
                    MouseLeave(ttActiveControl, new EventArgs());
                    ttActiveControl = null;
                }
            }
            prevMousePosition = mousePos;
        }
        #endregion

        /// <summary>
        /// Registers a child added to a registered parent with the parent's data: interface entries
        /// pass their supporter with the child as event source, while plain entries pass help id,
        /// text object and auto-register flag, so their grandchildren follow too. Children of
        /// unregistered parents and controls whose type name contains "DevExpress" are left alone.
        /// </summary>
        private void ControlAdded(object sender, ControlEventArgs e) {
            Control parent = sender as Control;
            Control child = e.Control;
            if (child.GetType().ToString().IndexOf("DevExpress") > -1) {
                return;
            }
            ToolTipEntry te;
            if (ttTips.TryGetValue(parent, out te)) {
                if (te.Type == ToolTipEntry.ToolTipType.Interface && te.Interface.IsAlive) {
                    IHmiHelpObjectSupport hhos = te.Interface.Target as IHmiHelpObjectSupport;
                    if (hhos != null) {
                        RegisterHelpInterface(hhos, child);
                        return;
                    }
                } else {
                    // A parent HelpId of -1 makes the child look up its own id.
                    Register(false, child, null, te.HelpId, te.ToolTipTextObject, "", te.AutoRegister);
                }
            }
        }

        /// <summary>
        /// Unregisters the removed child together with its subtree.
        /// </summary>
        private void ControlRemoved(object sender, ControlEventArgs e) {
            Control c = e.Control;
            UnregisterHelp(c);
        }
        /// <summary>
        /// Clears the target unconditionally, even when another control was being hovered.
        /// </summary>
        private void ObjectDisposed(object sender, EventArgs e) {
            UnregisterHelp(sender as Control);
            ttActiveControl = null;
        }

        /// <summary>
        /// A control that gets a new handle becomes the hover target.
        /// </summary>
        private void HandleCreated(object sender, EventArgs e) {
            ttActiveControl = sender as Control;
        }

        private void HandleDestroyed(object sender, EventArgs e) {
            ttActiveControl = null;
        }

        private void ttForm_VisibleChanged(object sender, EventArgs args) {
            if (ttForm.Visible) {
                tipDistance = CalculateTipDistance(Control.MousePosition) + DistanceSafetyMargin;
            }
        }
		/// <summary>
		/// Besides storing the snap-in, switches Context to the snap-in's context, so later service
		/// lookups in this class go there.
		/// </summary>
		private void FindSnapIn() {
			ISnapInHost isnh = Context.GetService(typeof(ISnapInHost)) as ISnapInHost;
			if (isnh != null) {
				helpSnapIn = isnh[typeof(HelpViewSnapIn)] as HelpViewSnapIn;
				if (helpSnapIn != null) {
					Context = helpSnapIn.Context;
				}
			}
		}

        //settings
        private void LoadSettings() {
            // Replaces the static tables with the stored ones only when the stored values have the
            // expected collection types; errors are logged and leave the current tables in place.
            try {
                ICustomizationService iCus = context.GetService(typeof(ICustomizationService)) as ICustomizationService;
                if (iCus != null) {
                    object ss = iCus.GetSetting(CustomizationTypes.CurrentSystem, MAPIDKEY, true);
                    if (ss is Hashtable) {
                        ttMapIds = ss as Hashtable;
                    }

                    ss = iCus.GetSetting(CustomizationTypes.CurrentSystem, OFFSETLISTKEY, true);
                    if (ss != null && ss is SortedList) {
                        slOffsets = ss as SortedList;
                    }
                }
            } catch(OutOfMemoryException) {
                throw;
            } catch(StackOverflowException) {
                throw;
            } catch(Exception ex) {
                ErrorService.AddMessageToLogFile(this, ex);
                LogHelpCall(ex.ToString());
            }
        }

        //settings
        private void SaveSettings() {
            // Stores both static tables, whatever they hold, under the current-system
            // customization scope.
            ICustomizationService iCus = context.GetService(typeof(ICustomizationService)) as ICustomizationService;
            if (iCus != null) {
                iCus.SaveSetting(CustomizationTypes.CurrentSystem, MAPIDKEY, ttMapIds);
                iCus.SaveSetting(CustomizationTypes.CurrentSystem, OFFSETLISTKEY, slOffsets);
            }
        }

        /// <summary>
        /// Parses the id table only while it is empty. HelpMain.xml lists SubSystem elements whose
        /// first child element names the subsystem and carries a hex Offset; the XML file named
        /// after that subsystem then provides Name and ID pairs, each ID in hex and added to the
        /// offset. Offset "10000" and ID "1A" give 65536 + 26 = 65562 under the upper-cased name.
        /// </summary>
        private void FillMapIDs() {
            if (ttMapIds.Count > 0) {
                return;
            }
            string baseDir = "Help";
            IConfiguration hmiConfig = this.Context.GetService(typeof(IConfiguration)) as IConfiguration;
            if (hmiConfig != null) {
                baseDir = Path.Combine(hmiConfig.BaseDirectory, "Help");
            }
            string tocFile = Path.Combine(baseDir, "HelpMain.xml");
            XmlDocument doc = new XmlDocument();
            // No resolver, so the parser fetches no external DTDs or entities.
            doc.XmlResolver = null;

            try {
                doc.Load(tocFile);
                XmlNodeList nodes = doc.GetElementsByTagName("SubSystem");
                for (int i = 0; i < nodes.Count; i++) {
                    XmlNode node = nodes[i];
                    if (node.HasChildNodes) {
                        XmlNode ssNode = node.FirstChild;
                        string ssName = ssNode.Name;
                        string ssOffset = ssNode.Attributes.GetNamedItem("Offset").InnerText;
                        // SortedList.Add throws on an offset already present, and the outer catch
                        // then ends the whole parse.
                        slOffsets.Add(ssOffset, ssName);
                        int offset = Convert.ToInt32(ssOffset, 16);
                        string xmlFile = Path.Combine(baseDir, ssName + ".xml");
                        if (File.Exists(xmlFile)) {
                            XmlTextReader reader = null;
                            try {
                                reader = new XmlTextReader(xmlFile);
                                reader.XmlResolver = null;
                                string name = string.Empty;
                                // This first Read lands on the first node, and the loop's own Read
                                // moves past it, so that node is never inspected as a start
                                // element.
                                reader.Read();
                                while (reader.Read()) {
                                    if (reader.IsStartElement()) {
                                        if (reader.Name == "Name") {
                                            reader.Read();
                                            // The last Name seen labels every following ID, so an
                                            // ID before any Name is stored under an empty key.
                                            name = reader.ReadString().ToUpper(CultureInfo.InvariantCulture);
                                        }
                                        if (reader.Name == "ID") {
                                            reader.Read();
                                            // A bad ID only loses that entry; reading goes on.
                                            try {
                                                int cid = Convert.ToInt32(reader.ReadString(), 16);
                                                int id = cid + offset;
                                                ttMapIds[name] = id;
                                            } catch(Exception ex) {
                                                ErrorService.AddMessageToLogFile(this, ex);
                                                LogHelpCall("Exception on converting help id: " + name);
                                                LogHelpCall(ex.ToString());
                                            }
                                        }
                                    }
                                }
                                reader.Close();
                            } catch(Exception ex) {
                                ErrorService.AddMessageToLogFile(this, ex);
                                LogHelpCall("Exception on reading file: " + xmlFile);
                                LogHelpCall(ex.ToString());
                            } finally {
                                if (reader != null) {
                                    reader.Close();
                                }
                            }
                        }
                    }
                }
            } catch(OutOfMemoryException) {
                throw;
            } catch(StackOverflowException) {
                throw;
            } catch(Exception ex) {
                ErrorService.AddMessageToLogFile(this, ex);
                LogHelpCall("Exception on reading help ids!");
                LogHelpCall(ex.ToString());
            }
        }
        #endregion -------------------------------------------------------------

        #region Helper ---------------------------------------------------------------
        /// <summary>
        /// Turns the first escaped line break into a real one: literal backslash-r-backslash-n and
        /// "/n" are first rewritten to backslash-n, and that sequence becomes a newline when it
        /// does not start the text. "Save/nCtrl+S" becomes "Save", newline, "Ctrl+S"; later
        /// sequences stay as written.
        /// </summary>
        private static string PrepareText(string text) {
            if (text == null || text.Length == 0) {
                return text;
            }
            string tmp = text.Replace("\\r\\n", "\\n");
            tmp = tmp.Replace("/n", "\\n");
            int nl = tmp.IndexOf("\\n");
            if (nl > 0) {
                tmp = tmp.Substring(0, nl) + "\n" + tmp.Substring(nl + 2);
            }
            return tmp;
        }
        /// <summary>
        /// Drains the queue and hooks each target control once. A toolbar maps to its manager's
        /// form, an editor control to its base controls when it has at least two or else to its
        /// single base control, and anything else to itself when it is a control. A control already
        /// in ttTips keeps its old entry, so a second supporter for it is ignored.
        /// </summary>
        private void HandleQueue() {
            while (ttQueue.Count > 0) {
                IFQueueEntry ifqe = (IFQueueEntry)ttQueue.Dequeue();
                IHmiHelpObjectSupport objSupport = ifqe.InterfaceSupporter as IHmiHelpObjectSupport;
                object objEvent = ifqe.EventSupplier;
                Control[] ctls = new Control[1];
                if (objEvent is BarX) {
                    BarX enterleave = objEvent as BarX;
                    ctls[0] = enterleave.Manager.Form;
                } else if (objEvent is IHmiUITypeEditorControl) {
                    IHmiUITypeEditorControl enterleave = objEvent as IHmiUITypeEditorControl;
                    Control[] ctlsx = (enterleave as IHmiUITypeEditorControl).BaseControls;
                    if ((ctlsx == null) || (ctlsx.Length < 2)) {
                        ctls[0] = enterleave.BaseControl;
                    } else {
                        ctls = ctlsx;
                    }
                } else if (objEvent is UITypeControl) {
                    ctls[0] = objEvent as Control;
                } else {
                    ctls[0] = objEvent as Control;
                }
                // Only the first slot is checked for null, which covers the single-slot case of an
                // event source that is not a control.
                if (ctls[0] != null) {
                    if (ctls.Length > 0) {
                        for (int i = 0; i < ctls.Length; i++) {
                            Control ctl = ctls[i];
                            if (!ttTips.ContainsKey(ctl)) {
                                ctl.MouseMove += new MouseEventHandler(MouseMoveControl);
                                ctl.MouseLeave += new EventHandler(MouseLeave);
                                ctl.Click += new EventHandler(MouseClick);
                                ctl.HelpRequested += new HelpEventHandler(HelpRequested);
                                ctl.KeyPress += new KeyPressEventHandler(KeyPressed);
                                ctl.Disposed += new EventHandler(ObjectDisposed);
                                ctl.HandleCreated += new EventHandler(HandleCreated);
                                ctl.HandleDestroyed += new EventHandler(HandleDestroyed);
                                if (ifqe.AutoRegister) {
                                    ctl.ControlAdded += new ControlEventHandler(ControlAdded);
                                    ctl.ControlRemoved += new ControlEventHandler(ControlRemoved);
                                }
                                ToolTipEntry te = new ToolTipEntry();
                                te.Type = ToolTipEntry.ToolTipType.Interface;
                                te.Interface = new WeakReference(objSupport);
                                te.Control = new WeakReference(ctl);
                                te.F1Mode = ifqe.F1Mode;
                                te.AutoRegister = ifqe.AutoRegister;
                                ttTips[ctl] = te;
                            }
                        }
                    }
                }
                // Clears the references so the dequeued entry holds no objects.
                ifqe.EventSupplier = null;
                ifqe.InterfaceSupporter = null;
            }
        }

        /// <summary>
        /// Only controls not yet registered are handled. The id comes from mapId, else from the
        /// keywords, else from the control's Tag and type name; the text comes from toolTipText
        /// when it is a MultiLanguageString, else from resources. An entry is made only when an id
        /// above 0 or a text exists; the id hooks the help handler, and the text hooks the mouse,
        /// key and lifetime handlers.
        /// </summary>
        private void Register(bool bExternal, object obj, string helpKeywords
          , int mapId, object toolTipText, string helpFile, bool autoRegister) {
            Control c = obj as Control;
            if (c == null) {
                return;
            }
            if (ttTips.ContainsKey(obj)) {
                return;
            }
            MultiLanguageString ts = toolTipText as MultiLanguageString;
            int newMapId = -1;
            if (mapId == -1) {
                if (helpKeywords == null) {
                    newMapId = FindHelpId(obj);
                } else {
                    newMapId = FindHelpId(helpKeywords);
                }
            } else {
                newMapId = mapId;
            }
            if (ts == null) {
                ts = FindToolTipText(obj, null);
            }
            if ((newMapId > 0) || (ts != null)) {
                bool createEntry = true;
                ToolTipEntry te;
                if (ttTips.ContainsKey(obj) && ttTips.TryGetValue(obj, out te) && te.Type == ToolTipEntry.ToolTipType.Interface) {
                    createEntry = false;
                }
                if (createEntry) {
                    ToolTipEntry te1 = new ToolTipEntry();
                    te1.Type = ToolTipEntry.ToolTipType.Control;
                    te1.SetToolTipText(ts);
                    te1.HelpId = newMapId;
                    te1.Control = new WeakReference(c);
                    te1.Subsystem = FindSubsystem(newMapId);
                    LogHelpCall("Register:  Id=" + helpKeywords + ":" + newMapId.ToString()
                      + " Subsystem=" + te1.Subsystem + " Text=" + ts);
                    ttTips[obj] = te1;
                    if (newMapId > 0) {
                        c.HelpRequested += new HelpEventHandler(HelpRequested);
                    }
                    if (ts != null) {
                        c.MouseMove += new MouseEventHandler(MouseMoveControl);
                        c.MouseLeave += new EventHandler(MouseLeave);
                        c.Click += new EventHandler(MouseClick);
                        c.KeyPress += new KeyPressEventHandler(KeyPressed);
                        c.Disposed += new EventHandler(ObjectDisposed);
                        c.HandleCreated += new EventHandler(HandleCreated);
                        c.HandleDestroyed += new EventHandler(HandleDestroyed);
                    }
                    if (autoRegister) {
                        c.ControlAdded += new ControlEventHandler(ControlAdded);
                        c.ControlRemoved += new ControlEventHandler(ControlRemoved);
                    }
                }
            }
            // Runs even when no entry was made, but ControlAdded only registers children of a
            // registered parent, so it then does nothing.
            if (autoRegister) {
                foreach (Control ctl in c.Controls) {
                    this.ControlAdded(c, new ControlEventArgs(ctl));
                }
            }
        }

        /// <summary>
        /// Connects the help-id resolver, starts idle polling for disabled controls and, when the
        /// context offers an event manager, subscribes to CultureChanged.
        /// </summary>
        private void RegisterEvents() {
            RegisterResolver();
            Application.Idle += new EventHandler(ApplicationIdleEvent);
            if (eventManager == null) {
                eventManager = context.GetService(typeof(IEventManager)) as IEventManager;
            }
            if (eventManager != null) {
                eventManager["CultureChanged"].Targets += new HmiObjectEventHandler(OnCultureChanged);
            }
        }

        private string FindSubsystem(int hID) {
            string subSys = "";
            // With offsets "10000" for A and "20000" for B, id 70000 (above 65536, below 131072)
            // gives A, and id 100 gives an empty name.
            IDictionaryEnumerator ide = slOffsets.GetEnumerator();
            int bestKey = int.MinValue;
            ide.Reset();
            while (ide.MoveNext()) {
                // The offsets are stored as hex strings, so the sorted list orders them by text
                // and not by value. The loop visits every entry, and the one with the largest
                // value strictly below hID decides the subsystem. An id equal to an offset does
                // not match that offset.
                int key = Convert.ToInt32((string)ide.Key, 16);
                if (hID > key && key >= bestKey) {
                    bestKey = key;
                    subSys = (string)ide.Value;
                }
            }
            return subSys;
        }

        /// <summary>
        /// Builds the culture help folder as BaseDirectory\Help\&lt;culture&gt;, or a relative Help
        /// folder without a configuration. The main file name carries the culture without hyphens,
        /// "de-DE" giving "deDE", and the tip prefix "...\ToolTip" later gets the subsystem and
        /// ".chm" appended, so subsystem Foo gives "...\ToolTipFoo.chm".
        /// </summary>
        private void SetFilePaths() {
            currentHelpPath = "";
            if (Context != null) {
                IConfiguration hmiConfig = this.Context.GetService(typeof(IConfiguration)) as IConfiguration;
                if (hmiConfig != null) {
                    currentHelpPath = hmiConfig.BaseDirectory;
                }
            }
            currentCulture = Thread.CurrentThread.CurrentUICulture.Name;

            currentHelpPath = Path.Combine(currentHelpPath, "Help") + @"\" + currentCulture;
            string truncCulture = currentCulture.Replace("-", "");
            ttHelpFile = currentHelpPath + @"\WCFNortaVelInformationSystem" + truncCulture + @".chm";
            ttTipFile = currentHelpPath + @"\ToolTip";
            bPathInitialized = true;
        }

        /// <summary>
        /// Hands this object to the resolver singleton as manager and help, and answers its Resolve
        /// event with ResolveId.
        /// </summary>
        private void RegisterResolver() {
            HelpIDResolver hr = HelpIDResolver.GetInstance();
            hr.Manager = this;
            hr.IHelp = this;
            hr.Resolve += new HelpIDResolver.HelpIDResolveEventHandler(ResolveId);
        }

        /// <summary>
        /// Builds a lookup key from the snap-in type name and the command id. With more than two
        /// dot parts the subsystem is the second-to-last part, or the third-to-last when that part
        /// is SnapIn, joined to the last part: "A.B.Foo.SnapIn.Bar" with command "Open.File" gives
        /// "FOO_BAR_OPEN_FILE", and Foo is kept for DevX expansion. With two parts or fewer the
        /// whole name is the subsystem. Other containers give an empty string.
        /// </summary>
        private string ResolveId(object sender, HelpIDResolverEventArgs args) {
            string mappedID = string.Empty;
            if (args != null) {
                object cont = args.HelpIDContainer;
                if (cont is MenuItemX) {
                    MenuItemX mitx = cont as MenuItemX;
                    string snapInName = mitx.SnapInTypeName;
                    string commandID = mitx.CommandID;
                    string subsys;
                    string[] nameParts = snapInName.Split('.');
                    int maxIx = nameParts.Length;
                    if (maxIx > 2) {
                        string ssname = nameParts[maxIx - 2];
                        if (ssname.ToUpper(CultureInfo.InvariantCulture) == "SNAPIN") {
                            ssname = nameParts[maxIx - 3];
                        }
                        subsys = ssname + "_" + nameParts[maxIx - 1];
                        ttDevXSubsystem = ssname;
                    } else {
                        subsys = snapInName;
                        ttDevXSubsystem = subsys;
                    }
                    mappedID = subsys.ToUpper(CultureInfo.InvariantCulture) + "_" + commandID.ToUpper(CultureInfo.InvariantCulture);
                    mappedID = mappedID.Replace(".", "_");
                } else if (cont is ControlEditItem) {
                    ControlEditItem ceit = cont as ControlEditItem;
                    string snapInName = ceit.SnapInTypeName;
                    string itemName = ceit.Name;
                    string subsys;
                    string[] nameParts = snapInName.Split('.');
                    int maxIx = nameParts.Length;
                    if (maxIx > 2) {
                        string ssname = nameParts[maxIx - 2];
                        if (ssname.ToUpper(CultureInfo.InvariantCulture) == "SNAPIN") {
                            ssname = nameParts[maxIx - 3];
                        }
                        subsys = ssname + "_" + nameParts[maxIx - 1];
                        ttDevXSubsystem = ssname;
                    } else {
                        subsys = snapInName;
                        ttDevXSubsystem = subsys;
                    }
                    mappedID = subsys.ToUpper(CultureInfo.InvariantCulture) + "_" + itemName.ToUpper(CultureInfo.InvariantCulture);
                    mappedID = mappedID.Replace(".", "_");
                }
            }
            return mappedID;
        }

        /// <summary>
        /// Returns the containing form only when it is modal, so the tip can be parented to that
        /// dialog; non-modal or missing forms give null. DialogMode follows the result.
        /// </summary>
        private Form FindRelevantParent(Control ctl) {
            Form form = null;
            bModalMode = false;
            try {
                Form pform = ctl.FindForm();
                if (pform != null) {
                    if (pform.Modal) {
                        bModalMode = true;
                        return pform;
                    } else {
                        return null;
                    }
                }
            } catch(OutOfMemoryException) {
                throw;
            } catch(StackOverflowException) {
                throw;
            } catch(Exception ex) {
                ErrorService.AddMessageToLogFile(this, ex);
                string s = ex.ToString();
                LogHelpCall(s);
            }
            return form;
        }
        /// <summary>
        /// Reads the target that matches the current mode; the setter changes the mode only for a
        /// link, control or document, so null or other objects leave both target and mode
        /// unchanged.
        /// </summary>
        private object ActiveObject {
            get {
                object activeObject = null;
                if (ttMode == ToolTipModes.Control) {
                    activeObject = ttActiveControl;
                } else if (ttMode == ToolTipModes.DevX) {
                    activeObject = ttActiveDevXLinkItem;
                } else {
                    activeObject = ttDevDocument;
                }
                return activeObject;
            }
            set {
                BarItemLink iBarItemLink = value as BarItemLink;
                if (iBarItemLink != null) {
                    ttActiveDevXLinkItem = iBarItemLink;
                    Mode = ToolTipModes.DevX;
                } else {
                    Control iControl = value as Control;
                    if (iControl != null) {
                        ttActiveControl = iControl;
                        Mode = ToolTipModes.Control;
                    } else {
                        Document iDocument = value as Document;
                        if (iDocument != null) {
                            ttDevDocument = iDocument;
                            Mode = ToolTipModes.DevDocument;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True when every character is a decimal digit, and also for an empty string; FindHelpId
        /// only calls it on non-empty input.
        /// </summary>
        private static bool IsNumeric(string s) {
            bool res = true;
            for (int i = 0; i < s.Length; i++) {
                if (!Char.IsDigit(s, i)) {
                    res = false;
                    break;
                }
            }
            return res;
        }
        [Conditional("DEBUG")]
        private void DebugLog(string register, object obj) {
        }
        /// <summary>
        /// Loads or parses the id table, sets the paths and registers every object that registered
        /// with the resolver before this point. The flag is set at the end in every case, so it
        /// never runs twice.
        /// </summary>
        private void InitializeOnlineHelpSystem() {
            if (!isOnlineHelpInitialized) {
                LoadSettings();
                FillMapIDs();
                if (Context != null) {
                    SetFilePaths();

                    HelpIDResolver objRes = HelpIDResolver.GetInstance();
                    if (objRes != null) {
                        ArrayList arrTmp = objRes.GetRegistrations();
                        if (arrTmp != null) {
                            foreach (object registration in arrTmp) {
                                RegisterHelpInterface(registration);
                            }
                        }
                    }
                }
                isOnlineHelpInitialized = true;
            }
        }
        [Conditional("DEBUG")]
        private void LogLoadedHelpIDs() {
            StreamWriter sw = null;
            FileStream fs = null;
            if (ttMapIds != null && ttMapIds.Count > 0) {
                try {
                    string logFile = Path.Combine(Path.GetTempPath(), "NortaVelHelpIDs.txt");
                    if (File.Exists(logFile)) {
                        File.Delete(logFile);
                    }
                    fs = new FileStream(logFile, FileMode.Create, FileAccess.Write, FileShare.Read);
                    sw = new StreamWriter(fs);
                    foreach (string key in ttMapIds.Keys) {
                        sw.WriteLine(key);
                    }
                    sw.Flush();
                } finally {
                    if (sw != null) {
                        sw.Close();
                    }
                    if (fs != null) {
                        fs.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Clears all text caches so the next lookups read resources in the new UI culture, and
        /// rebuilds the help paths; texts already held by ttTips entries are kept as they are.
        /// </summary>
        protected virtual void OnCultureChanged(object sender, HmiObjectEventArgs args) {
            currentCulture = Thread.CurrentThread.CurrentUICulture.Name;
            htToolTipTexts.Clear();
            htObjectsSeen.Clear();
            htNoResourceTypes.Clear();
            SetFilePaths();
        }

        #endregion

        /// <summary>
        /// Nothing happens while the mouse is over the tip, so moving onto the tip does not close
        /// it.
        /// </summary>
        private void ProcessClose() {
            if (!ttForm.IsMouseInside()) {
                Timer.Stop(); CheckTimer.Stop();
                ttAction = ToolTipActions.None;
                ttState = ToolTipStates.Inactive;
                HideToolTip();
            }
        }
        /// <summary>
        /// Runs the pending action once, with the tip timer stopped. Nothing happens when tooltips
        /// are disabled and forceOpen is false, or while explicit-only mode is on. Complete calls
        /// ShowCompleteHelp, which forces; Close has no case and does nothing here. Returns true
        /// only when a tip was shown or expanded.
        /// </summary>
        private bool ProcessToolTip(bool forceOpen) {
            bool bSuccess = false;
            if (AreToolTipsEnabled | forceOpen) {
                Timer.Stop();
                if (doesOnlyExplicitHide==false) {
                    switch (ttAction) {
                        case ToolTipActions.None:
                    break;
                        case ToolTipActions.Activate:
                            bSuccess = ProcessTooltipModeActivate();
                            break;
                        case ToolTipActions.Expand:
                            bSuccess = ProcessTooltipModeExpand(bSuccess);
                            break;
                        case ToolTipActions.Complete:
                            if (!bHelpRequestHandled) {
                                ShowCompleteHelp();
                    }
                            break;
                    }
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Returns the passed value unchanged in DevDocument mode or without an active control. In
        /// Control mode the help file comes from the supporter or from the tip prefix plus the
        /// entry's subsystem, and the tip displays the entry's help id from it; in DevX mode the
        /// file comes from the last resolved subsystem or from helpId's subsystem. The tip counts
        /// as Expanded only when the form reports success; errors schedule a close.
        /// </summary>
        private bool ProcessTooltipModeExpand(bool bSuccess) {
            if (ttState == ToolTipStates.Expanded) {
                bSuccess = false; // already expanded
            } else if (Mode == ToolTipModes.Control) {
                if (ttActiveControl != null) {
                    if (ttActiveControl.IsDisposed) {
                        UnregisterHelp(ttActiveControl);
                        ttActiveControl = null;
                        bSuccess = false;
                    } else {
                        //obtain help file
                        string helpFile = "";
                        string expandFile = "";
                        int hId = -1;
                        ToolTipEntry te = null;
                        if (currentTipEntry != null) {
                            te = currentTipEntry;
                        } else {
                            ttTips.TryGetValue(ttActiveControl, out te);
                        }
                        if (te != null) {
                            if (te.Type == ToolTipEntry.ToolTipType.Interface) {
                                if (te.Interface.IsAlive) { //call the assigned help object
                                    IHmiHelpObjectSupport hhos = te.Interface.Target as IHmiHelpObjectSupport;
                                    if (hhos != null) {
                                        helpFile = hhos.HelpFile(ttActiveControl);
                                    }
                                }
                            }
                            // The subsystem stored at registration is empty for interface entries,
                            // so it is derived from the id, which GetToolTipText may have set.
                            if (helpFile == null || helpFile.Length == 0) {
                                string subSystem;
                                if (te.Subsystem == null || te.Subsystem.Length == 0) {
                                    subSystem = FindSubsystem(te.HelpId);
                                } else {
                                    subSystem = te.Subsystem;
                                }
                                if (subSystem != null && subSystem.Length > 0) {
                                    helpFile = TipFile + subSystem + ".chm";
                                }
                            }
                            hId = te.HelpId;
                        }
                        if (helpFile != null && helpFile.Length > 0) {
                            try {
                                bool bExpanded = false;

                                // Entries without an id are not expanded.
                                if (hId > -1) { //first: show for helpid
                                    LogHelpCall(helpFile, hId);
                                    AddKeyFilter();
                                    bExpanded = ttForm.DisplayHelpId(hId, helpFile);
                                } else if (expandFile != null && expandFile.Length > 0) {
                                    LogHelpCall("ToolTipEx = " + expandFile);
                                    AddKeyFilter();
                                    ttForm.DisplayText(expandFile);
                                    bExpanded = true;
                                }
                                if (bExpanded) {
                                    ttLastRequest = Environment.TickCount;
                                    ttState = ToolTipStates.Expanded;
                                    bSuccess = true;
                                }
                            } catch(OutOfMemoryException) {
                                throw;
                            } catch(StackOverflowException) {
                                throw;
                            } catch(Exception ex) {
                                ErrorService.AddMessageToLogFile(this, ex);
                                LogHelpCall("calling Help threw Exception:");
                                LogHelpCall(ex.ToString());
                                CloseTimer.Start();
                            }
                        }
                        // Clears the anchor so the next tip is placed from the cursor.
                        ttMousePosition = Point.Empty;
                    }
                }
            } else if (Mode == ToolTipModes.DevX) {
                string helpFile = "";
                int currentHelpId = -1;
                if (ttDevXSubsystem != null && ttDevXSubsystem.Length > 0) {
                    helpFile = TipFile + ttDevXSubsystem + ".chm";
                }
                currentHelpId = helpId;
                if ((helpFile != null && helpFile.Length > 0) || currentHelpId > -1) { //first: show for helpid > chm file
                    try {
                        if (helpFile == null || helpFile.Length == 0) {
                            string subSystem = FindSubsystem(currentHelpId);
                            if (subSystem != null && subSystem.Length > 0) {
                                helpFile = TipFile + subSystem + ".chm";
                            }
                        }
                        bool bExpanded = false;
                        if (currentHelpId > -1) {
                            LogHelpCall(helpFile, currentHelpId);
                            AddKeyFilter();
                            bExpanded = ttForm.DisplayHelpId(currentHelpId, helpFile);
                        }
                        if (bExpanded) {
                            ttLastRequest = Environment.TickCount;
                            ttState = ToolTipStates.Expanded;
                            bSuccess = true;
                        }
                    } catch(OutOfMemoryException) {
                        throw;
                    } catch(StackOverflowException) {
                        throw;
                    } catch(Exception ex) {
                        ErrorService.AddMessageToLogFile(this, ex);
                        LogHelpCall("calling Help threw Exception:");
                        LogHelpCall(ex.ToString());
                        CloseTimer.Start();
                    }
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Resets the extended flag and helpId, then collects text for the mode: the link's hint
        /// plus a resolved id in DevX mode, the document's tooltip without an id in DevDocument
        /// mode, or the entry or supporter text in Control mode. With text, the form is parented,
        /// filled, placed and shown, the hook and key filter installed, the state set to Active,
        /// the check timer started and, for an expandable tip with auto expansion on, the expand
        /// timer armed. Without text, the finally block resets to Inactive.
        /// </summary>
        private bool ProcessTooltipModeActivate() {
            bool bSuccess = false;
            try { // test for display text
                string toolTipText = "";
                hasExtended = false;
                helpId = -1;
                Form parentForm = null;
                if (Mode == ToolTipModes.DevX) {
                    if (ttActiveDevXLinkItem != null) {
                        toolTipText = ttActiveDevXLinkItem.DisplayHint;
                        if (!string.IsNullOrEmpty(toolTipText)) {
                            string rID = HelpIDResolver.GetInstance().ResolveID(ttActiveDevXLinkItem.Item);
                            helpId = FindHelpId(rID);
                            hasExtended = helpId > -1;
                        }
                    }
                } else if (Mode == ToolTipModes.DevDocument) {
                    toolTipText = ttDevDocument.Tooltip;
                    if (!string.IsNullOrEmpty(toolTipText)) {
                        HelpIDResolver hr = HelpIDResolver.GetInstance();
                        helpId = -1;
                        hasExtended = helpId > -1;
                    }
                } else if (ttActiveControl != null) {
                    if (ttActiveControl.IsDisposed) {
                        UnregisterHelp(ttActiveControl);
                        ttActiveControl = null;
                    } else {
                        ToolTipEntry te;
                        if (ttTips.TryGetValue(ttActiveControl, out te)) {
                            currentTipEntry = te;
                            //Special treatment for working with interfaces 
                            if (te.Type == ToolTipEntry.ToolTipType.Interface && te.Interface.IsAlive) {
                                GetToolTipText(out toolTipText, te);
                            } else {
                                toolTipText = te.ToolTipText;
                                helpId = te.HelpId;
                                hasExtended = helpId > -1;
                            }
                            if (te.Control.IsAlive) {
                                parentForm = FindRelevantParent(te.Control.Target as Control);
                            }
                        }
                    }
                }
                if (toolTipText != null && toolTipText.Length > 0) {
                    toolTipText = PrepareText(toolTipText);
                    // The location is computed after SetText, so it reads the form size as it
                    // stands for the new text.
                    ttForm.SetWindowParent(parentForm);
                    ttForm.SetText(toolTipText, hasExtended);
                    Point tipLocation = CalculateLocation(ttMousePosition, ttForm.Size);
                    AddKeyFilter();
                    ttForm.Location = tipLocation;
                    ttForm.Show();
                    ttForm.Refresh();
                    MouseHook.MouseHookObject.Attach(new MouseNotifyEventHandler(Notify_MouseHook));
                    AddKeyFilter();
                    ttLastRequest = Environment.TickCount;
                    ttState = ToolTipStates.Active;
                    ttAction = ToolTipActions.None;
                    // A mouse 5 px away from the tip gives an allowed distance of 15.
                    tipDistance = CalculateTipDistance(Control.MousePosition) + DistanceSafetyMargin;
                    ttMousePosition = Point.Empty;
                    CheckTimer.Start();
                    if (hasExtended &&  AutoToolTipExpansion) {
                        StartStartTimer(ToolTipActions.Expand, TT_EXPANDDELAY);
                    }
                    bSuccess = true;
                }
            } catch (OutOfMemoryException )
            {
                throw;
            } catch (StackOverflowException)
            {
                throw;
            } catch(Exception ex) {
                ErrorService.AddMessageToLogFile(this, ex);
                LogHelpCall("calling Help threw Exception:");
                LogHelpCall(ex.ToString());
            } finally {
                if (!bSuccess) {
                    ttState = ToolTipStates.Inactive;
                    ttAction = ToolTipActions.None;
                    ttMousePosition = Point.Empty;
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Starts from the entry text. When the supporter reports a rectangle and no anchor was
        /// given, the rectangle's screen centre becomes the query point, and the tip anchors at the
        /// cursor if it is inside the rectangle, else at the rectangle's top centre. HelpText
        /// supporters return only text; Id supporters also give a key whose id is stored on the
        /// entry for expansion, ids above 0 marking the tip as expandable. Other support types keep
        /// the entry text.
        /// </summary>
        private void GetToolTipText(out string tooltipText, ToolTipEntry te) {
            // Special treatment for working with interfaces 
            tooltipText = te.ToolTipText;
            IHmiHelpObjectSupport objSupport = te.Interface.Target as IHmiHelpObjectSupport;
            if (objSupport != null) {
                Point mousePosition = ttMousePosition;
                //rectangle of the help object, more precise than the control
                Rectangle rect = objSupport.GetHelpObjectRectangle(ttActiveControl);
                if (rect != Rectangle.Empty && ttMousePosition == Point.Empty) {
                    Rectangle screenRect = ttActiveControl.RectangleToScreen(rect);
                                    Point p = screenRect.Location;
                    int x = p.X + rect.Width / 2;
                    int y = p.Y + rect.Height / 2;
                    mousePosition = new Point(x, y);
                    Point cursor = Cursor.Position;
                    //check if a cursor is in a rectangle and takes it as a reference of a starting point of tooltip
                    if (screenRect.IntersectsWith(new Rectangle(cursor.X, cursor.Y, 1, 1))) {
                        ttMousePosition = cursor;
                    } else {
                        ttMousePosition = new Point(x, p.Y);
                    }
                }
                HelpSupportType hst = objSupport.GetSupportType();
                switch (hst) {
                    case HelpSupportType.HelpText:
                        tooltipText = objSupport.GetHelpString(ttActiveControl, mousePosition);
                        break;
                    case HelpSupportType.Id:
                        string stringId = objSupport.GetHelpKey(ttActiveControl, mousePosition);
                        helpId = FindHelpId(stringId);
                        if (helpId > 0) {
                            hasExtended = true;
                        }
                        te.HelpId = helpId;
                        tooltipText = objSupport.GetHelpString(ttActiveControl, mousePosition);
                        break;
                }
            }
        }

        /// <summary>
        /// A disposed target is unregistered and the point returned unchanged. Without an anchor
        /// the cursor is used, or the top centre of the link or control when the cursor is outside
        /// it. The point is shifted down by half the cursor height and clamped into the working
        /// area with a 2 px border: in a 1920 px wide area, a 300 px tip at X 1700 moves to 1618.
        /// </summary>
        private Point CalculateLocation(Point mousePosition, Size tipSize) {
            Point screenPos = mousePosition;
            if (ttActiveControl != null && ttActiveControl.IsDisposed) {
                UnregisterHelp(ttActiveControl);
            } else {
                if (screenPos == Point.Empty) {
                    screenPos = Control.MousePosition;
                    Rectangle refRect = Rectangle.Empty;
                    if (Mode == ToolTipModes.DevX && ttActiveDevXLinkItem != null) {
                        refRect = ttActiveDevXLinkItem.Bounds;
                        if (!refRect.IntersectsWith(new Rectangle(screenPos.X, screenPos.Y, 1, 1))) {
                            screenPos = ttActiveDevXLinkItem.LinkPointToScreen(new Point(refRect.Width / 2, 0));
                        }
                    } else if (ttActiveControl != null) {
                        refRect = ttActiveControl.RectangleToScreen(new Rectangle(0, 0, ttActiveControl.Width, ttActiveControl.Height));
                        if (!refRect.IntersectsWith(new Rectangle(screenPos.X, screenPos.Y, 1, 1))) {
                            screenPos = ttActiveControl.PointToScreen(new Point(refRect.Width / 2, 0));
                        }
                    }
                }
                int yOffset = (Cursor.Current == null) ? Cursors.Default.Size.Height : Cursor.Current.Size.Height;
                screenPos.Y += yOffset / 2;
                Rectangle refRectangle = GetWorkingArea(screenPos);
                if (screenPos.X + tipSize.Width > refRectangle.X + refRectangle.Width - WorkingAreaBorder) {
                    screenPos.X = refRectangle.X + refRectangle.Width - tipSize.Width - WorkingAreaBorder;
                } else if (screenPos.X < refRectangle.X + WorkingAreaBorder) {
                    screenPos.X = refRectangle.X + WorkingAreaBorder;
                }
                if (screenPos.Y + tipSize.Height > refRectangle.Y + refRectangle.Height - WorkingAreaBorder) {
                    screenPos.Y = refRectangle.Y + refRectangle.Height - tipSize.Height - WorkingAreaBorder;
                } else if (screenPos.Y < refRectangle.Y + WorkingAreaBorder) {
                    screenPos.Y = refRectangle.Y + WorkingAreaBorder;
                }
            }
            return screenPos;
        }

        /// <summary>
        /// Ignores an empty point and leaves the tip in place while explicit-only mode is on.
        /// </summary>
        private void MoveToolTip(Point newMousePosition) {
            if (newMousePosition != Point.Empty) {
                Point pos = CalculateLocation(newMousePosition, ttForm.Size);
                if (doesOnlyExplicitHide == false) {
                    ttForm.Location = pos;
                }
            }
        }

        /// <summary>
        /// Distance from the point to the tip form's rectangle: 0 inside, the straight gap beside
        /// an edge, and the rounded straight-line distance to the nearest corner off a corner. For
        /// a tip at (100,100) of size 200x50, the point (200,170) is 20 px away and (310,160) is 14
        /// px, from the square root of 200 rounded.
        /// </summary>
        private int CalculateTipDistance(Point position) {
            Rectangle myScreenRect = new Rectangle(ttForm.Location, ttForm.Size);
            int res = 0;
            if (position.Y > myScreenRect.Bottom) {
                if (position.X > myScreenRect.Right) {
                    res = CalculateDistance(position, new Point(myScreenRect.Right, myScreenRect.Bottom));
                } else if (position.X < myScreenRect.Left) {
                    res = CalculateDistance(position, new Point(myScreenRect.Left, myScreenRect.Bottom));
                } else {
                    res = position.Y - myScreenRect.Bottom;
                }
            } else if (position.Y < myScreenRect.Top) {
                if (position.X > myScreenRect.Right) {
                    res = CalculateDistance(position, new Point(myScreenRect.Right, myScreenRect.Top));
                } else if (position.X < myScreenRect.Left) {
                    res = CalculateDistance(position, new Point(myScreenRect.Left, myScreenRect.Top));
                } else {
                    res = myScreenRect.Top - position.Y;
                }
            } else if (position.X > myScreenRect.Right) {
                if (position.Y > myScreenRect.Bottom) {
                    res = CalculateDistance(position, new Point(myScreenRect.Right, myScreenRect.Bottom));
                } else if (position.Y < myScreenRect.Top) {
                    res = CalculateDistance(position, new Point(myScreenRect.Right, myScreenRect.Top));
                } else {
                    res = position.X - myScreenRect.Right;
                }
            } else if (position.X < myScreenRect.Left) {
                if (position.Y > myScreenRect.Bottom) {
                    res = CalculateDistance(position, new Point(myScreenRect.Left, myScreenRect.Bottom));
                } else if (position.Y < myScreenRect.Top) {
                    res = CalculateDistance(position, new Point(myScreenRect.Left, myScreenRect.Top));
                } else {
                    res = myScreenRect.Left - position.X;
                }
            }
            return res;
        }

        /// <summary>
        /// Rounds half up by adding 0.5 before truncating, which is exact for the non-negative
        /// distances it gets.
        /// </summary>
        private int CalculateDistance(Point position1, Point position2) {
            double dx = (double)position2.X - (double)position1.X;
            double dy = (double)position2.Y - (double)position1.Y;
            return (int)(Math.Sqrt(dx * dx + dy * dy) + 0.5);
        }

        #region Inner classes --------------------------------------------------------
        /// <summary>
        /// The action the next tip timer tick performs; Close is set before the close timer starts,
        /// and the close itself runs through ProcessClose.
        /// </summary>
        private enum ToolTipActions {
            None,
            Activate,
            Expand,
            Close,
            Complete
        }
        /// <summary>
        /// Inactive to Active on activation, Active to Expanded on expansion, back to Active in
        /// HideToolTipEx and to Inactive in HideToolTip and ProcessClose.
        /// </summary>
        private enum ToolTipStates {
            Inactive,
            Active,
            Expanded
        }
        /// <summary>
        /// Selects which of the three target fields ActiveObject reads.
        /// </summary>
        public enum ToolTipModes {
            Control,
            DevX,
            DevDocument
        }
        /// <summary>
        /// Registry entry for one control: Control entries carry fixed text, id and subsystem,
        /// while Interface entries carry a weak reference to the supporter that is asked at hover
        /// time.
        /// </summary>
        private class ToolTipEntry {
            public enum ToolTipType {
                Control,
                Interface
            }
            private MultiLanguageString _toolTipText;
            /// <summary>
            /// Resolves the text on each read; failures are logged and give null, which activation
            /// treats as no text.
            /// </summary>
            public string ToolTipText {
                get {
                    string text = null;
                    try {
                        if (_toolTipText != null) {
                            text = _toolTipText.ToString();
                        }
                    } catch(OutOfMemoryException) {
                        throw;
                    } catch(StackOverflowException) {
                        throw;
                    } catch(Exception ex) {
                        ErrorService.AddMessageToLogFile(this, ex);
                    }
                    return text;
                }
            }
            public MultiLanguageString ToolTipTextObject {
                get {
                    return _toolTipText;
                }
            }
            public void SetToolTipText(MultiLanguageString mls) {
                _toolTipText = mls;
            }

            public ToolTipType Type;
            /// <summary>
            /// Filled by Register from the id; interface entries leave it null.
            /// </summary>
            public string Subsystem;
            /// <summary>
            /// -1 means no id.
            /// </summary>
            public int HelpId = -1;
            /// <summary>
            /// Checked with IsAlive before each use of the supporter.
            /// </summary>
            public WeakReference Interface = null;
            public WeakReference Control = null;
            public HelpKeyModes F1Mode;
            public bool AutoRegister = false;

            public ToolTipEntry() {
            }
        }
        /// <summary>
        /// Pending interface registration, held only until HandleQueue processes it.
        /// </summary>
        private class IFQueueEntry {
            public object InterfaceSupporter;
            public object EventSupplier;
            public HelpKeyModes F1Mode;
            public bool AutoRegister = false;

            public IFQueueEntry(object IFSupporter, object Eventer) {
                InterfaceSupporter = IFSupporter;
                EventSupplier = Eventer;
            }
        }
        #endregion
        /// <summary>
        /// Lets HelpRequested re-enter itself on the control's thread through BeginInvoke.
        /// </summary>
        internal delegate void HelpRequested_Delegate(object sender, HelpEventArgs e);
    }
}
