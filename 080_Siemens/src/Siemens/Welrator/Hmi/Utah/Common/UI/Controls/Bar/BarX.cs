using System;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel;

using DevExpress.XtraBars;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Common.Base.TypeConverters;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

using DevExpress.Utils.Serializing;

using ResourceManager = System.Resources.ResourceManager;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar
{
    /// 
    /// <remarks>
    /// This class provides some supports for working with UTAH resource classes.
    /// 
    /// </remarks>
    public class BarX : DevExpress.XtraBars.Bar, IToolBarResource
    {
        #region protected members
        /// <summary>
        /// Only read through the ToolTip property; this class never assigns it.
        /// </summary>
        protected ToolTip toolTip;
        /// <summary>
        /// renderer for this bar
        /// </summary>
        protected IToolBarRenderer Renderer;

        #endregion

        #region private members
        private readonly IResourceGenerator toolbarGenerator;

        private string captionText;
        private IEvent synchronousUpdateUIEvent;
        protected XmlDataSupplier xmlSupplier = null;

        private bool global;
        private ICommandRouter commandRouter;

        private IBarManagerCreator barManagerCreator;
        private IBarManagerCreator BarManagerCreator
        {
            get
            {
                if (barManagerCreator == null)
                {
                    // Looked up once from the snap-in context and cached; if the context is
                    // missing the lookup is retried on the next access.
                    barManagerCreator = UtahApplication.SnapinContext?.GetService(typeof(IBarManagerCreator)) as IBarManagerCreator;
                }
                return barManagerCreator;
            }
        }

        // !!! the underlying data object!!!
        private string snapInTypeName = string.Empty;

        /// <summary>
        /// determine the visibility of control
        /// </summary>
        protected CustomVisibleStates customVisibleState = CustomVisibleStates.VisibleLight;

        #endregion

        #region construction

        /// <summary>
        /// constructs the menubar using the default manager and the well-kwon image list.
        /// </summary>
        public BarX()
            : base()
        {
            DockStyle = BarDockStyle.Top;
        }

        /// <summary>
        /// constructs the menubar using the suplied manager and the well-kwon image list.
        /// </summary>
        /// <param name="manager">the manager.</param>
        public BarX(BarManagerX manager)
            : base(manager)
        {
            DockStyle = BarDockStyle.Top;
            CanDockStyle = BarCanDockStyle.Left | BarCanDockStyle.Right | BarCanDockStyle.Top;

        }

        /// <summary>
        /// constructs the menubar using the suplied manager, resource generator, text generator and image resizer.
        /// </summary>
        /// <param name="manager">the manager.</param>
        /// <param name="menuGenerator">the resource generator used to be sent for every menuitem created by this object.</param>
        public BarX(BarManagerX manager, IResourceGenerator toolbarGenerator)
            : this(manager)
        {
            this.toolbarGenerator = toolbarGenerator;
        }

        #endregion construction

        protected override void OnVisibleChanged(bool prevValue)
        {
            // A passive snap-in service is started before the bar changes visibility, so its
            // commands exist when the items are refreshed below.
            if (UtahApplication.GetServiceLoadState(SnapInTypeName, out _) == ServiceLoadStates.Passive)
            {
                UtahApplication.EnsureServiceStarted(SnapInTypeName);
            }
            // The visibility change is wrapped in a manager update so the layout is rebuilt once,
            // and item states are refreshed after it.
            Manager.BeginUpdate();

            base.OnVisibleChanged(prevValue);

            Manager.EndUpdate();

            UpdateUI();
        }

        #region public properties/methods

        /// <summary>
        /// Gets or sets a value indicating whether delete via context menu is allowed.
        /// </summary>
        /// 
        /// <value><c>true</c> if [allow delete]; otherwise, <c>false</c>.</value>
        [XtraSerializableProperty]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool AllowDelete
        {

            get
            {
                return OptionsBar.AllowDelete;
            }
            set
            {
                OptionsBar.AllowDelete = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the new button should belong to the Global Toolbar.
        /// </summary>
        [XtraSerializableProperty]
        public bool Global
        {
            get { return global; }
            // The value comes only from serialization or callers; nothing in this class reads it.
            set { if (value != global) global = value; }
        }

        [Localizable(true)]
        public string CaptionText
        {
            get { return captionText; }
            set { captionText = value; }
        }

        public ToolTip ToolTip
        {
            get
            {
                return toolTip;
            }
        }

        /// <summary>
        /// Gets or sets the internal name.
        /// </summary>
        /// 
        /// <value>The internal name.</value>
        [XtraSerializableProperty]
        public string InternalName
        {
            get { return BarName; }
            set
            {
                if (BarName != value)
                    BarName = value;
            }
        }

        public void UpdateUI()
        {
            // While the UI freeze is active no item states are refreshed at all; later calls to
            // UpdateUI are needed to catch up.
            if (UIFreezeHandler.IsUIFreezeActive)
            {
                return; // no UI updates
            }
            if (VisibleState)
            {
                // Item states are refreshed only after ConnectToolBar has found a command router,
                // and only while the bar is visible.
                if (commandRouter != null)
                {
                    bool ready;
                    do
                    {
                        try
                        {
                            foreach (BarItemLink bil in ItemLinks)
                            {
                                if (bil.Item is MenuItemX)
                                {
                                    ((MenuItemX)bil.Item).UpdateUI();
                                }
                                else if (bil.Item is SubMenuItemX)
                                {
                                    ((SubMenuItemX)bil.Item).UpdateUI();
                                }
                            }
                            // The flag is named backwards: false ends the loop after a full pass,
                            // true repeats it after the link collection changed during the walk.
                            ready = false;
                        }
                        catch (System.InvalidOperationException)
                        {
                            // sometimes ItemLinks got modified while enumerating; retry
                            // the retry should only very rarely be required
                            ready = true;
                        }
                    } while (ready == true);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (synchronousUpdateUIEvent != null)
                {
                    // The update event holds a delegate to this bar; detaching here keeps it from
                    // being called after disposal.
                    UnSubscribeFromUpdateUI();
                }
            }

            base.Dispose(disposing);
        }

        protected override void CreateQuickCustomizationLinksCore(BarSubItem item, bool addCustomizeButton)
        {
            if (item == null)
            {
                return;
            }
            // The quick-customization menu gets one submenu captioned with this bar's text,
            // holding one entry per current link.
            BarSubItem subitem = new BarSubItem(Manager, "");
            subitem.Caption = this.Text;

            foreach (BarItemLink newlink in ItemLinks)
            {
                subitem.AddItem(CreateQMenuItem(this, newlink, newlink.Caption));
            }

            item.AddItem(subitem);
        }

        public void ConnectToolBar(IContext commandContext)
        {
            if (commandRouter == null)
            {
                if (commandContext != null)
                {
                    commandRouter = commandContext.GetService(typeof(ICommandRouter)) as ICommandRouter;
                }

                // Subscription happens once, on the first call, even when no command router was
                // found; UpdateUI then returns early until a router exists.
                if (synchronousUpdateUIEvent == null)
                {
                    SubscribeForUpdateUI();
                }
            }
        }
        public void UpdateUI(object sender, EventArgs args)
        {
            // The event-driven refresh skips bars whose form is missing or hidden.
            if (Manager != null && Manager.Form != null && Manager.Form.Visible)
            {
                if (VisibleState)
                {
                    UpdateUI();
                }
            }
        }

        public void AssignRepositoryItemComboBox(RepositoryItemComboBoxX comboBox, BarEditItem editItem)
        {
            // A width under 5 is taken as unset, so the combo box width is used instead.
            if (editItem.Width < 5)
            {
                editItem.Width = comboBox.Width;
            }
            editItem.Edit = comboBox;
            comboBox.EditItem = editItem;
        }

        public void AssignRepositoryItemSpinEdit(RepositoryItemSpinEditX spinEdit, BarEditItem editItem)
        {
            editItem.Edit = spinEdit;
            // The spin editor starts at its minimum value, and an extra editor button is appended
            // on every assignment.
            editItem.EditValue = spinEdit.MinValue;
            spinEdit.Buttons.Add(new DevExpress.XtraEditors.Controls.EditorButton());
        }

        public void SetText(ResourceManager resM)
        {
            if (resM != null)
            {
                // The caption is looked up under the key made from BarName plus ".Text"; a missing
                // key gives null text.
                this.Text = resM.GetString(BarName + ".Text");
            }
        }
        #endregion public properties/methods

        #region IResource members

        /// <summary>
        /// Gets and sets an information if the bar should be visible or not.
        /// </summary>
        [XtraSerializableProperty]
        public CustomVisibleStates CustomVisibleState
        {
            get { return customVisibleState; }
            set { customVisibleState = value; }
        }

        /// <summary>
        /// Get and Set a Id property.
        /// </summary>
        public string ID
        {
            get { return BarName; }
            set
            {
                if (BarName != value)
                    BarName = value;
            }
        }

        /// <summary>
        /// Determine the type of the object
        /// </summary>
        public ResourceType Type
        {
            get { return ResourceType.Bar; }
        }

        /// <summary>
        /// Get and Set a boolean property that determine the state of the resource
        /// </summary>
        public bool Enabled
        {
            get { return true; }
            // The setter ignores the value; the bar always reports itself as enabled.
            set { }
        }

        /// <summary>
        /// Release the resource of the object
        /// </summary>
        public void Release()
        {
        }

        #endregion IResource members

        //************ Implementation of the ICustomResource Interface ********************

        #region ICustomResource members
        public Type SnapInType
        {
            get { return TypeResolver.Resolve(SnapInTypeName); }
            set
            {
                if (null != value)
                    SnapInTypeName = value.FullName;
                else
                    SnapInTypeName = string.Empty;
            }
        }

        /// <summary>
        /// command interface internal name
        /// </summary>
        [XtraSerializableProperty]
        public string SnapInTypeName
        {
            get { return snapInTypeName; }
            set
            {
                if (value != snapInTypeName)
                    snapInTypeName = value;
            }
        }

        public bool VisibleState
        {
            get { return Visible; }
            set { if (Visible != value) Visible = value; }
        }
        #endregion ICustomResource members

        public IResource AddControl(object c, string internalName, Type t, int barId)
        {
            // set control type information before it will be shown
            string curSnapinTypeName = string.Empty;
            if (t != null)
            {
                curSnapinTypeName = t.FullName;
            }
            // 1000 is used as the position, so GetBarItemLink finds no link there on any bar with
            // 1000 links or fewer and the item is appended at the end.
            return AddControl(c, 1000, internalName, curSnapinTypeName, barId);
        }


        public IResource AddControl(object c, int position, string internalName, Type snapInType, int barId)
        {
            // set control type information before it will be shown
            ControlEditItem editor = AddControl(c, position, internalName, barId) as ControlEditItem;
            if (editor != null && null != snapInType)
            {
                editor.SnapInTypeName = snapInType.FullName;
            }

            return editor;
        }

        public IResource AddControl(object c, int position, string internalName, string snapInTypeName, int barId)
        {
            // set control type information before it will be shown
            ControlEditItem editor = AddControl(c, position, internalName, barId) as ControlEditItem;
            if (editor != null)
            {
                editor.SnapInTypeName = snapInTypeName;
            }

            return editor;
        }

        public void RemoveControl(string internalName)
        {
            foreach (BarItemLink bl in ItemLinks)
            {
                // Matching items are only disabled, not removed; removal is done by
                // RemoveControlInternal.
                if (bl.Item is IButtonEditorResource && ((IButtonEditorResource)bl.Item).ID == internalName
                    && ((BarEditItem)bl.Item).Edit != null)
                {
                    bl.Item.Enabled = false;
                }
            }
        }

        public IButtonEditorResource GetEditor(string Id)
        {
            foreach (BarItemLink bl in ItemLinks)
            {
                if (bl is BarEditItemLink && bl.Item is IButtonEditorResource && ((IButtonEditorResource)bl.Item).ID == Id)
                {
                    return bl.Item as IButtonEditorResource;
                }
            }
            return null;
        }

        #region Event-Subscriber
        private void SubscribeForUpdateUI()
        {
            if (synchronousUpdateUIEvent == null)
            {
                synchronousUpdateUIEvent = UIFreezeHandler.SynchronousUpdateUIEvent;
            }
            if (synchronousUpdateUIEvent != null)
            {
                // if a user click the UpdateUI button at toolbar this event is fired
                synchronousUpdateUIEvent.Targets += new EventHandler(UpdateUI);
            }
        }
        private void UnSubscribeFromUpdateUI()
        {
            if (synchronousUpdateUIEvent != null)
            {
                synchronousUpdateUIEvent.Targets -= new EventHandler(UpdateUI);
            }

            synchronousUpdateUIEvent = null;
            commandRouter = null;
        }
        #endregion

        protected void AddLinkToBar(BarX bar, string internalName)
        {
            foreach (BarItem item in Manager.Items)
            {
                if (item.Name.Equals(internalName))
                {
                    bar.AddItem(item);
                    return;
                }
            }
        }

        protected bool IsTargetNode(XmlNode node, string internalName)
        {
            if (node != null)
            {
                XmlNode pInternalName = xmlSupplier.ExtractNodeFromNode(node, "InternalName");
                if (pInternalName != null && pInternalName.InnerText == internalName)
                {
                    return true;
                }
            }
            return false;
        }

        #region Private Methods
        /// <summary>
        /// adds a (XTraControl) control to a bar with a correct internalname and snapintypename running under another form
        /// in the snapin case used with the help of ICommandUIService and ToolBarResource ascx file
        /// for remind ! placing of the item depends on ItemPosition property, default position (-1 / FromEnd) used instead 
        /// </summary>
        /// <param name="control"></param>
        /// <param name="position"></param>
        /// <param name="controlInternalName"></param>
        /// <param name="barId"></param>
        /// <returns></returns>
        private IResource AddControl(object c, int position, string controlInternalName, int barId)
        {
            // A negative position becomes 1000, which places the item at the end in the same way
            // as the default.
            if (position < 0)   // negative value avoidable
            {
                position = 1000; // type cast (comparing will fail)
            }
            string curSnapinTypeName = string.Empty;
            // An existing editor with the same internal name is removed first; its hint and
            // snap-in type name carry over to the new editor.
            string curInternalName = RemoveControlInternal(controlInternalName, ref curSnapinTypeName);

            ControlEditItem editor = DispatchControl(c);
            if (editor != null)
            {
                AddEditItem(editor, position);
                editor.Id = barId;
                // ID keeps the full internal name, while the tooltip gets the hint of the replaced
                // editor, which is empty if none was replaced.
                editor.ID = controlInternalName;
                editor.ParentInternalName = this.BarName;
                editor.ToolTipText = curInternalName;
                editor.SnapInTypeName = curSnapinTypeName;
                editor.AccessibleName = controlInternalName;
            }
            return editor;
        }

        private ControlEditItem DispatchControl(object c)
        {
            ControlEditItem editor = null;
            if (c != null)
            {
                editor = new ControlEditItem();
                editor.ItemAppearance.SetFont(FontMetrics.DefaultLargeFont);    // set default font used by combo box
                editor.Manager = this.Manager;
                // Fixed editor height; AutoHeight is turned off on the repository items below so
                // this height takes effect.
                editor.EditHeight = 28;

                RepositoryItemSpinEditX mySpinEditor = c as RepositoryItemSpinEditX;
                if (mySpinEditor != null)
                {
                    mySpinEditor.AutoHeight = false;
                    AssignRepositoryItemSpinEdit(mySpinEditor, editor);
                    editor.EditorType = typeof(RepositoryItemSpinEditX).Name;
                }
                else // this is not a spin editor but another type of editor
                {
                    RepositoryItemComboBoxX editorB = c as RepositoryItemComboBoxX;
                    if (editorB != null)
                    {
                        editorB.AutoHeight = false;
                        AssignRepositoryItemComboBox(editorB, editor);
                        editorB.EditorResource = editor;
                        editor.EditorType = typeof(RepositoryItemComboBoxX).Name;
                    }
                    else // not defined editor
                    {
                        // Objects that are neither a spin editor nor a combo box give null, so
                        // AddControl then adds nothing and returns null.
                        editor = null;
                    }
                }
            }
            return editor;
        }


        /// <summary>
        /// returns the barItemLink at a specific position base on the ItemPosition property in the bar
        /// </summary>
        /// <returns></returns>
        private BarItemLink GetBarItemLink(object o, int position)
        {
            BarItemLink itemLink = null;
            if (ItemLinks != null)
            {
                int cnt = ItemLinks.Count;
                // A position equal to or beyond the link count gives null, which makes the caller
                // append instead of insert.
                if (position + 1 <= cnt)
                {
                    itemLink = ItemLinks[position];
                }
            }
            return itemLink;
        }


        private void AddEditItem(BarEditItem item, int position)
        {
            BarItemLink itemLink = GetBarItemLink(this, position);

            if (itemLink != null)
            {
                // Inserting before an existing link puts the new item at that index.
                InsertItem(itemLink, item);  // Not from list cause this action performs an implicit seperator above inserted item
            }
            else
            {
                AddItem(item);
            }
        }


        /// <summary>
        /// the internal name is like "command:SnapInToolBar:InternalName"  ??? or snapInTypeName:InternalName
        /// </summary>
        /// <param name="controlInternalName"></param>
        /// <param name="snapInTypeName"></param>
        /// <returns></returns>
        private string RemoveControlInternal(string internalName, ref string snapInTypeName)
        {
            BarItemLink blink = null;
            string ret = string.Empty;
            foreach (BarItemLink bl in ItemLinks)
            {
                if (bl.Item is IButtonEditorResource && ((IButtonEditorResource)bl.Item).ID == internalName && ((BarEditItem)bl.Item).Edit != null)
                {
                    blink = bl;
                    BarItem bi = bl.Item;
                    ret = blink.Item.Hint;

                    // The cast assumes every matching item is a ControlEditItem; another
                    // IButtonEditorResource type here throws InvalidCastException.
                    snapInTypeName = ((ControlEditItem)blink.Item).SnapInTypeName;
                    ((BarEditItem)bl.Item).Edit.Dispose();
                    // The repository item is disposed and the bar item leaves the manager before
                    // the link is removed, and the loop stops at once because ItemLinks is being
                    // enumerated.
                    Manager.Items.Remove(bl.Item);
                    bi.Links.Clear();
                    break;
                }
            }
            if (blink != null)
            {
                // The link is removed from the bar only after the enumeration has ended, since
                // changing ItemLinks inside the foreach would throw.
                this.RemoveLink(blink);
                blink.Dispose();
                blink = null;
            }
            return ret;
        }






        #endregion // Privat Methods
    }
}
