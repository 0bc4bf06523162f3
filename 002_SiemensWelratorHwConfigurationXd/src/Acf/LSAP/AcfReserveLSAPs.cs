/*
 * Adds a property-page editor and a print section for reserving LSAP numbers 1 to 50 on a config
 * object. Outside a temporary context, InitAcf hooks EditInit and PrintInit into the edit and
 * print actions, and PrepareRemove unhooks them. Each edit builds a nested LSAPDialogController,
 * which creates one Boolean check-box adapter per LSAP, reads and writes reservation bits in the
 * long attribute "PcLsapsReserved", and disables check boxes for LSAPs that connections use or
 * that "PcLsapsForbidden" lists. The controller refreshes every adapter when connections are
 * linked to or unlinked from the object's nodes, or when a connection it watches changes. Printing
 * lists each LSAP as used by a named connection, reserved, or not reserved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.CommonServices;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.Umac.UI;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Automation.Utilities;
using UmacUI = Siemens.Automation.Umac.UI; 
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.LSAP
{
    /// <summary>
    /// Singleton component that wires the LSAP reservation page and print output into the config
    /// object's edit and print actions.
    /// </summary>
    [Acf("AcfReserveLSAPs", 0x0b, 0, 0, 0)]
    internal class AcfReserveLSAPs : AcfSingletonBase
    {

        #region Private consts
        // NOTE: Though not translatable, this value MUST BE UNIQUE within primary assembly.
        const String c_PcLsapPrintSection = "PcLsapPrintSection";
        // NOTE: Though not translatable, this value MUST BE UNIQUE within primary assembly.
        const string c_DialogId = "LSAP_Reserve_Dialog";
        #endregion

        /// <summary>
        /// Calls the base first, then registers EditInit under the "PropertyPage" edit key and
        /// PrintInit under the "Full" print key; PrepareRemove must unregister with exactly these
        /// keys.
        /// </summary>
        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);

            // no wiring up if in temporary context
            if (mgr.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                // Nothing is registered in a temporary context, which is why PrepareRemove skips
                // unregistering under the same condition.
                return;
            }

            mgr.ConfigObject.BaseActions.RegisterForEditAction(
                new string[] { "PropertyPage" }, EditInit
                );

            // register for printing action
            mgr.ConfigObject.BaseActions.RegisterForPrintAction(
                new String[] { "Full" }, PrintInit
                );
        }

        /// <summary>
        /// Mirrors InitAcf in reverse order: handlers are removed first and the base is cleaned up
        /// last.
        /// </summary>
        public override void PrepareRemove(IAcfManager mgr)
        {
            // no wiring down if in temporary context
            if (mgr.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }

            // A new delegate for the same static method compares equal to the one created from the
            // method group at registration, so it finds and removes that registration.
            mgr.ConfigObject.BaseActions.UnregisterForEditAction(
                  new string[] { "PropertyPage" }, new ActionInitEventHandler(EditInit)
                  );

            mgr.ConfigObject.BaseActions.UnregisterForPrintAction(
                new String[] { "Full" }, new ActionInitEventHandler(PrintInit)
                );
            base.PrepareRemove(mgr);
        }

        /// <summary>
        /// Defers the real work to EditPrepare, which runs at step 1000 of the edit action.
        /// </summary>
        private static void EditInit(object sender, ActionInitEventArgs args)
        {
            args.ActionManager.RegisterForStep(1000, EditPrepare);
        }

        /// <summary>
        /// A fresh controller is built for every edit action and initialized with the edit data.
        /// </summary>
        private static void EditPrepare(int step, IActionData data)
        {
            var editData = data as IEditActionData;
            var mc = CreateDialogController(data.CurrentObject.ConfigObject);
            mc.Initialize(editData);
        }

        /// <summary>
        /// Uses an empty prefix and the fixed dialog id, so every controller for this page shares
        /// one dialog identity.
        /// </summary>
        static private PropertyViewControllerBase CreateDialogController(IConfigObject configObject)
        {
            return new LSAPDialogController(configObject, String.Empty, c_DialogId);
        }

        /// <summary>
        /// Defers printing to PrintMain, which runs at step 5000 of the print action.
        /// </summary>
        private static void PrintInit(object sender, ActionInitEventArgs args)
        {
            args.ActionManager.RegisterForStep(5000, PrintMain);
        }

        /// <summary>
        /// Both casts are checked and throw InvalidCastException on mismatch. The section is looked
        /// up by its unique name and added only when absent, so a repeated call reuses the existing
        /// section instead of adding another.
        /// </summary>
        private static void PrintMain(int step, IActionData data)
        {
            IPrintActionData printData = data as IPrintActionData;
            if (printData == null)
            {
                throw new InvalidCastException("printData can't cast IActionData to IPrintActionData during print action!");
            }

            IPrintingSection printSection = printData.PrintingData.GetSection(c_PcLsapPrintSection);
            IActionDataPrintItem printItem = printData.FirstItem as IActionDataPrintItem;
            if (printItem == null)
            {
                throw new InvalidCastException("printItem can't cast IActionDataItem to IActionDataPrintItem during print action!");
            }

            if (printSection == null)
            {
                printSection = printData.PrintingData.AddSection(
                    c_PcLsapPrintSection,
                    PrintingResource.HEADING_ReservedLsaps,
                    300,
                    PrintingSectionStyle.PropertyCollectionSection,
                    Int32.MaxValue,
                    printItem
                    );
            }

            // Maps LSAP number to connection name. It is built once here so the loop does one
            // lookup per LSAP.
            IDictionary<int, string> connectionsReservingLsaps = LSAPDialogController.GetConnectionsReservingLsaps(data.CurrentObject);

            // Covers LSAPs 1 to 50, the same range as the dialog check boxes. Use by a connection
            // takes priority over the reservation bit. For example, if LSAP 7 is reserved and a
            // TCP connection named Conn1 has local LSAP 7, the row shows the used-by text followed
            // by " Conn1", not the reserved text.
            for (int i = 1; i < 51; ++i)
            {
                string lsapValue;
                if (connectionsReservingLsaps.Keys.Contains(i))
                {
                    lsapValue = PrintingResource.CELL_VALUE_UsedBy_Lsaps + " " + connectionsReservingLsaps[i];
                }
                else if (LSAPDialogController.IsLsapReserved(data.CurrentObject, i))
                {
                    lsapValue = PrintingResource.CELL_VALUE_Reserved_Lsaps;
                }
                else
                {
                    lsapValue = PrintingResource.CELL_VALUE_NotReserved_Lsaps;
                }
                // The row label is the LSAP label text followed by the number, for example the
                // label plus "12".
                string lsapName = PrintingResource.CELL_VALUE_LSAP_Lsaps + i.ToString();

                printSection.AddProperty(PlatformUtilities.GetRandomTempFilePath(), lsapName, lsapValue, null, i, false, Int32.MaxValue, printItem);
            }
        }

        /// <summary>
        /// Only hands the component info to the base class.
        /// </summary>
        public AcfReserveLSAPs(IAcfInfo info)
            : base(info)
        {
        }

        /// <summary>
        /// PropertyView Controller and target code
        /// </summary>
        internal class LSAPDialogController : PropertyViewControllerBase
        {

            #region Private consts

            private const String c_TreeMenuSectionId = "Sec_ReserveLSAPs";
            private const String c_PvcAccName = "ReserveLSAPs";
            private const String c_AnchorId = "LsapMenu_Anchor";
            /// <summary>
            /// Indexed directly by LSAP number, so entry 0 is unused and entries 1 to 50 are set
            /// once in the constructor.
            /// </summary>
            private readonly bool[] m_LsapForbidden;
            /// <summary>
            /// Holds the node most recently subscribed in the loop of OnDialogInitialized.
            /// </summary>
            private IConfigBase m_NodeObject;
            /// <summary>
            /// Every node subscribed in OnDialogInitialized, kept so OnDialogDestroy can detach the
            /// same handlers.
            /// </summary>
            private readonly List<IConfigBase> m_NodeObjects = new List<IConfigBase>();
            /// <summary>
            /// Connections whose ObjectChanged event carries Events_LinkObjectChanged: added on
            /// link creation, removed on link deletion, and all detached on destroy.
            /// </summary>
            private readonly List<IConfigObject> m_WatchedConnections = new List<IConfigObject>();
            // NOTE: Though not translatable, this value MUST BE UNIQUE within primary assembly.
            private const String c_TargetId = "LSAPReservTargetIds";
            /// <summary>
            /// Property names are this prefix plus the LSAP number, and the get, set and undo-text
            /// handlers recover the number by cutting off exactly this prefix's length.
            /// </summary>
            private const String s_LsapControlIdPrefix = "CheckBoxLsap";     // used to find all LSAP checkboxes by name, so *keep it here*

            #endregion

            /// <summary>
            /// Exposes the controller itself as the only client callback, keyed by c_TargetId.
            /// </summary>
            protected override IDictionary<string, object> GetClientCallbacks()
            {
                IDictionary<string, object> callbacks = new Dictionary<string, object>();
                callbacks.Add(c_TargetId, this);
                return callbacks;
            }

            /// <summary>
            /// Looks for nodes towards the device first and falls back to nodes towards the network
            /// only if none are found. If neither direction yields a node, no link events are
            /// subscribed.
            /// </summary>
            protected override void OnDialogInitialized()
            {
                base.OnDialogInitialized();

                // attach event handler after dialog is fully initialized
                // in Destroy its detached

                IConfigObjectCollection nodes = NavigationUtilities.GetNodes(
                    ConfigObject.ConfigObject,
                    (int)NodeDirectionFlags.TowardsDevice
                    );
                if ((nodes == null) || (nodes.Count == 0))
                {
                    nodes = NavigationUtilities.GetNodes(
                        ConfigObject.ConfigObject,
                        (int)NodeDirectionFlags.TowardsNetwork
                        );
                    if ((nodes == null) || (nodes.Count == 0))
                    {
                        return;
                    }
                }

                // Every node gets handlers and is remembered, so all of them are unsubscribed on
                // destroy.
                foreach (IConfigBase n in nodes)
                {
                    m_NodeObject = n;
                    m_NodeObjects.Add(n);
                    m_NodeObject.Events.LinkCreated += Events_LinkCreated;
                    m_NodeObject.Events.LinkDeleted += Events_LinkDeleted;
                }
            }

            /// <summary>
            /// Lets the base fill the container first, then adds the LSAP adapters. The cast gives
            /// null for other container types, and CreatePropertyAdapters then adds nothing but
            /// still refreshes.
            /// </summary>
            protected override void OnRequestPropertyPageContent(IAcfTreeEntry requestingTreeEntry, IConfigPropertyContainer propertyContainer)
            {
                base.OnRequestPropertyPageContent(requestingTreeEntry, propertyContainer as IConfigPropertyContainer);
                CreatePropertyAdapters(propertyContainer as ConfigPropertyContainer);
            }

            /// <summary>
            /// Detaches every handler this controller attached and empties both lists, so no node
            /// or connection keeps the controller alive through an event.
            /// </summary>
            protected override void OnDialogDestroy()
            {
                base.OnDialogDestroy();

                // Every subscribed node is detached here.
                foreach (IConfigBase n in m_NodeObjects)
                {
                    n.Events.LinkCreated -= Events_LinkCreated;
                    n.Events.LinkDeleted -= Events_LinkDeleted;
                }
                m_NodeObjects.Clear();
                foreach (IConfigObject conn in m_WatchedConnections)
                {
                    conn.Events.ObjectChanged -= Events_LinkObjectChanged;
                }
                m_WatchedConnections.Clear();
            }

            /// <summary>
            /// Only changes to "PcLsapsReserved" reach the base handler; all other attribute
            /// changes are ignored here. Unlike RefreshAllAdapters, this refreshes the displayed
            /// values without recomputing which check boxes are enabled.
            /// </summary>
            protected override void OnObjectChanged(ObjectChangedEventArgs args)
            {
                if (args != null && args.Attribute == "PcLsapsReserved")
                {
                    base.OnObjectChanged(args);
                    for (Int32 i = 1; i < 51; i++)
                    {
                        PropertyAdapterBase adapter = GetPropertyAdapter(i);
                        if (adapter != null)
                        {
                            adapter.Refresh(PropertyChangedReason.AttributeChanged, false);
                        }
                    }
                }
            }

            /// <summary>
            /// Supplies a tree node only for this controller's own anchor; any other anchor gets
            /// null.
            /// </summary>
            protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
            {
                base.FillNodeInfo(anchorId, parentNodeId, parentNodeText, parentNodeAccName);

                IRequestedNodeInfo nodeInfo = null;

                if (anchorId == c_AnchorId)
                {
                    nodeInfo = new RequestedNodeInfo(DialogResource.Heading_ReserveLSAP, c_PvcAccName, c_TreeMenuSectionId);}

                return nodeInfo;
            }

            /// <summary>
            /// Creates adapters named CheckBoxLsap1 through CheckBoxLsap50, each backed by the
            /// shared get and set handlers and the undo-text callback. The refresh at the end runs
            /// even when the container is null, and sets each adapter's enabled state from current
            /// connection use.
            /// </summary>
            protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
            {
                if (propertyContainer != null)
                {
                    for (Int32 lsap = 1; lsap < 51; lsap++)
                    {

                        PropertyAdapterBase adapter = CreateThinPropertyAdapter
                                (GetCheckBoxId(lsap), typeof(Boolean), GetHandlerLSAPCheckBox, SetHandlerLSAPCheckBox, null);

                        if (adapter != null)
                        {
                            adapter.DescriptionProvider = ReserveLSAPDescriptionProviderCallback;
                            propertyContainer.TryAddPropertyAdapter(adapter.PropertyName, adapter);
                        }
                    }
                }

                RefreshAllAdapters(ConfigObject);
            }

            #region private methods


            /// <summary>
            /// Parses "PcLsapsForbidden" as a comma-separated list and keeps only numbers from 1 to
            /// 50. For example, "3,x,60,12" marks 3 and 12 as forbidden. TreeAnchors is set to the
            /// single anchor that FillNodeInfo answers. The tip info resolved here is reused by
            /// every tooltip.
            /// </summary>
            public LSAPDialogController(IConfigObject configObject, string prefix, string dialogId) : base(configObject.ConfigObject, prefix, dialogId)
            {
                m_LsapForbidden = new bool[51];
                foreach (string lsapString in configObject.AttributeAccess.GetAnyAttribute<string>("PcLsapsForbidden", new AttributeAccessCode(), String.Empty).Split(','))
                {
                    int lsapNr;
                    if (int.TryParse(lsapString, out lsapNr) && 1 <= lsapNr && lsapNr <= 50)
                    {
                        m_LsapForbidden[lsapNr] = true;
                    }
                }
                var treeSectionsForLSAPReservation = new List<string>() { c_AnchorId };
                TreeAnchors = treeSectionsForLSAPReservation;

                m_InfoProvider.TryResolve("oh-hlp:CTSimNetPC/7260", null, out m_tipInfo);
            }

            /// <summary>
            /// Reacts only to links of the "Node2Conns" relation. The new connection is watched
            /// because its LSAP number can change after creation.
            /// </summary>
            private void Events_LinkCreated(object sender, ConfigObjectEventArgs e)
            {
                LinkCreatedEventArgs linkCreatedArgs = e as LinkCreatedEventArgs;
                if (linkCreatedArgs != null && linkCreatedArgs.Relation.Name.Equals("Node2Conns"))
                {
                    linkCreatedArgs.ConfigObject.Events.ObjectChanged += Events_LinkObjectChanged;
                    m_WatchedConnections.Add(linkCreatedArgs.ConfigObject);
                    // recalculate all LSAP states
                    RefreshAllAdapters(ConfigObject);
                }
            }

            /// <summary>
            /// Darf nicht entfernt werden. Hier wird auf Änderungen am Verbindungobjekt reagiert, wo sich die LSAP-Nr ändern kann.
            /// </summary>
            private void Events_LinkObjectChanged(object sender, ConfigObjectEventArgs e)
            {
                RefreshAllAdapters(ConfigObject);
            }

            /// <summary>
            /// Reverses Events_LinkCreated for "Node2Conns" links: stops watching the connection
            /// and recomputes which check boxes are enabled.
            /// </summary>
            private void Events_LinkDeleted(object sender, ConfigObjectEventArgs e)
            {
                LinkDeletedEventArgs linkCreatedArgs = e as LinkDeletedEventArgs;
                if (linkCreatedArgs != null && linkCreatedArgs.Relation.Name.Equals("Node2Conns"))
                {
                    linkCreatedArgs.ConfigObject.Events.ObjectChanged -= Events_LinkObjectChanged;
                    m_WatchedConnections.Remove(linkCreatedArgs.ConfigObject);
                    // recalculate all LSAP states
                    RefreshAllAdapters(ConfigObject);
                }
            }

            /// <summary>
            /// A check box is enabled only if its LSAP's bit is clear in the used-LSAP mask and the
            /// LSAP is not forbidden. For example, a used mask of 16 has bit 4 set (1L &lt;&lt; 4 =
            /// 16), so LSAP 4 is disabled and its display is refreshed.
            /// </summary>
            internal void RefreshAllAdapters(IConfigBase cfg)
            {
                long usedLsaps = AttributeUtilities.GetLsapsReserved(cfg.ConfigObject, AttributeUtilitiesReservedLsapType.UsedLsaps);
                for (Int32 i = 1; i <= 50; i++)
                {
                    PropertyAdapterBase adapter = GetPropertyAdapter(i);
                    if (adapter != null)
                    {
                        adapter.Enable = (usedLsaps & (1L << i)) == 0L && !m_LsapForbidden[i];
                        adapter.Refresh(PropertyChangedReason.AttributeChanged, false);
                    }
                }
            }

            /// <summary>
            /// Recovers the LSAP number from the property name. For example, "CheckBoxLsap17" minus
            /// its 12-character prefix gives "17", so the value is 17.
            /// </summary>
            internal Object GetHandlerLSAPCheckBox(PropertyAdapterBase info)
            {
                Int32 lsap = Convert.ToInt32(info.PropertyName.Substring(s_LsapControlIdPrefix.Length));

                return IsLsapReserved(ConfigObject, lsap);
            }

            /// <summary>
            /// Tests bit lsapNr of the reserved-LSAP mask. For example, LSAP 5 uses mask 32. The
            /// mask is read through AttributeUtilities, while SetLSAPReserved writes
            /// "PcLsapsReserved" directly.
            /// </summary>
            internal static bool IsLsapReserved(IConfigBase cp, int lsapNr)
            {
                long lsapMask = (1L << lsapNr);
                return ((AttributeUtilities.GetLsapsReserved(cp.ConfigObject, AttributeUtilitiesReservedLsapType.ReservedLsaps) & lsapMask) != 0);
            }

            /// <summary>
            /// Read-modify-write of the "PcLsapsReserved" bitmask that sets or clears a single bit.
            /// A null object or value does nothing, and a non-Boolean value makes the cast throw.
            /// For example, mask 4 (LSAP 2) with LSAP 3 set becomes 12, and clearing LSAP 2 then
            /// gives 8.
            /// </summary>
            internal static void SetLSAPReserved(IConfigBase cp, int lsap, object value)
            {
                if (cp != null && value != null)
                {
                    long mask = cp.AttributeAccess.GetAnyAttribute<long>("PcLsapsReserved", new AttributeAccessCode(), 0);
                    if ((Boolean)value)
                    {
                        mask |= 1L << lsap;
                    }
                    else
                    {
                        mask &= ~(1L << lsap);
                    }
                    cp.AttributeAccess.SetAnyAttribute<long>("PcLsapsReserved", mask);
                }
            }

            /// <summary>
            /// Same prefix stripping as the getter, then stores the check-box value as LSAP lsap's
            /// reservation bit.
            /// </summary>
            internal void SetHandlerLSAPCheckBox(PropertyAdapterBase info, Object value)
            {
                Int32 lsap = Convert.ToInt32(info.PropertyName.Substring(s_LsapControlIdPrefix.Length));

                SetLSAPReserved(ConfigObject, lsap, value);
            }

            /// <summary>
            /// Builds the undo text as the LSAP label, the number taken from the property name, a
            /// space, then the reserved or released text chosen by the command's "value" argument.
            /// For example, "CheckBoxLsap9" set to true gives the label, "9 ", and the reserved
            /// text. It throws if the command, its "value" argument or the adapter is missing, and
            /// sets no detailed description or tooltip.
            /// </summary>
            public void ReserveLSAPDescriptionProviderCallback(IPropertyAdapter adapter, ICommand command,
                out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
            {
                if (command == null)
                {
                    throw new ArgumentNullException("command");
                }
                if (command.Arguments["value"] == null)
                {
                    throw new InvalidOperationException("can't set undo text because action argumentes don't contain new data");
                }
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }

                // determine action name from command

                StringBuilder sb = new StringBuilder();
                sb.Append(DialogResource.UndoText_Lsap);
                sb.Append(adapter.PropertyName.Remove(0, s_LsapControlIdPrefix.Length));
                sb.Append(" ");
                sb.Append(Convert.ToBoolean(command.Arguments["value"])
                              ? DialogResource.UndoText_LsapReserved
                              : DialogResource.UndoText_LsapReleased);

                simpleDescription = sb.ToString();
                detailedDescription = null;
                tooltipText = null;
            }
            #region Tooltip-Erstellung / Tooltips

            /// <summary>
            /// Shared by all controllers, while m_tipInfo is resolved per controller in the
            /// constructor.
            /// </summary>
            private static readonly ITipInfoProvider m_InfoProvider = TipInfoProviderFactory.Create();
            private TipInfo m_tipInfo;


            /// <summary>
            /// Each control loaded on the page gets its own ToolTipInfo that raises
            /// OnToolTipRequest.
            /// </summary>
            public void ControlLoadedAtPropertyPage(Control control)
            {
                if (control == null)
                {
                    throw new ArgumentNullException("control");
                }

                var toolTipInfo = new ToolTipInfo();
                toolTipInfo.AutoConnect(control);
                toolTipInfo.ToolTipInfoRequest += OnToolTipRequest;
            }

            /// <summary>
            /// Takes the LSAP number from the trailing digits of the control's name, for example 23
            /// from a name ending in "Lsap23". The connection name is appended only when a
            /// connection uses that LSAP and has a non-empty name. The result is cascaded with the
            /// help tip resolved in the constructor.
            /// </summary>
            private void OnToolTipRequest(object sender, ToolTipInfoEventArgs e)
            {
                Control control = sender as Control;

                if (control != null)
                {
                    var t = new ToolTipInfo(string.Empty, string.Empty);

                    // Lsaps erfragen
                    IDictionary<int, String> lsaps = GetConnectionsReservingLsaps(ConfigObject);

                    // LSAP Target-Id = Control-Id in PA
                    int lsapNr = Convert.ToInt32(new string(control.Name.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray()));
                    StringBuilder sb = new StringBuilder();
                    sb.Append(DialogResource.Heading_ReserveLSAP);
                    string connectionName;
                    if (lsaps.TryGetValue(lsapNr, out connectionName) && !String.IsNullOrEmpty(connectionName))
                    {
                        sb.Append(DialogResource.Tooltip_LSAP_ConnectionName);
                        sb.Append(connectionName);
                    }

                    t.ToolTipStandardText = sb.ToString();
                    t.CascadedTipInfo = m_tipInfo;
                    e.ToolTipText = t.ToolTipStandardText;
                    e.FixedFormattedTipInfo = t.CascadedTipInfo;
                }
            }
            #endregion // Tooltip-Erstellung

            /// <summary>
            /// The number is appended without padding, for example 7 gives "CheckBoxLsap7", so
            /// stripping the prefix always yields the plain number again.
            /// </summary>
            private static string GetCheckBoxId(int lsap)
            {
                return new StringBuilder(s_LsapControlIdPrefix).Append(lsap).ToString();
            }

            /// <summary>
            /// Looks the adapter up by name through the controller's indexer; callers check for
            /// null.
            /// </summary>
            private PropertyAdapterBase GetPropertyAdapter(Int32 lsap)
            {
                return this[GetCheckBoxId(lsap)];
            }

            /// <summary>
            /// Scans the connections attached to the object and keeps only TCP and UDP connection
            /// points. A missing "ConnLocalLsap" reads as -1 and is skipped. Values 0 to 63 are
            /// kept, and when two connections share an LSAP the first one found keeps the entry.
            /// Callers only ask about LSAPs 1 to 50.
            /// </summary>
            internal static IDictionary<int, String> GetConnectionsReservingLsaps(IConfigBase configObject)
            {
                Dictionary<int, String> lsaps = new Dictionary<int, String>();
                foreach (IConfigObject otherConnPoint in GeneralUtilities.GetConnectionService(configObject.ConfigObject).ConnLinkModel.GetConnsFromCp(configObject.ConfigObject, null))
                {
                    var connPointType = AttributeUtilities.GetConnectionType(otherConnPoint);
                    if (connPointType == ConnPointType.TcpConnectionPoint || connPointType == ConnPointType.UdpConnectionPoint)
                    {
                        AttributeAccessCode aac = new AttributeAccessCode();
                        var lsap = otherConnPoint.AttributeAccess.GetAnyAttribute<Int32>("ConnLocalLsap", aac, -1);
                        if (lsap >= 0 && lsap < 64 && !lsaps.ContainsKey(lsap))
                        {
                            lsaps.Add(lsap, AttributeUtilities.GetName(otherConnPoint));
                        }
                    }
                }
                return lsaps;
            }
            #endregion
        }

    }
}
