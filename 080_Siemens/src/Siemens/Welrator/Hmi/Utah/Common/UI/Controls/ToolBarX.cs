using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using DevExpress.Utils.Serializing;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.ControlID;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
  /// <summary>
  /// This class represents a Bar object as a child object of 
  /// the BarManager object. The Bar must be added to the 
  /// BarManager's Bars collection, that opereate as an item
  /// container.
  /// </summary>
  public class ToolBarX : DevExpress.XtraBars.Bar, IToolBarResource
  {

    /// <summary>
    /// Member holding the tool tip associated with this Toolbar.
    /// </summary>
    protected ToolTip toolTip;

    /// <summary>
    /// This member represents the icons within the toolbar, so that they can be 
    /// added to the toolbar.
    /// </summary>
    protected IToolBarRenderer Renderer = null;
    private String internalName = null;
    private string myAutotestID = null;
    private IResourceGenerator itoolbarGenerator = null;

    private string captionText = null;
    protected BarManager barManager = null;
    private IEvent synchronousUpdateUIEvent;

    /// <summary>
    /// Member variable coupled to the XmlDataSupplier property.
    /// </summary>
    protected XmlDataSupplier xmlSupplier;

    private bool global = false;
    private bool mustLoadOwner = false;
    private bool ownerLoaded = false;
    private ICommandRouter commandRouter = null;
    private Type snapInType;
    private bool allowChangeOfDefaults;

    //OptionFlag used to remember if Bar item is allowed to delete
    private BarOptionFlags flagAllowDelete = BarOptionFlags.AllowDelete;
    private string snapinTypeName = string.Empty;

    /// <summary>
    /// The custom visible state of the resource.
    /// </summary>
    protected CustomVisibleStates customVisibleState = CustomVisibleStates.Visible;

    /// <summary>
    /// The default custom visible state of the resource.
    /// </summary>
    protected CustomVisibleStates defaultCustomVisibleState = CustomVisibleStates.Visible;



    /// <summary>
    /// Initializes a new instance of the ToolBarX class with the given BarManager.
    /// </summary>
    /// <param name="manager">Managing BarManager control.</param>
    public ToolBarX(BarManager manager) : base(manager)
    {
      this.barManager = manager;
      DockStyle = BarDockStyle.Top;
    }

    /// <summary>
    /// Initializes a new instance of the ToolBarX class with the toolbarGenerator
    /// as a member variable.
    /// </summary>
    /// <param name="manager">BarManager of the ToolBarX.</param>
    /// <param name="toolbarGenerator">Instance of the toolbar generator that is
    /// responsible for this toolbar.</param>
    public ToolBarX(BarManager manager, IResourceGenerator toolbarGenerator) : this(manager)
    {
      itoolbarGenerator = toolbarGenerator;
    }

    /// <summary>
    /// Gets or sets a value that specifies whether the bar is visible.
    /// </summary>
    public new bool Visible
    {
      get
      {
        return base.Visible;
      }
      set
      {
        // Loading happens before base.Visible is set, so the owner's items are available when the
        // bar appears.
        if (value)
        {
          CheckOwnerState();
        }

        base.Visible = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether bar items can be deleted. 
    /// Default true.
    /// </summary>
    [XtraSerializableProperty]
    public bool AllowDelete
    {
      get { return (flagAllowDelete & Options) != 0; }
      set
      {
        if (value)
        {
          Options |= flagAllowDelete;
        }
        else
        {
          Options &= ~flagAllowDelete;
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether a bar is global.
    /// </summary>
    [XtraSerializableProperty]
    public bool Global
    {
      get
      {
        return global;
      }
      set
      {
        if (value != global)
        {
          global = value;
        }
      }
    }


    /// <summary>
    /// Gets or sets a value indicating whether the owner has to be loaded when the
    /// Bar becomes visible the first time.
    /// </summary>
    [XtraSerializableProperty]
    public bool MustLoadOwner
    {
      get
      {
        return mustLoadOwner;
      }
      set
      {
        if (value != mustLoadOwner)
        {
          mustLoadOwner = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the name that appears in the Bar's caption.
    /// </summary>
    [Localizable(true)]
    public string CaptionText
    {
      get
      {
        return captionText;
      }
      set
      {
        captionText = value;
      }
    }

    /// <summary>
    /// Gets the ToolTip associated with this toolbardefinition.
    /// </summary>
    public ToolTip ToolTip
    {
      get
      {
        return toolTip;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating the internal name associated 
    /// with the bar.
    /// </summary>
    [XtraSerializableProperty]
    public String InternalName
    {
      get
      {
        return internalName;
      }
      set
      {
        this.internalName = value;
      }
    }

    /// <summary>
    /// Updates the UI of this bar.
    /// </summary>
    public override void UpdateUI()
    {
      // While the UI is frozen, ownerLoaded is cleared so the owner is checked and loaded again on
      // the next update after the freeze.
      if (UIFreezeHandler.IsUIFreezeActive)
      {
        this.ownerLoaded = false;
        return;
      }

      if (VisibleState && commandRouter != null)
      {
        // The owning module may need to be started before its commands can supply an enabled
        // state.
        CheckOwnerState();

        // All item updates are opened before the refresh and closed after it, so the items are
        // refreshed as one batch; the BeginUpdate and EndUpdate counts must stay paired.
        BeginUpdate();
        foreach (BarItemLink itemlink in ItemLinks)
        {
          itemlink.Item.BeginUpdate();
        }

        bool ok;
        // The pass over the item links is repeated until it completes without an
        // InvalidOperationException. That exception is caught here when the links change while
        // being enumerated; the loop has no retry limit, so a link set that keeps changing keeps
        // it looping.
        do
        {
          try
          {
            foreach (BarItemLink itemLink in ItemLinks)
            {
              if (itemLink.Item is MenuItemX)
              {
                ((MenuItemX)itemLink.Item).UpdateUI();
              }
              else if (itemLink.Item is SubMenuItemX)
              {
                ((SubMenuItemX)itemLink.Item).UpdateUI();
              }
            }
            // ok is false only after a full pass, which ends the loop.
            ok = false;
          }
          catch (System.InvalidOperationException)
          {
            ok = true;
          }
        }
        while (ok);

        foreach (BarItemLink itemlink in ItemLinks)
        {
          itemlink.Item.EndUpdate();
        }
        EndUpdate();
      }
    }


    /// <summary>
    /// Determines whether the bar becomes visible/invisible
    /// </summary>
    /// <param name="state">Is the state pinned?</param>
    public override void Pinned(bool state)
    {
      IBarManagerCreator managerCreator =
        UtahApplication.SnapinContext.GetService(
        typeof(IBarManagerCreator)) as IBarManagerCreator;

      if (managerCreator != null)
      {
        // The manager creator decides the resulting custom state; without that service, pinning
        // has no effect.
        customVisibleState = managerCreator.SetResourceCustomState(this, state);
      }
    }

    /// <summary>
    /// Resets the bar to settings that are stored in the customization server.
    ///</summary>
    public override void Reset()
    {
      ICustomizationService customizationService = UtahApplication.SnapinContext.
        GetService(typeof(ICustomizationService)) as ICustomizationService;

      // Don't access project customization
      customizationService.ClearSetting(CustomizationTypes.Application,
        "BarManagerSettings.xml");

      string strBarManagerSettings = customizationService.GetSetting(
        CustomizationTypes.Application,
        "BarManagerSettings.xml") as string;

      // An empty or missing setting leaves the bar unchanged.
      if (strBarManagerSettings != null && strBarManagerSettings != string.Empty)
      {
        xmlSupplier = new XmlDataSupplier();
        {
          XmlNodeList ResetBars = ((IXmlDataSupplier)xmlSupplier).GetNodesWithTagNameFromString(
            strBarManagerSettings, "Bars");
          if (ResetBars != null)
          {
            BeginUpdate();
            // Only the first "Bars" node is searched. ResetBars[0] assumes the list is not empty;
            // a non-null but empty list throws here.
            XmlNode xmlNode = SettingsForThisInternalName(internalName,
              ResetBars[0].ChildNodes as XmlNodeList);
            if (xmlNode != null)
            {
              ResetInternal(this, xmlNode);
            }
            else
            {
              // A bar that is absent from the stored layout is cleared and disposed. EndUpdate is
              // still called afterwards on the disposed bar.
              FullyRemoveBar(this);
            }
            EndUpdate();
          }
        }
      }
    }

    /// <summary>
    /// Releases objects, that have been used exclusively by the toolbarmanager.
    /// </summary>
    /// <param name="disposing">True, if managed resources are to be discarded or not.</param>
    protected override void Dispose(bool disposing)
    {
      // Every disposed bar unsubscribes; a bar never connected has no event stored, so nothing is
      // removed.
      if (disposing)
      {
        UnSubscribeFromUpdateUI();
      }
      base.Dispose(disposing);
    }


    /// <summary>
    /// This is used to programmatically set the test ID.
    /// </summary>
    /// <param name="id"> The name that will be given for this toolbar</param>
    public void SetAutoTestID(string id)
    {
      this.myAutotestID = id;
      SetAutoTestID();
    }


    /// <summary>
    /// Method that shall be called after a toolbar definition was loaded.
    /// This method/the Toolbar connects to the delegate of an event in the 
    /// IEventManager that tells the Toolbar that it should update its UI.
    /// </summary>
    public void ConnectToolBar(IContext commandContext)
    {
      // Connecting is one-shot: once a router exists, later calls change nothing. With a null
      // context the router stays null, and a later call looks for it again; the handler is added once.
      if (commandRouter == null)
      {
        if (commandContext != null)
        {
          commandRouter = commandContext.GetService(
            typeof(ICommandRouter)) as ICommandRouter;
        }
        if (synchronousUpdateUIEvent == null)
        {
          SubscribeForUpdateUI();
        }
      }
    }


    /// <summary>
    /// Updates the UI of the Toolbar.
    /// </summary>
    /// <param name="sender">Sender of the update notification.</param>
    /// <param name="args"> UIUpdateNotificationArgs.</param>
    public void UpdateUI(object sender, EventArgs args)
    {
      // Updates are skipped while the owning form is hidden.
      if ((Manager != null) && (Manager.Form != null) && (Manager.Form.Visible))
      {
        if (VisibleState)
          UpdateUI();
      }
    }

    /// <summary>
    /// Assigns a comboBox to a BarEditItem of a toolbar in order to have a 
    /// comboBox mapped onto a toolbar.
    /// </summary>
    /// <param name="comboBox">OPS ComboBox instance, to be mapped onto a BarEditItem,
    /// that represents the comboBox on the toolbar.</param>
    /// <param name="editItem">EditItem of a toolbar, to which a comboBox 
    /// shall be assigned.</param>
    public void AssignRepositoryItemComboBox(ComboBoxX comboBox, BarEditItem editItem)
    {
      editItem.Width = comboBox.Size.Width;
      // A combo box whose Size.Width is below 5 falls back to its Width property, so a very narrow
      // box still has room for items added later.
      if (editItem.Width < 5)
      {
        // There has to be a minimum width due to the fact that
        // the user might insert more items into the combobox later.
        // Actually, the user expects the box to enlarge automatically.
        // Hotline 66549 / 111320
        editItem.Width = comboBox.Width;
      }

      editItem.Edit = comboBox.Properties.CreateRepositoryItem();

      // A selected item is looked up again in the repository's Items, so EditValue holds the
      // list's own instance. If the item is not in the list, IndexOf returns -1 and the indexer
      // throws.
      object selectedObj = comboBox.SelectedItem;
      if (selectedObj != null)
      {
        editItem.EditValue = comboBox.Properties.Items[
          comboBox.Properties.Items.IndexOf(selectedObj)];
      }
      else
      {
        int selectedIndex = comboBox.SelectedIndex;
        if (selectedIndex > -1)
        {
          editItem.EditValue = comboBox.Properties.Items[selectedIndex];
        }
      }

      comboBox.EditItem = editItem;
    }

    /// <summary>
    /// Assigns a numericUpDown control to a BarEditItem of a toolbar in order 
    /// to have a numeric upDown mapped onto a toolbar.
    /// </summary>
    /// <param name="spinEdit">Define an instance of a spinner edit.</param>
    /// <param name="editItem">EditItem of the toolbar, to which a 
    /// numericUpDown shall be assigned.</param>
    public void AssignRepositoryItemSpinEdit(NumericUpDownX spinEdit, BarEditItem editItem)
    {
      editItem.Edit = spinEdit.Properties.CreateRepositoryItem();
      // The spin editor starts at Minimum, not at the control's current value.
      editItem.EditValue = spinEdit.Minimum;
      ((RepositoryItemSpinEdit)editItem.Edit).Properties.Buttons.Add(new EditorButton());
    }

    ///<summary>
    /// Brings this bar into its position depending on whether it is 
    /// visible or not. Visible and pinned bars will have a 
    /// position, the others are removed from any position.
    ///</summary>
    public void PlaceBar()
    {
      if (!Visible)
      {
        return;
      }

      SortBars();
    }


    /// <summary>
    /// Gets or sets a value that specifies whether the resource is 
    /// visible in the given custom state.
    /// </summary>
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
        // With AllowChangeOfDefaults set, every change to the custom state also becomes the
        // default that ResetDefaultCustomVisibleState later restores.
        if (allowChangeOfDefaults)
        {
          DefaultCustomVisibleState = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets a value that specifies whether the resource is 
    /// visible in the given default custom state.
    /// </summary>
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

    /// <summary>
    /// If false, DefaultCustomVisibleState cannot be modified.
    /// </summary>
    public bool AllowChangeOfDefaults
    {
      get
      {
        return allowChangeOfDefaults;
      }
      set
      {
        allowChangeOfDefaults = value;
      }
    }


    /// <summary>
    /// Sets the CustomVisibleState to the default.
    /// </summary>
    public void ResetDefaultCustomVisibleState()
    {
      customVisibleState = defaultCustomVisibleState;
    }

    #region IToolBarResource Members:

    /// <summary>
    /// For backward compatibility, ID and InternalName have to deliver the same.
    /// </summary>
    public string ID
    {
      get
      {
        return internalName;
      }
      set
      {
        if (internalName != value)
        {
          internalName = value;
        }
      }
    }

    /// <summary>
    /// Gets a value indicating the type of the resource.
    /// </summary>
    public ResourceType Type
    {
      get
      {
        return ResourceType.ToolBar;
      }
    }

    /// <summary>
    /// For backward compatibility, Text and BarName have to deliver the same.
    /// </summary>
    [Localizable(true)]
    public string Text
    {
      get
      {
        return BarName;
      }
      set
      {
        BarName = value;
      }
    }

    /// <summary>
    /// Gets or sets a value that indicates whether this resource 
    /// is enabled in the current context.
    /// </summary>
    public bool Enabled
    {
      get
      {
        return true;
      }
      set
      {
      }
    }

    /// <summary>
    /// Releases the resource.
    /// </summary>
    public void Release()
    {
    }

    /// <summary>
    /// Type of the SnapIn that can deliver the bar items.
    /// </summary>
    public Type SnapInType
    {
      get
      {
        return snapInType;
      }
      set
      {
        if (snapInType != value)
        {
          snapInType = value;
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether the symbol is to be displayed on the toolbar.
    /// </summary>
    public bool VisibleState
    {
      get
      {
        return Visible;
      }
      set
      {
        if (Visible != value)
        {
          Visible = value;
        }
      }
    }

    /// <summary>
    /// Enables the BarItem with the corresponding name.
    /// </summary>
    /// <param name="internalName">The name of the BarItem that is to be found.</param>
    /// <param name="state">The action / state to be performed / set.</param>
    /// <returns>True, if the BarItem has been enabled.
    /// False, if the BarItem has not been found.</returns>
    public bool EnableItem(string internalName, bool state)
    {
      return false;
    }


    /// <summary>
    /// Adds the control to the toolbar. If a control should be added to a certain
    /// position in the toolbar or the snapinType name shall be set, use the overloaded
    /// AddControl() methods instead.
    /// </summary>
    /// <param name="control">Control to be added.</param>
    /// <param name="internalName">internalName of the edit item.</param>
    /// <param name="type">SnapInType, that provides the command that corresponds to
    /// the control. </param>
    /// <returns>The added ToolBarItem.</returns>
    public IResource AddControl(object control, string internalName, System.Type type)
    {
      string snapInTypeName = string.Empty;
      if (null != type)
      {
        snapInTypeName = type.FullName;
      }
      return AddControl(control, 1000, internalName, snapInTypeName);
    }


    /// <summary>
    /// Adds the control to the toolbar on the given position. position is an index with 0 as first.
    /// Use this method if you snapinType is not clear now but later on when the command associated with
    /// the control internal name is OnCommandUpdate.
    /// </summary>
    /// <param name="control">Control to be added.</param>
    /// <param name="position">Index of the position, where the control shall be inserted
    /// in the toolbar.</param>
    /// <param name="internalName">internalName of the edit item.</param>
    /// <param name="snapinType">SnapInType, that provides the command that 
    /// corresponds to the control. </param>
    /// <returns>The added ToolBarItem.</returns>
    public IResource AddControl(object control, int position, string internalName,
      Type snapinType)
    {
      ControlEditItem item = AddControl(control, position, internalName) as ControlEditItem;
      if ((null != item))
      {
        if (null != snapinType)
        {
          item.SnapInTypeName = snapinType.FullName;
        }
      }
      return item;
    }


    /// <summary>
    /// Adds the control to the toolbar on the given position. position is an index with 0 as first. 
    /// Use this method if you know that the snapin type could be loaded before the command
    /// is registered in this snapin.
    /// </summary>
    /// <param name="control">Control to be added.</param>
    /// <param name="position">Index of the position, where the control shall be inserted
    /// in the toolbar.</param>
    /// <param name="internalName">internalName of the edit item.</param>
    /// <param name="snapinTypeName">Name of the snapInType, that provides the command that 
    /// corresponds to the control. </param>
    /// <returns>The added ToolBarItem.</returns>
    public IResource AddControl(object control, int position, string internalName,
      string snapinTypeName)
    {
      ControlEditItem item = AddControl(control, position, internalName) as ControlEditItem;
      if ((null != item))
      {
        item.SnapInTypeName = snapinTypeName;
      }
      return item;
    }


    /// <summary>
    /// Adds the control as AddControl(control, position, internalName, snapinType) does; this
    /// tool bar stands alone, so the bar id (of the bar manager's bars) is not used.
    /// </summary>
    public IResource AddControl(object control, int position, string internalName,
      Type snapinType, int barId)
    {
      return AddControl(control, position, internalName, snapinType);
    }


    /// <summary>
    /// Disables the Control that corresponds to the InternalName.
    /// </summary>
    /// <param name="internalName">Internal Name of the Control.</param>
    public void RemoveControl(string internalName)
    {
      foreach (BarItemLink link in ItemLinks)
      {
        if ((link.Item is IButtonEditorResource))
        {
          if (((IButtonEditorResource)link.Item).ID == internalName)
          {
            // The control is only disabled, never removed; it stays on the bar and can be replaced
            // later through AddControl.
            if (((BarEditItem)link.Item).Edit != null)
            {
              link.Item.Enabled = false;
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets a value that indicates the SnapIn type name
    /// of the resource
    /// </summary>
    [XtraSerializableProperty]
    public String SnapInTypeName
    {
      get
      {
        return snapinTypeName;
      }
      set
      {
        if (value != snapinTypeName)
        {
          snapinTypeName = value;
        }
      }
    }

    /// <summary>
    /// Gets the control that correspond to the InternalName.
    /// </summary>
    /// <param name="internalName">The Id of the control.</param>
    /// <returns>The BarEdit Item.</returns>
    public IButtonEditorResource GetEditor(string internalName)
    {
      foreach (BarItemLink link in ItemLinks)
      {
        // Only edit links are searched, and the first one whose ID matches is returned; null means
        // there is no such editor.
        if ((link is BarEditItemLink))
        {

          if ((link.Item is IButtonEditorResource))
          {
            IResource res = (link.Item as IButtonEditorResource);
            if (res.ID == internalName)
            {
              return (link.Item as IButtonEditorResource);
            }
          }
        }
      }
      return null;
    }

    #endregion

    #region Bar:

    /// <summary>
    /// Is used to connect to the AutoTest environment.
    /// </summary>
    protected override void BarCreated()
    {
      if (BarControl != null)
      {
        BarControl.HandleDestroyed += new EventHandler(toolBar_OnHandleDestroyed);
        BarControl.HandleCreated += new EventHandler(toolBar_OnHandleCreated);
      }
    }

    /// <summary>
    /// Raises the VisibleChanged event
    /// </summary>
    protected override void RaiseVisibleChanged()
    {
      base.RaiseVisibleChanged();

      // This catches visibility changes made by the framework itself, which bypass the Visible
      // setter here.
      if (Visible)
      {
        CheckOwnerState();
      }
    }

    #endregion

    /// <summary>
    /// Resets this bar to the settings that are handed over.
    /// </summary>
    /// <param name="bar">The bar to be reset.</param>
    /// <param name="node">An XMLNode holding bar settings.</param>
    protected virtual void ResetInternal(ToolBarX bar, XmlNode node)
    {
      if (xmlSupplier != null)
      {
        XmlNode itemLinksNode = xmlSupplier.ExtractNodeFromNode(node, "ItemLinks");
        if (itemLinksNode != null)
        {
          // Existing links are dropped before the stored ones are added, so the stored order wins.
          // Stored names without a matching manager item are skipped silently.
          bar.ClearLinks();
          foreach (XmlNode itemLinkNode in itemLinksNode.ChildNodes)
          {
            XmlNode itemInternalName = xmlSupplier.ExtractNodeFromNode(itemLinkNode, "ItemInternalName");
            if (itemInternalName != null)
            {
              AddLinkToBar(bar, itemInternalName.InnerText);
            }
          }
        }
      }
    }

    /// <summary>
    /// Adds an item to a bar with the InternalName given.
    /// </summary>
    /// <param name="bar">The bar to which the item shall be added.</param>
    /// <param name="internalName">The internalName of the item that shall be found
    /// and added to the bar.</param>
    protected void AddLinkToBar(ToolBarX bar, string internalName)
    {
      // The first manager item with an equal InternalName wins, so duplicate names resolve to the
      // earliest item. An item with a null InternalName throws here.
      foreach (BarItem item in barManager.Items)
      {
        if (item.InternalName.Equals(internalName))
        {
          bar.AddItem(item);
          return;
        }
      }
    }

    /// <summary>
    /// Checks if the XmlNode is the one that keeps the settings for 
    /// the ToolBarX identified by its InternalName.
    /// </summary>
    /// <param name="node">Node that could hold settings for the ToolBarX.</param>
    /// <param name="internalName">InternalName of node to be looked for.</param>
    /// <returns>True, if node is the one we are searching for..</returns>
    protected bool IsTargetNode(XmlNode node, string internalName)
    {
      if (node != null)
      {
        // xmlSupplier must be set before this runs; Reset creates it before searching.
        XmlNode internalNameNode = xmlSupplier.ExtractNodeFromNode(node, "InternalName");
        if ((internalNameNode != null) && (internalNameNode.InnerText == internalName))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Checks whether the owner has to be loaded the first time the Bar becomes visible.
    /// </summary>
    private void CheckOwnerState()
    {
      // The owner is loaded at most once until ownerLoaded is cleared again; if
      // EnsureServiceStarted fails, the next show or update tries again.
      if (MustLoadOwner && !ownerLoaded && SnapInTypeName != null)
      {
        // An empty SnapInTypeName passes the null check and is still handed to
        // EnsureServiceStarted.
        if (UtahApplication.EnsureServiceStarted(this.SnapInTypeName))
        {
          ownerLoaded = true;
        }
      }
    }

    /// <summary>
    /// Sets the autotestID of the toolbar.
    /// </summary>
    private void SetAutoTestID()
    {
      if ((BarControl != null) && (myAutotestID != null))
      {
        ControlID.ControlID.SetID(BarControl.Handle, myAutotestID);
      }
    }

    /// <summary>
    /// When a handle is created for this control, this method is called.
    /// </summary>
    /// <param name="sender">The caller of this method.</param>
    /// <param name="e">The event arguments associated with this event.</param>
    private void toolBar_OnHandleCreated(object sender, EventArgs e)
    {
      // A null ID passes this check; SetAutoTestID then skips it.
      if (myAutotestID != "")
      {
        SetAutoTestID();
      }
    }

    /// <summary>
    /// When the handle of this control is removed, then this method is called.
    /// </summary>
    /// <param name="sender">The caller of this method.</param>
    /// <param name="e">The event arguments associated with this event.</param>
    private void toolBar_OnHandleDestroyed(object sender, EventArgs e)
    {
      // BarControl is used here without a null check; the handler is only attached in BarCreated
      // when BarControl exists.
      if (ControlID.ControlID.HasID((int)BarControl.Handle))
      {
        ControlID.ControlID.RemoveID(BarControl.Handle);
        ControlID.ControlID.RemoveTestInfo(BarControl.Handle);
      }
    }
    #region SubscribeForUpdateUI

    /// <summary>
    /// Subscribes the SubscribeForUpdateUI handler for the UIUpdateNotification
    /// event.
    /// </summary>
    private void SubscribeForUpdateUI()
    {
      if (null == synchronousUpdateUIEvent)
      {
        synchronousUpdateUIEvent = UIFreezeHandler.SynchronousUpdateUIEvent;
      }
      // The handler is added last so that it runs after the menu has been updated.
      if (synchronousUpdateUIEvent != null)
      {
        // Very important to have the call as the last added target
        // due to the menu update! Refer to SynchronousUpdateUIEvent
        synchronousUpdateUIEvent.Targets += new EventHandler(this.UpdateUI);
      }
    }

    /// <summary>
    /// Unregisters the update UI handler from the event UIUpdateNotification.
    /// </summary>
    private void UnSubscribeFromUpdateUI()
    {
      if (synchronousUpdateUIEvent != null)
      {
        // A new delegate for the same method and target removes the existing subscription, because
        // delegate removal compares by method and target.
        synchronousUpdateUIEvent.Targets -= new EventHandler(this.UpdateUI);
      }
      synchronousUpdateUIEvent = null;
      commandRouter = null;
    }

    #endregion

    #region AddControl Methods:

    /// <summary>
    /// Adds the control to the toolbar on the given position. position is an index with 0 as first. 
    /// If there is no commandcontext, the button will alwayes 
    /// be enabled in case of EditorButtons
    /// </summary>
    /// <param name="c">control to be added.</param> 
    /// <param name="position">index of the position, where the control shall be inserted
    /// in the toolbar.</param>
    /// <param name="controlInternalName">internalName of the edit item.</param>
    /// <returns>The added ToolBarItem.</returns>
    private IResource AddControl(object c, int position, string controlInternalName)
    {
      // Check if position is -1 because using IResource interface method
      // is calling this method with -1 -> returns null
      if (position < 0)
      {
        position = 1000;
      }

      string snapInTypeName = string.Empty;
      // A control already registered under the same internal name is removed first. Its tooltip
      // and snap-in type name carry over to the replacement, so adding again replaces a control
      // rather than duplicating it.
      string tooltip = RemoveControlInternal(controlInternalName, ref snapInTypeName);

      ControlEditItem item = DispatchControl(c);
      if (null != item)
      {
        // The item is added to the bar before its ID is set, so the ID is not yet known while it
        // is being inserted.
        AddEditItem(item, position);
        item.ID = controlInternalName;
        item.ParentInternalName = this.InternalName;
        item.ToolTipText = tooltip;
        // The snap-in name recovered from the old item is set here. The public overloads then
        // overwrite it with the caller's value; the Type-based overload does so only when its type
        // is not null.
        item.SnapInTypeName = snapInTypeName;
      }

      return item;
    }

    #endregion

    #region Subroutines:

    /// <summary>
    /// Determines the type of the control and performs a pointer cast,
    /// to be save, if the control is assigned to the correct edit property.
    /// </summary>
    /// <param name="c">Control that shall be checked.</param>
    /// <returns>BarEditItem based on the control type.</returns>
    private ControlEditItem DispatchControl(object c)
    {
      ControlEditItem item = null;

      if (c != null)
      {
        item = new ControlEditItem();
        // Manager must be set before the repository item is assigned and before the item is added
        // to the bar.
        item.Manager = Manager;

        if (c is NumericUpDownX)
        {
          AssignRepositoryItemSpinEdit((NumericUpDownX)c, item);
          ((NumericUpDownX)c).EditorResource = item;
          item.EditorType = typeof(NumericUpDownX).Name;
        }
        else if (c is ComboBoxX)
        {
          AssignRepositoryItemComboBox((ComboBoxX)c, item);
          ((ComboBoxX)c).EditorResource = item;
          item.EditorType = typeof(ComboBoxX).Name;
        }
        else
        {
          // Only NumericUpDownX and ComboBoxX are supported; any other control returns null and
          // nothing is added.
          item = null;
        }
      }
      return item;
    }


    /// <summary>
    /// Returns the index of the BarItemLink that contains an object o.
    /// </summary>
    /// <param name="o">Object o for which the BarItemLink has to be found.</param>
    /// <param name="position">Position, where the link shall be inserted into the toolbar.</param>
    /// <returns>BarItemLink object containing theobject at position (or null if there is no one).</returns>
    private BarItemLink GetBarItemLink(object o, int position)
    {
      BarItemLink item = null;
      if (ItemLinks != null)
      {
        int itemLinksCount = ItemLinks.Count;
        // Returns the link currently at position, which the new item is inserted in front of; for
        // a position at or past Count it returns null. The object argument is not used.
        if (position + 1 <= itemLinksCount)
        {
          item = (BarItemLink)ItemLinks[position];
        }
      }
      return item;
    }

    /// <summary>
    /// This method adds a editItem to a toolbar on the given position.
    /// </summary>
    /// <param name="item">Item, to be added to the toolbar.</param>
    /// <param name="position">Target position in the toolbar.</param>
    private void AddEditItem(BarEditItem item, int position)
    {
      BarItemLink l = GetBarItemLink(this, position);
      if (l != null)
      {
        InsertItem(l, item);
      }
      else
      {
        AddItem(item);
      }
    }


    /// <summary>
    /// This method removes a certain Control that has been assigned
    /// to a Bar Object in order to respect the OPS layout.
    /// </summary>
    /// <param name="internalName">InternalName of the control to be removed.</param>
    /// <param name="snapInTypeName">SnapIn Name that manages the item.</param>
    private string RemoveControlInternal(string internalName, ref string snapInTypeName)
    {
      BarItemLink l = null;
      string tooltip = string.Empty;

      foreach (BarItemLink link in ItemLinks)
      {
        if ((link.Item is IButtonEditorResource))
        {
          if (((IButtonEditorResource)link.Item).ID == internalName)
          {
            // Only edit items that still have an Edit are treated as live controls; the loop stops
            // at the first match.
            if (((BarEditItem)link.Item).Edit != null)
            {
              l = link;
              BarItem item = link.Item;
              tooltip = l.Item.Hint;
              snapInTypeName = ((ControlEditItem)l.Item).SnapInTypeName;
              ((BarEditItem)link.Item).Edit.Dispose();
              ((BarEditItem)link.Item).Edit = null;
              Manager.Items.Remove(link.Item);
              item.ResetLinks();
              break;
            }
          }
        }
      }

      if (l != null)
      {
        // remove BarItemLink
        RemoveLink(l);
        // dispose the BarItemLink
        l.Dispose();
        l = null;
      }

      return tooltip;
    }

    /// <summary>
    /// Sorts the bars depending on the DockRow and DockCol properties of each
    /// of the Bar instances.
    /// </summary>
    private void SortBars()
    {
      System.Collections.Hashtable dockRowHashTable = new System.Collections.Hashtable();
      ArrayList ARKeys = new ArrayList();

      // Every visible bar in the manager is placed, not only this one, so each call lays out all
      // toolbars again.
      foreach (DevExpress.XtraBars.Bar bar in barManager.Bars)
      {
        // Just add visible bars to the hashtable. Invisible bars have no position.
        if (bar.Visible)
        {
          // Take the dockRow as key
          if (!ARKeys.Contains(bar.CustomDockRow))
          {
            ARKeys.Add(bar.CustomDockRow);
            dockRowHashTable.Add(bar.CustomDockRow, new System.Collections.ArrayList());
          }

          // Insertion sort by CustomDockCol within a row: pos ends one past the last bar with a
          // smaller column, so bars with equal columns keep their order in barManager.Bars. For
          // columns 2, 0, 1 the list builds as [2], [0,2], [0,1,2].
          int pos = 0;
          ArrayList arList = (ArrayList)dockRowHashTable[bar.CustomDockRow];

          foreach (DevExpress.XtraBars.Bar arBar in arList)
          {
            if (arBar.CustomDockCol < bar.CustomDockCol)
            {
              pos = arList.IndexOf(arBar) + 1;
            }
          }

          arList.Insert(pos, bar);
        }
      }

      int dockRow = 0;

      // Only dock rows 0 to 15 are renumbered; visible bars whose CustomDockRow is negative or 16
      // and above are collected but never repositioned. Surviving rows are packed, so source rows
      // 0, 3 and 7 become DockRow 0, 1 and 2.
      for (int i = 0; i < 16; i++)
      {
        if (dockRowHashTable.ContainsKey(i))
        {
          ArrayList ar = dockRowHashTable[i] as ArrayList;
          if (ar != null)
          {
            // Columns are renumbered from 0 in sorted order, so gaps in CustomDockCol are closed
            // before ApplyDockRowCol is called.
            int dockCol = 0;
            foreach (DevExpress.XtraBars.Bar bar in ar)
            {
              bar.DockRow = dockRow;
              bar.DockCol = dockCol++;
              bar.ApplyDockRowCol();
            }
            dockRow++;
          }
        }
      }

    }

    /// <summary>
    /// Selects the XmlNode in linksNodeList that matches internalName.
    /// </summary>
    /// <param name="internalName">Name of the BarItemLink that the returned
    /// node is associated with.</param>
    /// <param name="linksNodeList">NodeList holding the BarItemLink settings.</param>
    /// <returns>The XmlNode for the ToolBarX identified by InternalName, null, if there
    /// is no such node.</returns>
    private XmlNode SettingsForThisInternalName(string internalName, XmlNodeList linksNodeList)
    {
      foreach (XmlNode barNode in linksNodeList)
      {
        if (IsTargetNode(barNode, internalName))
        {
          return barNode;
        }
      }
      return null;
    }

    /// <summary>
    /// Removes a bar completelty from BarManager and makes it 
    /// invisible. Aggressive solution: removing the BarItemLinks.
    /// </summary>
    /// <param name="bar">Bar to be removed completely.</param>
    private void FullyRemoveBar(ToolBarX bar)
    {
      bar.ClearLinks();
      bar.Dispose();
      // Only the local parameter is cleared; the caller's reference remains.
      bar = null;
    }
    #endregion
  }
}
