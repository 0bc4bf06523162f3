/*
 * Extends the DevExpress toolbar form control so its title bar can host editors, drive tooltips
 * and refresh menu items. AddControl turns a spin-edit or combo-box repository item into a
 * ControlEditItem and replaces any existing item with the same internal name, keeping that item's
 * hint and snap-in type name. It then inserts the new link at the requested position and stamps
 * its ID, parent name and tooltip. ConnectToolBar looks up a command router and subscribes
 * UpdateUI to the synchronous update event; UpdateUI then refreshes the menu items among the title
 * links. WndProc shows tooltips for static items immediately, and ResetInternal rebuilds the title
 * links from saved XML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.Utils.Serializing;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout.Customization;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.ControlID;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

using DevExpress.XtraBars.ToolbarForm;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar
{
    public class ToolbarFormControlX : ToolbarFormControl
    {
        
        #region Fields

        protected ToolTip toolTip;

        protected IToolBarRenderer Renderer; // holds the renderer to be used for this toolbar form control

        /// <summary>
        /// Backs CaptionText, InternalName and ID alike, so setting any one of the three changes
        /// the other two.
        /// </summary>
        private string captionText; // used for internalName

        /// <summary>
        /// Fetched and cached by SubscribeForUpdateUI and cleared by UnSubscribeFromUpdateUI.
        /// </summary>
        IEvent synchronousUpdateUIEvent;

        /// <summary>
        /// Used by ResetInternal and IsTargetNode to pick child nodes out of saved layout XML;
        /// ResetInternal does nothing while it is null.
        /// </summary>
        protected XmlDataSupplier xmlSupplier;

        bool global;
// ReSharper restore InconsistentNaming

        // ReSharper restore InconsistentNaming

        bool mustLoadOwner;
        /// <summary>
        /// -1 means no custom dock position; the setters never store -1, so once a row or column is
        /// set it cannot return to -1 through them.
        /// </summary>
        int customDockRow = -1;
        int customDockCol = -1;

        /// <summary>
        /// Null until ConnectToolBar finds a router; while it is null, UpdateUI does nothing and
        /// ConnectToolBar keeps trying to connect.
        /// </summary>
        ICommandRouter commandRouter = null;

        string snapInTypeName = string.Empty;  // the type name of the snapin that defined this fixed control (for model-data environment editors)
        Type snapInType = null;  // the type of the snapin that defined this fixed control

        // Service visibility
        protected CustomVisibleStates customVisibleState = CustomVisibleStates.Service;
        /// <summary>
        /// The state that ResetDefaultCustomVisibleState copies back into customVisibleState.
        /// </summary>
        protected CustomVisibleStates defaultCustomVisibleState = CustomVisibleStates.Service;

        /// <summary>
        /// When true, every write to CustomVisibleState is also copied into
        /// DefaultCustomVisibleState.
        /// </summary>
        bool allowChangeOfDefaults = false;

        #endregion

        #region constructor

        public ToolbarFormControlX() : base()
        {
            // A tooltip controller is created only if none exists yet. It registers this control
            // as a client and is handed to the Manager, so ToolTipControllerX, which casts the
            // Manager's controller, finds it.
            if (ToolTipController == null)
            {
                ToolTipController = new Startup.Common.UI.Controls.ToolTipControllerX();
                ToolTipController.AddClientControl(this);
                Manager.ToolTipController = ToolTipController;
            }
        }

        #endregion

        #region properties

        // ReSharper disable InconsistentNaming
        /// <summary>Whether clicks on the static items of the title bar (the project's name) are handled.</summary>
        public bool HandleBarStaticItemClicks { get; set; } = true;

        [XtraSerializableProperty]
        public bool Global
        {
            get { return global; }
            set
            {
                if (value != global)
                {
                    global = value;
                }
            }
        }

        [XtraSerializableProperty]
        public bool MustLoadOwner
        {
            get { return mustLoadOwner; }
            set
            {
                if (value != mustLoadOwner)
                {
                    mustLoadOwner = value;
                }
            }
        }

        [Localizable(true)]
        public string CaptionText
        {
            get { return captionText; }
            set { captionText = value; }
        }

        public ToolTip ToolTip
        {
            get { return toolTip; } 
        }

        [XtraSerializableProperty]
        public string InternalName
        {
            get { return CaptionText; }
            set
            {
                if (CaptionText != value)
                {
                    CaptionText = value;
                }
            }
        }
        
        public int CustomDockRow
        {
            get { return customDockRow; }
            set
            {
                // Example: after setting 3, writing -1 leaves 3, and writing 3 again is ignored as
                // unchanged.
                if (value != customDockRow && value != -1)
                {
                    customDockRow = value;
                }
            }
        }

        public int CustomDockCol
        {
            get { return customDockCol; }
            set
            {
                if (value != customDockCol && value != -1)
                {
                    customDockCol = value;
                }
            }
        }

// ReSharper disable InconsistentNaming
        public override BarManager Manager
        // ReSharper restore InconsistentNaming
        {
            get { return base.Manager; }
            set { base.Manager = value; }

        }

        // ReSharper disable InconsistentNaming
        internal Startup.Common.UI.Controls.ToolTipControllerX ToolTipControllerX
        {
            // Returns null if the Manager's controller is not a ToolTipControllerX.
            get { return Manager.ToolTipController as Startup.Common.UI.Controls.ToolTipControllerX; }
        }
       
        #endregion

        #region public methods
      
// ReSharper restore InconsistentNaming

        // ReSharper disable InconsistentNaming
        public void UpdateUI()
        {
            // Nothing is refreshed while the UI freeze is active. Nothing is refreshed either
            // while the control is hidden or before ConnectToolBar has found a command router.
            if (UIFreezeHandler.IsUIFreezeActive) return;

            if (Visible && commandRouter != null)
            {
                CheckOwnerState();
                bool retryUpdateUI = false;
                do
                {
                    try
                    {
                        // Only MenuItemX and SubMenuItemX items are refreshed here; other title
                        // items are left as they are.
                        foreach (BarItemLink link in TitleItemLinks)
                        {
                            // Special cases for In Plant update UI on MenuItem and SubMenuItem
                            // Standard UpdateUI did not get called for these types of BarLinks
                            if(link.Item is MenuItemX){
                                ((MenuItemX)link.Item).UpdateUI();
                            } else if(link.Item is SubMenuItemX){
                                ((SubMenuItemX)link.Item).UpdateUI();
                            }
                        }
                        retryUpdateUI = false;
                    }
                    catch (InvalidOperationException)
                    {
                        // An InvalidOperationException, such as the one raised when the link
                        // collection changes during enumeration, restarts the pass from the first
                        // link until a pass completes without one.
                        retryUpdateUI = true;
                    }
                } while (retryUpdateUI);
            }
        }
// ReSharper restore InconsistentNaming

        // ReSharper disable InconsistentNaming
        public void ConnectToolBar(IContext commandContext)
        {
            // Once commandRouter is set, later calls change nothing. With a null context the
            // router stays null, yet the subscription is still made, and a later call subscribes
            // again without adding a second handler.
            if (commandRouter == null)
            {
                if (commandContext != null)
                {
                    commandRouter = commandContext.GetService(typeof(ICommandRouter)) as ICommandRouter;
                }

                SubscribeForUpdateUI();
            }

        }
// ReSharper restore InconsistentNaming

        // ReSharper disable InconsistentNaming
        public void UpdateUI(object sender, EventArgs args)
        {

            // Event-handler entry point: it refreshes only when the manager's form exists and is
            // visible and this control is visible, then applies the checks in UpdateUI().
            if (Manager != null
                && Manager.Form != null
                && Manager.Form.Visible
                && Visible)
            {
                UpdateUI();
            }
        }
// ReSharper restore InconsistentNaming

        // ReSharper disable InconsistentNaming
        public void AssignRepositoryItemComboBox(RepositoryItemComboBoxX comboBox, BarEditItem editItem)
        {
            // A width under 5 is treated as unset and replaced by the combo box's own width; for
            // example, 0 becomes comboBox.Width, while 80 stays 80.
            if (editItem.Width < 5)
            {
                editItem.Width = comboBox.Width;
            }

            editItem.Edit = comboBox;
            // The link runs both ways: the bar item shows the combo box, and the combo box keeps a
            // reference to its bar item.
            comboBox.EditItem = editItem;
        }
// ReSharper restore InconsistentNaming

        // ReSharper disable InconsistentNaming
        public void AssignRepositoryItemSpinEdit(RepositoryItemSpinEditX spinEdit, BarEditItem editItem)
        {
        // ReSharper restore InconsistentNaming
            editItem.Edit = spinEdit;
            // Starts the spin editor at its minimum value.
            editItem.EditValue = spinEdit.MinValue;
        }

        [XtraSerializableProperty]
        public CustomVisibleStates CustomVisibleState
        {
            get
            {
                return customVisibleState;
            }
            set
            {
                if (value != customVisibleState)
                {
                    customVisibleState = value;
                }
                // Runs even when the value is unchanged, so with AllowChangeOfDefaults set the
                // default always follows the current state.
                if (allowChangeOfDefaults)
                {
                    DefaultCustomVisibleState = value;
                }
            }
        }

        [XtraSerializableProperty]
        public CustomVisibleStates DefaultCustomVisibleState
        {
            get
            {
                return defaultCustomVisibleState;
            }
            set
            {
                if (value != defaultCustomVisibleState)
                {
                    defaultCustomVisibleState = value;
                }
            }
        }

        public bool AllowChangeOfDefaults
        {
            get { return allowChangeOfDefaults; }
            set { allowChangeOfDefaults = value; }
        }

        public void ResetDefaultCustomVisibleState()
        {
            // Copies the default into the current state; DefaultCustomVisibleState itself is not
            // changed.
            customVisibleState = defaultCustomVisibleState;
        }

        // ReSharper disable InconsistentNaming
        public string ID
        {
            // Same backing text as InternalName and CaptionText.
            get{ return CaptionText; }
            set{ if (CaptionText != value) CaptionText = value;}
        }
// ReSharper restore InconsistentNaming

        public ResourceType Type
        {
            get { return ResourceType.ToolBar; }
        }

        public void Release()
        {

        }

        public Type SnapInType
        {
            get { return snapInType; }
            set
            {
                if (snapInType != value) snapInType = value;
            }
        }

        public IResource AddControl(object c, string internalName, Type t)
        {
            string snapInTypeName = string.Empty;
            if (null != t)
            {
                snapInTypeName = t.FullName;
            }
            // Passes the type's full name, or an empty string for a null type, with position 1000,
            // which appends the item whenever the bar holds 1000 or fewer links. This resolves to
            // the string overload, so an empty name overwrites any snap-in type name carried over
            // from a replaced item.
            return AddControl(c, 1000, internalName, snapInTypeName);
        }
        // ReSharper disable InconsistentNaming
        public IResource AddControl(object c, int position, string internalName, Type snapInType)
        // ReSharper restore InconsistentNaming
        {
            // The private overload returns a ControlEditItem or null, so the cast only narrows the
            // result; null means the object was not a supported editor.
            IResource r = AddControl(c, position, internalName) as ControlEditItem;
            if (r != null)
            {
                // With a null type, the snap-in type name carried over from a replaced item with
                // the same ID is kept, unlike the string overload, which always overwrites it.
                if (null != snapInType)
                {
                    ((ControlEditItem)r).SnapInTypeName = snapInType.FullName;
                }
            }

            return r;
        }

        public IResource AddControl(object c, int position, string internalName, string snapInTypeName)
        {
            IResource r = AddControl(c, position, internalName) as ControlEditItem;
            if (r != null)
            {
                ((ControlEditItem)r).SnapInTypeName = snapInTypeName;
            }
            return r;
        }

        public void RemoveControl(string internalName)
        {
            
            // Matching items are not taken out of the bar: every item with this ID that has an
            // editor is only disabled, and items without an editor are left untouched.
            foreach (BarItemLink link in TitleItemLinks)
            {
                if (link.Item is IButtonEditorResource && ((IButtonEditorResource)link.Item).ID == internalName)
                {
                    BarEditItem ei = ((BarEditItem)link.Item);
                    if (ei.Edit != null)
                    {
                        ei.Enabled = false;
                    }
                }
            }
        }
        #endregion

        [XtraSerializableProperty]
        public string SnapInTypeName
        {
            get { return snapInTypeName; }
            set
            {
                if (value != snapInTypeName)
                {
                    snapInTypeName = value;
                }
            }
        }

        public IButtonEditorResource GetEditor(string Id)
        {
            // Returns the first edit-item link whose item has the given ID, or null if none
            // matches.
            foreach (BarItemLink link in TitleItemLinks)
            {
                if (link is BarEditItemLink && link.Item is IButtonEditorResource)
                {
                    if (((IButtonEditorResource)link.Item).ID==Id)
                    {
                        return link.Item as IButtonEditorResource;
                    }
                }
            }
            return null;
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
			// For this message the cursor position is hit-tested against the bar, so tooltips
			// follow the mouse over static title items.
			if (m.Msg == 0x0084)
			{
				Point p = PointToClient(System.Windows.Forms.Cursor.Position);
                ToolbarControlHitInfo hi = ViewInfo.CalcHitInfo(p);
				  
				  BarStaticItemLink link = hi.ItemLink as BarStaticItemLink;
				  if (link != null && hi.ItemLink.Item is BarStaticItem)
				  {              
					  // GetToolTipInfo is not public on the link, so it is found and called by
					  // reflection with the client point. Its result is marked immediate and
					  // activated only when it differs from the active tooltip, so a tip already
					  // shown is not reset.
					  MethodInfo getToolTipInfo = link.GetType().GetMethod("GetToolTipInfo", BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(Point) }, null);
					  DevExpress.Utils.ToolTipControlInfo toolTipInfo = getToolTipInfo.Invoke(link, new Object[] {p}) as DevExpress.Utils.ToolTipControlInfo;

                      if (toolTipInfo != null && ToolTipControllerX.ActiveObjectInfo != toolTipInfo)
					  {
						  toolTipInfo.ImmediateToolTip = true;
                          ToolTipControllerX.SetActiveObjectInfo(this, toolTipInfo);
					  }
				  }
				  else
				  {
                      // Outside a static item, any active tooltip is cleared and the hint is
                      // hidden.
                      if (ToolTipControllerX.ActiveObjectInfo != null) ToolTipControllerX.SetActiveObjectInfo(null, null);
                      ToolTipControllerX.HideUtahHintCore();
				  }
			}
			// The message always continues to the base handler, so its normal processing is kept.
			base.WndProc(ref m);
		}

        // ReSharper restore InconsistentNaming

        // ReSharper disable InconsistentNaming
        protected virtual void ResetInternal(ToolbarFormControlX bar, XmlNode node)
        {
            // With no XML supplier nothing is reset; with no ItemLinks node the existing links are
            // kept.
            if (xmlSupplier != null)
            {
                XmlNode itemLinksNode = xmlSupplier.ExtractNodeFromNode(node, "ItemLinks");
                if (itemLinksNode != null)
                {
                    // The links are cleared first, then rebuilt in document order from each
                    // child's ItemInternalName; names without a matching manager item are dropped.
                    bar.TitleItemLinks.Clear();
                    foreach (XmlNode n in itemLinksNode.ChildNodes)
                    {
                        XmlNode nn = xmlSupplier.ExtractNodeFromNode(n, "ItemInternalName");
                        if (nn != null)
                        {
                            AddLinkToBar(bar, nn.InnerText);
                        }
                    }
                }
            }

        }
        // ReSharper restore InconsistentNaming

        protected void AddLinkToBar(ToolbarFormControlX bar, string internalName)
        {
            // Links the first manager item whose Name equals the internal name, compared
            // case-sensitively; nothing is added when none matches.
            foreach (BarItem i in Manager.Items)
            {
                if (i.Name.Equals(internalName))
                {
                    bar.TitleItemLinks.Add(i);
                    return;
                }
            }
        }

        // ReSharper disable InconsistentNaming
        protected bool IsTargetNode(XmlNode node, string internalName)
        {
            if (node != null)
            {
                // True only when the node has an InternalName child whose text exactly equals the
                // given name; a null node gives false.
                XmlNode internalNameNode = xmlSupplier.ExtractNodeFromNode(node, "InternalName");
                if (internalNameNode != null && internalNameNode.InnerText == internalName)
                {
                    return true;
                }
            }
            return false;
        }

        // ReSharper restore InconsistentNaming
        #region private methods

        void CheckOwnerState()
        {

        }

        void SubscribeForUpdateUI()
        {
            // The event is fetched once and cached; removing the handler before adding it keeps
            // repeated calls from subscribing twice.
            if (synchronousUpdateUIEvent == null)
            {
                synchronousUpdateUIEvent = UIFreezeHandler.SynchronousUpdateUIEvent;
            }
            if (synchronousUpdateUIEvent != null)
            {
                synchronousUpdateUIEvent.Targets -= new EventHandler(UpdateUI);
                synchronousUpdateUIEvent.Targets += new EventHandler(UpdateUI);
            }
        }

        void UnSubscribeFromUpdateUI()
        {
            if (synchronousUpdateUIEvent != null)
            {
                synchronousUpdateUIEvent.Targets -= new EventHandler(UpdateUI);
                
            }
            // Clearing the router as well makes UpdateUI do nothing and lets a later
            // ConnectToolBar connect and subscribe again.
            synchronousUpdateUIEvent = null;
            commandRouter = null;
        }

        IResource AddControl(object c, int position, string controlInternalName)
        {
            // A negative position means append: 1000 puts the item at the end unless the bar holds
            // more than 1000 links.
            if (position < 0)
            {
                position = 1000;
            }
            string snapInTypeName = string.Empty;
            ControlEditItem editItem = DispatchControl(c);
            if (editItem != null)
            {
                // The old item with the same ID is removed before inserting, so the position is
                // counted without it, and its hint and snap-in type name pass to the new item.
                // Example: links A, B, X, C with X re-added at 2 become A, B, C, then A, B, X', C.
                string ttt = RemoveControlInternal(controlInternalName, ref snapInTypeName);
                AddEditItem(editItem, position);
                editItem.ID = controlInternalName;
                editItem.ParentInternalName = CaptionText;
                editItem.ToolTipText = ttt;
                editItem.SnapInTypeName = snapInTypeName;
                editItem.AccessibleName = controlInternalName;

            }

            return editItem;
        }

        ControlEditItem DispatchControl(object c)
        {
            ControlEditItem editItem = null;
            if (c != null)
            {
                editItem = new ControlEditItem();
                editItem.Manager = this.Manager;

                RepositoryItemSpinEditX spin = c as RepositoryItemSpinEditX;
                RepositoryItemComboBoxX combo = c as RepositoryItemComboBoxX;

                // Only spin edits and combo boxes are accepted. The editor is attached before
                // EditorType is set, so that setter only records the type name and builds nothing.
                if (spin != null)
                {
                    AssignRepositoryItemSpinEdit(spin, editItem);
                    editItem.EditorType = typeof(RepositoryItemSpinEditX).Name;
                }
                else if (combo != null)
                {
                    AssignRepositoryItemComboBox(combo, editItem);
                    combo.EditorResource = editItem;
                    editItem.EditorType = typeof(RepositoryItemComboBoxX).Name;
                }
                else
                {
                    // Any other object leaves an unused item, which is disposed; the caller then
                    // gets null and the bar is left unchanged.
                    editItem.Dispose();
                    editItem = null;
                }
            }
            return editItem;
        }

        BarItemLink GetBarItemLink(object o, int position)
        {
            BarItemLink link = null;
            if (TitleItemLinks != null)
            {
                int count = TitleItemLinks.Count;
                // A link exists only when position is less than the count. Example: with 3 links,
                // position 2 returns the third link and the new item goes in at its place, while
                // position 3 returns null and the item is appended.
                if (position + 1 <= count)
                {
                    link = TitleItemLinks[position];
                }
            }
            return link;
        }

        void AddEditItem(BarEditItem item, int position)
        {
            BarItemLink link = GetBarItemLink(this, position);
            if (link != null)
            {
                TitleItemLinks.Insert(link, item);
            }
            else
            {
                TitleItemLinks.Add(item);
            }
        }

        // ReSharper disable InconsistentNaming
        string RemoveControlInternal(string internalName, ref string snapInTypeName)
        {
            BarItemLink linkToRemove = null;
            string result = string.Empty;
            foreach (BarItemLink link in TitleItemLinks)
            {
                // Only the first matching item with an editor is taken: its hint and snap-in type
                // name are returned, its repository item is disposed, and it is removed from the
                // manager with its links cleared.
                if (link.Item is IButtonEditorResource && ((IButtonEditorResource)link.Item).ID == internalName)
                {
                    BarEditItem ei = ((BarEditItem)link.Item);
                    if (ei.Edit != null)
                    {
                        linkToRemove = link;
                        BarItem bi = link.Item;

                        result = linkToRemove.Item.Hint;
                        snapInTypeName = ((ControlEditItem)link.Item).SnapInTypeName;

                        ei.Edit.Dispose();
                        Manager.Items.Remove(link.Item);
                        bi.Links.Clear();
                        break;
                    }
                }
            }
            // The link is disposed only after the loop has ended. With no match, the result stays
            // empty and snapInTypeName keeps the caller's value.
            if (linkToRemove != null)
            {
                linkToRemove.Dispose();
                linkToRemove = null;
            }
            return result;
        }
        // ReSharper restore InconsistentNaming

        XmlNode SettingsForThisInternalName(string internalName, XmlNodeList linksNodeList)
        {
            foreach (XmlNode node in linksNodeList)
            {
                // Returns the first node in the list that names this item, or null.
                if (IsTargetNode(node, internalName)) return node;
            }

            return null;
        }

        void FullyRemoveBar(ToolbarFormControlX bar)
        {
            // Clears the bar's links before disposing it.
            bar.TitleItemLinks.Clear();
            bar.Dispose();
            bar = null;
        }

        #endregion

    }
}
