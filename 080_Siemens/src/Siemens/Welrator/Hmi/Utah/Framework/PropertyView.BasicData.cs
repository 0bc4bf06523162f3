using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Resources;
using System.Drawing.Text;

using System.Collections;
using System.Collections.Specialized;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Info;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Diagnostics;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using DecoratorType = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorType;
using DecoratorStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorStyle;

using Siemens.Welrator.Hmi.Utah.Device;

using Siemens.Welrator.Hmi.Utah.Dynamics;

using Siemens.Welrator.Hmi.Utah.Framework.CrossReference;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Framework.Tag;

using DevExpress.XtraEditors;
#nullable disable

namespace Siemens.Welrator.Hmi.Utah.Framework
{
  /// <summary>
  /// Defines the basic data of the TreeViewNode that represents a PropertyNode.
  /// This is an implementation for an abstract, reference representation of the Proporty node
  /// It containt all the information the PropertySheet needs to create the sheet,
  /// but no extra information 
  /// </summary>
  public class PropertyNodeInfoBase : IDisposable
  {
    /// <summary>
    /// ctor() 
    /// </summary>
    /// <param name="nodeType">Type of the node
    ///   <para> Describes the type of the node (Property, Event or Runtime)
    ///   It is set internal at construction time and cannot be changed afterwards
    ///   </para>
    /// </param>
    /// <param name="internalName">InternalName of the node
    ///   <para>This is the name of the object
    ///   The initial property for the InternalName is from the treeView.LabelEdit
    ///   but with OWNERDRAW-TreeView, therefore it must be set manually
    ///   </para>
    /// </param>
    /// <param name="displayName">DisplayName of the node
    ///   <para>Property DisplayName is from the XmlNote, that can be changed, therefore it must be changeable by code</para>
    /// </param>
    public PropertyNodeInfoBase(RootNodesEnum nodeType, string internalName, string displayName)
    {
      this.nodeType = nodeType;
      this.internalName = internalName;
      this.displayName = displayName;
    }

    /* *****
	 * Predefined members inside the constructor
	 * ***** */
    private RootNodesEnum nodeType;
    private string internalName = null;
    private string displayName = null;

    /* *****
	 * Dispose related members
	 * ***** */
    public void Dispose()
    {
      // Not followed by GC.SuppressFinalize. These classes have no finalizer, and Dispose only
      // clears references.
      Dispose(true); // Call the overloading for disposing. bIsDisposing = true
    }

    /// <summary>
    /// Property NodeType returns the type of the PropertyNodeInfo
    /// </summary>
    public virtual RootNodesEnum NodeType
    {
      get
      {
        return nodeType;
      }
    }

    /// <summary>
    /// Internal name for the PropertyNodeInfo
    /// </summary>
    public string InternalName
    {
      get
      {
        return internalName;
      }
      set
      {
        internalName = value;
      }
    }
    /// <summary>
    /// Display name for the PropertyNodeInfo
    /// </summary>
    public string DisplayName
    {
      get
      {
        return displayName;
      }
    }

    protected virtual void Dispose(bool bIsDisposing)
    {
      if (bIsDisposing)
      {
        // The PropertyNodeInfo object is managed
      }
    }
  }

  /// Summary description for PropertyManager.
  /// This is an implementation for an abstract, reference representation of the Proporty node
  /// It containt all the information the PropertySheet needs to create the sheet,
  /// but no extra information 
  public class PropertyNodeInfo : PropertyNodeInfoBase
  {
    /// <summary>
    /// This overload creates the node without a TreeNode. The TreeNode can be attached later
    /// through the TreeNode property.
    /// </summary>
    public PropertyNodeInfo(RootNodesEnum nodeType, string internalName, string displayName)
      : this(null, nodeType, internalName, displayName)
    {
    }

    public PropertyNodeInfo(TreeNode node, RootNodesEnum nodeType, string internalName, string displayName)
      : base(nodeType, internalName, displayName)
    {
      this.treeNode = node;
      // Starts at 0, the first dynamic entry. Dispose sets it to -1.
      this.animationIndex = 0;
    }

    #region methods
    /// <summary>
    /// This is used when the TabPage is recreated and the new PropertyView based
    /// </summary>
    public bool IsProjected
    {
      get
      {
        return bIsProjected;
      }
      set
      {
        bIsProjected = value;
      }
    }

    public int AnimationIndex
    {
      get
      {
        return animationIndex;
      }
      set
      {
        animationIndex = value;
      }
    }

    internal TreeNode TreeNode
    {
      get
      {
        return treeNode;
      }
      set
      {
        treeNode = value;
      }
    }

    public IDynamicObject DynamicObject
    {
      get
      {
        return dynamicObjectInterface;
      }
      set
      {
        dynamicObjectInterface = value;
      }
    }

    // dynamic tab: property 'AnimationIndex' is set to active animation entry only if this is this node
    //              that hast to be restore after dialog has been opened
    internal PropertyNodeInfo SubstituteNode
    {
      get
      {
        return substituteNode;
      }
      set
      {
        substituteNode = value;
      }
    }

    /// <summary>
    /// Here we determine if we can preserve nodeproperties between dialog instances
    /// </summary>
    /// <param name="compareTo">the node to check for comparerability</param>
    /// <returns></returns>
    public bool IsComparableWith(PropertyNodeInfo compareTo)
    {
      bool bIsComparable = false;

      // A null argument is never comparable.
      if (compareTo != null)
      {
        /// for this comarison, we treat events and runtime both the same
        RootNodesEnum thisNodeType = this.NodeType;
        // Runtime and Events nodes are never comparable, not even with themselves, so their state
        // is never carried over.
        if (thisNodeType == RootNodesEnum.RunTime || thisNodeType == RootNodesEnum.Events)
        {
          bIsComparable = false;
        }
        else
        {
          // All three values must match exactly. Names are compared case-sensitively, and two null
          // names count as equal.
          bIsComparable = ((this.NodeType == compareTo.NodeType) &&
                (this.InternalName == compareTo.InternalName) &&
                (this.DisplayName == compareTo.DisplayName));
        }
      }
      return bIsComparable;
    }

    protected override void Dispose(bool bIsDisposing)
    {
      if (bIsDisposing)
      {
        treeNode = null;
        // -1 marks a disposed node. A live node starts at 0.
        animationIndex = -1;
        dynamicObjectInterface = null;
      }
      base.Dispose(bIsDisposing);
    }
    #endregion methods

    #region members

    private TreeNode treeNode = null;

    /// This is used when the TabPage is recreated and the new PropertyView based
    /// on PropertyNodeInfo is constructed. Some nodes should not create
    /// their controls new and keep the previous Control alive, especially 
    /// XRef-Participant properties that store results
    private bool bIsProjected = false;

    /// <summary>
    /// Specifies the index of the dynamic depending on the dynamic type
    /// </summary>
    private int animationIndex = 0;

    /// <summary>
    /// interface to the Dynamic-Object, which is only set with objects of dynamics
    /// </summary>
    private IDynamicObject dynamicObjectInterface = null;

    /// <summary>
    /// holds the node which has to be activated after the node should be activated as defined by animationIndex
    /// </summary>
    private PropertyNodeInfo substituteNode = null;


    #endregion members
  }

  /// <summary>
  /// Summary description for PropertyView.
  /// This implementation links the PropertyClass via the IPropertyControl with the functional environment of the PropertySheet
  /// Methods and properties are called trough delegates, that is due to various reasons (Dialog-mode, Outlook Sheet-mode)
  /// </summary>
  public class PropertyView : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl, IServiceProvider, IPropertyControl, IFrameManAttributes
  {
    private static string ObjectNameDebugString = "PropertyView";
    internal static string Error = ObjectNameDebugString + ".Error";
    internal static string Warning = ObjectNameDebugString + ".Warning";
    internal static string Trace = ObjectNameDebugString + ".Trace";
    internal static string TraceSelectionChange = Trace + ".SelectionChange";
    internal static string Benchmark = ObjectNameDebugString + ".Benchmark";
    /// <summary>
    /// Selections larger than this show a notice instead of the sheet. The value is also inserted
    /// into that notice text.
    /// </summary>
    private static int MaxSelectionCount = 500;

    private SelectionHolder selectionHolder = null;
    private PropertyClass propertyClass = null;
    private ImageList imageList1;
    private System.ComponentModel.IContainer components = null;
    private string caption = null;
    private PropertyTree propertyTree;
    private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel propertyTreePanel;
    private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Splitter splitter1;
    private PropertySheet propertySheet;
    private bool bRunningAsDialog;
    private IServiceProvider serviceProvider;
    protected System.ComponentModel.Design.ServiceContainer serviceContainer;
    private bool bNeedUpdateTreeAfterObjectChanged = false;
    private PropertyViewUserNotification userNotificationState = PropertyViewUserNotification.NoSelectedObject;

    private bool bActiveCategoryChangePending = false;
    private IHmiObjectEvents[] saveHMIObjectEvents = null;
    private ITriggerPropertySheetAction saveTriggerPropertySheetAction = null;
    // Category-HmiObjectHandle-Hashtable, to activate categories for any selected object without fire it into the setSelection period when no new object is selected
    private Hashtable activeCategoryChangeRequestsFromDynamic = null;

    //--------------------------------------------------------------
    #region members: constructor

    #region constructor, destructor

    public static bool ObjectSupportsPropertyView(object selectedObject, IContext contextSnapIn)
    {
      return ObjectSupportsPropertyView(selectedObject, null, contextSnapIn);
    }

    public static bool ObjectSupportsPropertyView(object selectedObject, object[] selectedObjects, IContext contextSnapIn)
    {
      bool IsSupported = false;
      if (selectedObject != null)
      {
        if (selectedObjects == null || selectedObjects.Length == 0)
          selectedObjects = new object[] { selectedObject };

        //-----------------------------------------------
        // determine support for one of the pages
        IsSupported = SheetInfoHolder.ObjectSupportsPropertyView(selectedObject, selectedObjects, contextSnapIn);
      }

      return IsSupported;
    }

    /// <summary>
    /// Returns the text that notifies the user about the given state, or null if there is none
    /// </summary>
    /// <param name="notificationState">state to notify</param>
    private static string GetUserNotification(PropertyViewUserNotification notificationState)
    {
      string strMessage = null;
      // PropertyViewUserNotification.None never has a message and always returns null.
      if (notificationState != PropertyViewUserNotification.None)
      {
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PropertyView));
        try
        {
          // The resource key is built from the enum name, e.g.
          // "UserNotification.MaxSelectionNumber". Each state needs a matching entry or no notice
          // is shown.
          strMessage = resources.GetString("UserNotification." + notificationState.ToString());
          if (strMessage != null && notificationState == PropertyViewUserNotification.MaxSelectionNumber)
          {
            // Only this text gets an argument: placeholder {0} receives MaxSelectionCount (500).
            strMessage = string.Format(strMessage, MaxSelectionCount);
          }
        }
        catch (Exception exc)
        {
          strMessage = null;
          PropertySnapIn.CheckRethrowGlobalExceptions(System.Reflection.Assembly.GetExecutingAssembly(), exc);
        }
      }
      return strMessage;
    }

    /// <summary>
    /// ctor() Initializes a new instance of PropertyView class
    /// </summary>
    public PropertyView()
      : this(null)
    {
    }

    /// <summary>
    /// ctor() Initializes a new instance of PropertyView class
    /// </summary>
    /// <param name="svcProvider">Service Provider, that is used to query services from outside the UC
    /// <para>This service provider might be used for the following services:
    /// IContext, IResourceManager, IResourceReplacer2</para>
    /// </param>
    public PropertyView(IServiceProvider svcProvider)
      : this(svcProvider, false)
    {
    }

    /// <summary>
    /// ctor() Initializes a new instance of PropertyView class
    /// </summary>
    /// <param name="svcProvider">Service Provider, that is used to query services from outside the UC
    /// <para>This service provider might be used for the following services:
    /// IContext, IResourceManager, IResourceReplacer2</para>
    /// </param>
    public PropertyView(IServiceProvider svcProvider, bool bRunningAsDialog)
    {
      DoubleBuffered = true;

      this.bRunningAsDialog = bRunningAsDialog;

      // Starts with an empty selection, so state that depends on the selection is never null
      // before the first SetSelection.
      selectionHolder = new SelectionHolder(null, null);

      serviceContainer = new System.ComponentModel.Design.ServiceContainer();
      serviceContainer.AddService(typeof(IPropertyControl), this);

      this.serviceProvider = svcProvider;

      InitializeComponent();
      PostInitialize();

      this.decoratorType = DecoratorType.Outside;
      this.decoratorStyle = DecoratorStyle.ItemSeparator;
    }

    /// <summary>
    /// Do post initiallization of the PropertyView
    /// </summary>
    private void PostInitialize()
    {
      try
      {
        // Any exception here is passed to CheckRethrowGlobalExceptions, so the view can still be
        // constructed without a working PropertyClass.
        this.propertyClass = new PropertyClass(this, Context);
        this.propertyClass.PropertySheet = this.propertySheet;
        this.propertyClass.PropertyTree = this.propertyTree;

        // Get the context snapin, if the selectionHolder IContext-Interface has not been set olready
        if (propertyClass.Context == null)
        {
          // Filled in only if PropertyClass did not already get a context from the constructor
          // argument.
          propertyClass.Context = GetService(typeof(IContext)) as IContext;
        }

        // The sheet, tree and splitter stay hidden until SetSelection sees a selection to show.
        propertyTreePanel.Visible = false;
        propertySheet.Visible = false;
        splitter1.Visible = false;
      }
      catch (Exception inE)
      {
        PropertySnapIn.CheckRethrowGlobalExceptions(this, inE);
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        ConnectOrDisconnectObjectEvents(false);
        // The sheet and tree are removed from Controls before they are disposed, and their fields
        // are set to null, so later calls that check for null skip them.
        if (this.propertySheet != null)
        {
          if (Controls.Contains(this.propertySheet))
            Controls.Remove(this.propertySheet);
          this.propertySheet.Dispose();
          this.propertySheet = null;
        }
        if (this.propertyTree != null)
        {
          if (Controls.Contains(this.propertyTree))
            Controls.Remove(this.propertyTree);
          this.propertyTree.Dispose();
          this.propertyTree = null;
        }

        if (propertyClass != null)
        {
          propertyClass.Dispose();
          propertyClass = null;
        }

        if (components != null)
        {
          components.Dispose();
        }

        /// release service container 
        if (serviceContainer != null)
        {
          // The container is only released, not disposed. The services it holds belong to other
          // owners or to this view.
          serviceContainer = null;
        }
      }

      base.Dispose(disposing);
    }
    #endregion constructor, destructor
    #endregion members: constructor


    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(this.GetType());
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.propertyTree = new Siemens.Welrator.Hmi.Utah.Framework.PropertyTree();
      this.splitter1 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Splitter();
      this.propertySheet = new Siemens.Welrator.Hmi.Utah.Framework.PropertySheet();
      this.propertyTreePanel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel();
      this.SuspendLayout();
      this.propertyTreePanel.SuspendLayout();
      //
      // imageList1
      //
      this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
      this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
      {
        int imageCount = Convert.ToInt32(resources.GetObject("imageList1.ImageListCount"));
        for (int i = 0; i < imageCount; i++)
          this.imageList1.Images.Add((Image)resources.GetObject("imageList1.ImageStream_" + i.ToString()));
      }
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      //

      this.propertyTreePanel.GetType().GetProperty("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(this.propertyTreePanel, true);
      this.propertyTreePanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.propertyTreePanel.DecorationType = DecoratorType.None;
      this.propertyTreePanel.DecorationStyle = DecoratorStyle.ItemSeparator;
      this.propertyTreePanel.DockPadding.All = 1;
      this.propertyTreePanel.Dock = System.Windows.Forms.DockStyle.Left;
      this.propertyTreePanel.Name = "propertyTreePanel";
      this.propertyTreePanel.Size = new System.Drawing.Size(150, 440);
      //
      // propertyTree
      //
      this.propertyTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.propertyTree.Dock = System.Windows.Forms.DockStyle.Fill;
      this.propertyTree.HideSelection = false;
      this.propertyTree.HotTracking = true;
      this.propertyTree.Name = "propertyTree";
      this.propertyTree.SelectedImageIndex = 1;
      this.propertyTree.ShowLines = false;
      this.propertyTree.ShowRootLines = false;
      this.propertyTree.Size = new System.Drawing.Size(165, 440);
      this.propertyTree.TabIndex = 0;
      //
      // splitter1
      //
      this.splitter1.Location = new System.Drawing.Point(165, 0);
      this.splitter1.Name = "splitter1";
      this.splitter1.Size = new System.Drawing.Size(10, 440);
      this.splitter1.TabStop = false;
      this.splitter1.BackgroundImage = (Image)resources.GetObject("Splitter.BackgroundImage");
      this.splitter1.BackgroundImageLayout = ImageLayout.Stretch;
      this.splitter1.BorderStyle = System.Windows.Forms.BorderStyle.None;
      //
      // propertySheet
      //
      this.propertySheet.DecorationType = DecoratorType.Outside;
      this.propertySheet.DecorationStyle = DecoratorStyle.ItemSeparator;
      this.propertySheet.Dock = System.Windows.Forms.DockStyle.Fill;
      this.propertySheet.Name = "propertySheet";
      this.propertySheet.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.propertySheet.DockPadding.All = 1;
      this.propertySheet.Size = new System.Drawing.Size(661, 440);
      this.propertySheet.TabIndex = 1;
      this.propertySheet.BackColor = Colors.PropertyTabPage_BackColor;
      //
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                    this.propertySheet,
                    this.splitter1,
                    this.propertyTreePanel});
      this.Name = "PropertyView";
      this.BackColor = Colors.DialogBackgroundDefault;
      this.Size = new System.Drawing.Size(905, 440);
      //
      this.propertyTreePanel.Controls.AddRange(new System.Windows.Forms.Control[] { this.propertyTree });
      this.propertyTreePanel.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion

    #region members: customizing of UC
    protected override object GetService(Type serviceType)
    {
      // Lookup order: the view's own container (which holds IPropertyControl), then the provider
      // passed in, then the site through the base class. After disposal every lookup returns null.
      object result = null;
      if (this.IsDisposed == false)
      {
        if (serviceContainer != null)
          result = serviceContainer.GetService(serviceType);

        if (result == null && serviceProvider != null)
          result = serviceProvider.GetService(serviceType);

        if (result == null)
          result = base.GetService(serviceType);
      }
      return result;
    }

    object IServiceProvider.GetService(Type serviceType)
    {
      return this.GetService(serviceType);
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);

      // Get the context snapin, if the selectionHolder IContext-Interface has not been set olready
      if (this.Visible && this.propertyClass != null && this.propertyClass.Context == null)
      {
        // The context may first become available once the control is sited and shown, so it is
        // fetched again here if it was missing at construction.
        this.propertyClass.Context = GetService(typeof(IContext)) as IContext;
      }
    }

    /// <summary>
    /// Paints the user notification, if one is pending
    /// </summary>
    /// <param name="pe">PaintEventArgs</param>
    protected override void OnPaint(PaintEventArgs pe)
    {
      // Notify the user if something unusual happened
      if (this.userNotificationState != PropertyViewUserNotification.None)
      {
        if (this.propertySheet != null && this.propertySheet.Visible)
        {
          this.propertySheet.Visible = false;
        }
        if (this.propertyTreePanel != null && this.propertyTreePanel.Visible)
        {
          this.propertyTreePanel.Visible = false;
        }

        try
        {
          // ExternalException from GDI+ is swallowed so painting continues and the notice is still
          // drawn.
          pe.Graphics.Clear(this.BackColor);
        }
        catch (ExternalException)
        {
          // IGNORE!  Intermittent GDI+ Errors
        }

        string strMessage = GetUserNotification(this.userNotificationState);

        // A missing resource or an empty text draws nothing, leaving only the cleared background.
        if (strMessage != null && string.Empty != strMessage)
        {
          pe.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
          pe.Graphics.TextContrast = 8;
          SizeF szMessage = pe.Graphics.MeasureString(strMessage, this.Font);
          // The text is centred in the client area. For example, a 300x20 text in a 905x440 view
          // is drawn at (302, 210).
          int height = (int)Math.Round(szMessage.Height);
          int width = (int)Math.Round(szMessage.Width);
          pe.Graphics.DrawString(strMessage, this.Font, Brushes.Black, (this.ClientRectangle.Width - width) / 2, (this.ClientRectangle.Height - height) / 2);
        }
      } // user message
      base.OnPaint(pe);
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      bool isKeyProcessed = false;
      // Inside a PropertyDialog the dialog's own key handling applies. Everywhere else Tab is
      // handled here, so focus moves between the tree and the sheet.
      if (this.Parent is PropertyDialog == false)
      {
        // The low 16 bits hold the key code and the high 16 bits the modifier flags. Tab gives
        // keyCode 0x09 with no modifiers; Shift+Tab gives the same code with Keys.Shift (0x10000)
        // in keyInformation.
        int keyCode = (int)keyData & 0xffff;
        Keys keyInformation = (Keys)((int)keyData & unchecked((int)0xffff0000));

        if (keyCode == (int)Keys.Tab)
        {
          // Only plain Tab and Shift+Tab are taken here. Ctrl+Tab, Alt+Tab and every other key are
          // not passed to the base class, so they return false.
          if (keyInformation == Keys.None)
            isKeyProcessed = DoProcessTabKey(true);
          else if (keyInformation == Keys.Shift)
            isKeyProcessed = DoProcessTabKey(false);
        }
      }
      else
      {
        isKeyProcessed = base.ProcessDialogKey(keyData);
      }

      return isKeyProcessed;
    }

    private bool DoProcessTabKey(bool forward)
    {
      // if the tree is focused, set focus in the sheet, otherwise set focus in the tree.
      if (this.ActiveControl != null && this.propertyTree == this.ActiveControl)
      {
        // Moves focus to the next or previous child inside the sheet, wrapping around. Select()
        // then makes the sheet the active control of this view.
        this.propertySheet.SelectNextControl(null, forward, true, true, true);
        this.propertySheet.Select();
      }
      else
      {
        this.propertyTree.Select();
      }
      // Always reports the key as handled, even when no control took focus, so Tab never leaves
      // this view.
      return true;
    }
    #endregion members: customizing of UC

    //--------------------------------------------------------------
    #region methods: basic
    public void SetSelection(SelectionHolder selectedObjectStorage)
    {
      if (selectedObjectStorage != null)
      {
        SetSelection(selectedObjectStorage.SelectedObject, selectedObjectStorage.SelectedObjects);
      }
      else
      {
        SetSelection(null, null);
      }
    }

    private void SetSelection(object primarySelection, object[] wholeSelection)
    {
      // Calls after disposal, or before PropertyClass exists, are ignored.
      if (this.IsDisposed == false && propertyClass != null)
      {
        // Events are detached before the selection changes and attached again afterwards. Change
        // notifications from the old objects therefore cannot reach the new sheet.
        ConnectOrDisconnectObjectEvents(false);

        // A null primary selection always shows the "no selected object" notice, whatever
        // wholeSelection holds. A null wholeSelection with a primary object counts as a single
        // selection.
        if (primarySelection == null)
          userNotificationState = PropertyViewUserNotification.NoSelectedObject;
        else if (wholeSelection != null)
        {
          // More than MaxSelectionCount objects (500) shows a notice instead of the sheet. Exactly
          // 500 is still shown.
          if (PropertyView.MaxSelectionCount < wholeSelection.Length)
            userNotificationState = PropertyViewUserNotification.MaxSelectionNumber;
          else
            userNotificationState = PropertyViewUserNotification.None;
        }
        else
          userNotificationState = PropertyViewUserNotification.None;

        if (userNotificationState == PropertyViewUserNotification.None)
        {
          if (this.propertySheet != null)
            this.propertySheet.Visible = true;
          if (this.propertyTreePanel != null)
            this.propertyTreePanel.Visible = true;
          if (this.splitter1 != null)
            this.splitter1.Visible = true;

          propertyClass.SetSelection(primarySelection, wholeSelection);
        }
        else
        {
          // The sheet is emptied so it does not keep showing the previous objects behind the
          // notice. Reconnecting afterwards therefore finds no selection.
          propertyClass.SetSelection(null, null);   // clear a wrong PropertySheet

          if (this.propertySheet != null)
            this.propertySheet.Visible = false;
          if (this.propertyTreePanel != null)
            this.propertyTreePanel.Visible = false;
          if (this.splitter1 != null)
            this.splitter1.Visible = false;
        }
        ConnectOrDisconnectObjectEvents(true);
      }
    }

    private void ConnectOrDisconnectObjectEvents(bool bConnect)
    {
      // Disconnect
      if (saveHMIObjectEvents != null)
      {
        for (int srcLoop = 0; srcLoop < saveHMIObjectEvents.Length; ++srcLoop)
        {
          if (saveHMIObjectEvents[srcLoop] != null)
          {
            saveHMIObjectEvents[srcLoop].ObjectChangedEvent -= new ObjectChangedEventHandler(this.ObjectChangedEvent_Handler);
          }
        }
        saveHMIObjectEvents = null;
      }
      if (saveTriggerPropertySheetAction != null)
      {
        saveTriggerPropertySheetAction.ActiveCategoryChanged -= new EventHandler(this.ActiveCategoryChangedEvent_Handler);
        saveTriggerPropertySheetAction = null;
      }

      // and maybe (re-)connect all again
      if (bConnect)
      {
        if (propertyClass != null && propertyClass.SelectedObjects != null)
        {
          if (0 < propertyClass.SelectedObjects.Length)
          {
            // One slot per selected object. Slots stay null for objects that do not expose
            // IHmiObjectEvents, and the disconnect loop skips those slots.
            saveHMIObjectEvents = new IHmiObjectEvents[propertyClass.SelectedObjects.Length];

            for (int srcLoop = 0; srcLoop < saveHMIObjectEvents.Length; ++srcLoop)
            {
              saveHMIObjectEvents[srcLoop] = HmiObjectHelper.IHmiObjectEventsFromObject(propertyClass.SelectedObjects[srcLoop]);
              if (saveHMIObjectEvents[srcLoop] != null)
              {
                saveHMIObjectEvents[srcLoop].ObjectChangedEvent += new ObjectChangedEventHandler(this.ObjectChangedEvent_Handler);
              }
            }
          }

          saveTriggerPropertySheetAction = propertyClass.SelectedObject as ITriggerPropertySheetAction;
          // This local only decides whether a trigger is needed now. The re-entry guard is the
          // field of the same name, which TriggerActiveCategoryChange sets.
          bool bActiveCategoryChangePending = false;
          if (saveTriggerPropertySheetAction != null)
          {
            saveTriggerPropertySheetAction.ActiveCategoryChanged += new EventHandler(this.ActiveCategoryChangedEvent_Handler);
            bActiveCategoryChangePending = true;
          }
          else
          {
            // Without an ITriggerPropertySheetAction object, a request stored earlier by handle is
            // still honoured once the new selection is in place.
            lock (this)
            {
              if (this.activeCategoryChangeRequestsFromDynamic != null && 0 < this.activeCategoryChangeRequestsFromDynamic.Count)
              {
                bActiveCategoryChangePending = true;
              }
            }
          }
          if (bActiveCategoryChangePending)
          {
            TriggerActiveCategoryChange();
          }
        }
      }
    }

    private void ActiveCategoryChangedEvent_Handler(object sender, System.EventArgs e)
    {
      TriggerActiveCategoryChange();
    }

    internal void TriggerActiveCategoryChangeFromDynamic(HmiObjectHandle objHandle, string categoryName)
    {
      // Requests with an empty handle are ignored, because they could never match a selected
      // object.
      if (objHandle.IsEmpty == false)
      {
        // Requests are keyed by object handle id. A newer request for the same object replaces the
        // older one.
        lock (this)
        {
          if (this.activeCategoryChangeRequestsFromDynamic == null)
            this.activeCategoryChangeRequestsFromDynamic = new Hashtable();
          this.activeCategoryChangeRequestsFromDynamic[objHandle.Id] = categoryName;
        }

        TriggerActiveCategoryChange();
      }
    }

    private void TriggerActiveCategoryChange()
    {
      if (this.IsDisposed == false)
      {
        bool bProcessIt = false;
        lock (this)
        {
          // The pending flag collapses several requests that arrive before the queued call runs
          // into one call. It is cleared inside
          // ActivateCategoryAfterActiveCategoryChangedEvent, or below when no window handle exists.
          if (this.bActiveCategoryChangePending == false)
          {
            this.bActiveCategoryChangePending = true;
            bProcessIt = true;
          }
        }
        if (bProcessIt)
        {
          // BeginInvoke needs a window handle. Without one the call is not queued, and the pending
          // flag is cleared so a later request can be processed.
          if (this.IsHandleCreated)
          {
            // Wait after setSelection is ready
            System.Windows.Forms.MethodInvoker miCall = new System.Windows.Forms.MethodInvoker(ActivateCategoryAfterActiveCategoryChangedEvent);
            // Queued rather than called directly, so the category is activated after the current
            // SetSelection run has finished building the tree.
            this.BeginInvoke(miCall);
          }
          else
          {
            lock (this)
            {
              this.bActiveCategoryChangePending = false;
            }
          }
        }
      }
    }

    private void ActivateCategoryAfterActiveCategoryChangedEvent()
    {
      if (this.IsDisposed == false && this.propertyClass != null && this.propertyTree != null)
      {
        string dynamicCategoryToActivate = null;
        string dynamicCategoryToActivateDinarList = null;

        lock (this)
        {
          // Runs only if a request is still pending, so a second queued call for the same request
          // does nothing.
          if (this.bActiveCategoryChangePending)
          {
            try
            {
              if (this.activeCategoryChangeRequestsFromDynamic != null && 0 < this.activeCategoryChangeRequestsFromDynamic.Count)
              {
                object[] selectedObjectsList = this.propertyClass.SelectedObjects;
                if (selectedObjectsList != null)
                {
                  for (int soLoop = 0; soLoop < selectedObjectsList.Length; ++soLoop)
                  {
                    IHmiObject hmiObj = HmiObjectHelper.IHmiObjectFromObject(selectedObjectsList[soLoop], true);
                    if (hmiObj != null)
                    {
                      if (hmiObj.Handle.IsEmpty == false)
                      {
                        dynamicCategoryToActivate = this.activeCategoryChangeRequestsFromDynamic[hmiObj.Handle.Id] as string;
                        if (dynamicCategoryToActivate != null)
                        {
                          // The first selected object with a stored request wins. All other stored
                          // requests are then dropped, so they are not applied to a later
                          // selection.
                          this.activeCategoryChangeRequestsFromDynamic.Clear();
                          break;
                        }
                      }
                    }
                  }
                }
              }

              ITriggerPropertySheetAction iTriggerPropertySheet = this.propertyClass.SelectedObject as ITriggerPropertySheetAction;
              if (iTriggerPropertySheet != null)
              {
                dynamicCategoryToActivateDinarList = iTriggerPropertySheet.ActiveCategory;
              }
            }
            finally
            {
              // Cleared in finally so that an exception during lookup does not block all later
              // category requests.
              this.bActiveCategoryChangePending = false;
            }
          }
        }
        // A request stored by handle takes precedence over the category reported by the
        // ITriggerPropertySheetAction object. The page is activated outside the lock.
        if (dynamicCategoryToActivate != null)
        {
          this.propertyTree.ActivateCategoryPage(dynamicCategoryToActivate);
        }
        else if (dynamicCategoryToActivateDinarList != null)
        {
          this.propertyTree.ActivateCategoryPage(dynamicCategoryToActivateDinarList);
        }
      }
    }

    protected void ObjectChangedEvent_Handler(Object sender, Siemens.Welrator.Hmi.Utah.Common.Base.ObjectChangedEventArgs e)
    {
      if (propertyClass != null && propertyClass.IsDisposed == false)
      {
        string propertyName = e.PropertyName;
        // Events without a property name, or for a deleted or missing selected object, are
        // ignored.
        if (HmiObjectHelper.IsDeletedHMIObject(propertyClass.SelectedObject) == false && sender != null && propertyClass.SelectedObject != null &&
            string.IsNullOrEmpty(propertyName) == false)
        {
          // The name is looked up on the primary selected object only, even when the event came
          // from another selected object.
          PropertyDescriptorCollection propDescCol = TypeDescriptor.GetProperties(propertyClass.SelectedObject);
          if (propDescCol != null && 0 < propDescCol.Count)
          {
            PropertyDescriptor propInTypeDescriptor = propDescCol[propertyName];
            if (propInTypeDescriptor != null)
            {
              RefreshPropertiesAttribute rpAttribute = propInTypeDescriptor.Attributes[typeof(RefreshPropertiesAttribute)] as
                                                                 System.ComponentModel.RefreshPropertiesAttribute;
              // Only RefreshProperties.All triggers a tree update. The flag lets many change
              // events arriving in one burst queue just one update.
              if (this.bNeedUpdateTreeAfterObjectChanged == false && rpAttribute != null && rpAttribute.RefreshProperties == RefreshProperties.All)
              {
                this.bNeedUpdateTreeAfterObjectChanged = true;
                // Wait after all other reaction are ready
                System.Windows.Forms.MethodInvoker miCall = new System.Windows.Forms.MethodInvoker(UpdateTreeAfterObjectChangedEventCollector);
                // Queued so the tree is rebuilt once, after all other handlers for the change have
                // run.
                this.BeginInvoke(miCall);
              }
            }
          }
        }
      }
    }

    private void UpdateTreeAfterObjectChangedEventCollector()
    {
      // Reset before updating, so a change raised during the update can queue a fresh one.
      this.bNeedUpdateTreeAfterObjectChanged = false;
      if (propertyClass != null && HmiObjectHelper.IsDeletedHMIObject(propertyClass.SelectedObject) == false && this.propertyTree != null)
      {
        this.propertyTree.UpdateAllEventNodes(true);
      }
    }

    /// <summary>
    /// Method CultureChanged called when the application language is changed
    /// <param name="cultureInfo">new Culture</param>
    /// </summary>
    public void SetCulture(CultureInfo cultureInfo)
    {
      // After disposal the language change is ignored, because the sheet and PropertyClass are no
      // longer usable.
      if (this.IsDisposed == false)
      {
        // Update the sheet
        this.propertySheet.CultureChanged();

        // Update the current object
        this.propertyClass.CultureChanged();

        // Invalidates the children too, so labels drawn with the old culture are repainted.
        this.Invalidate(true); // do a full redraw so labels get the chance to update too
      }
    }

    /// <summary>
    /// Method EditingLanguageChanged called when the editor language is changed
    /// </summary>
    public void EditingLanguageChanged()
    {
      if (this.IsDisposed == false)
      {
        // Update the sheet
        this.propertySheet.EditingLanguageChanged();
      }
    }
    #endregion methods: basic

    //--------------------------------------------------------------
    #region members: IPropertyControl, IFrameManAttributes
    ISnapIn IPropertyControl.SnapIn
    {
      get
      {
        return GetService(typeof(ISnapIn)) as ISnapIn;
      }
    }

    bool IPropertyControl.RunAsDialog
    {
      get
      {
        return bRunningAsDialog;
      }
      set
      {
        bRunningAsDialog = value;
      }
    }

    bool IPropertyControl.UpdateToolbar(string MyView)
    {
      // Always reports success, and the toolbar is left unchanged.
      return true;
    }

    string IPropertyControl.Caption
    {
      get
      {
        return caption;
      }
      set
      {
        ((Control)this).SuspendLayout();
        caption = value;
        ((Control)this).ResumeLayout(false);
      }
    }

    #region IFrameManAttributes Members

    bool IFrameManAttributes.KeepVisible
    {
      get
      {
        bool keepVisible = false;
        // A sheet that does not implement IFrameManAttributes counts as not keep-visible.
        IFrameManAttributes fma = propertySheet as IFrameManAttributes;
        if (fma != null)
          keepVisible = fma.KeepVisible;
        return keepVisible;
      }
    }

    #endregion
    #endregion

    //--------------------------------------------------------------

    #region members: custom properties
    public IContext Context
    {
      get
      {
        // Resolved on every call through GetService, so it may be null until a provider or site
        // supplies IContext.
        return GetService(typeof(IContext)) as IContext;
      }
    }

    public IResourceManager ResourceManager
    {
      get
      {
        // Asks only the local container, not the external provider or the site.
        return serviceContainer.GetService(typeof(IResourceManager)) as IResourceManager;
      }
    }

    public PropertyClass PropertyClass
    {
      get
      {
        return propertyClass;
      }
    }
    #endregion members: custom properties
  }

  internal class PropertyViewDebugCategories
  {
    private const string ObjectNameDebugString = "PropertyView";
    internal const string Error = ObjectNameDebugString + ".Error";
    internal const string Warning = ObjectNameDebugString + ".Warning";
    internal const string Trace = ObjectNameDebugString + ".Trace";
    internal const string TraceNodeMemory = Trace + ".NodeMemory";

    /// <summary>
    /// Private constructor: the class only holds constant strings and is never created.
    /// </summary>
    private PropertyViewDebugCategories()
    {
    }
  }

  /// <summary>
  /// Summary description for ReflectionUtilities.
  /// </summary>
  /// 
  /// Collected utility functions for accessing properties of an object via reflection in different ways.
  /// All functions are static.
  public abstract class ReflectionUtilities
  {
    /// <summary>
    /// Function to find out all categories used for the props of 
    /// a specified object
    /// </summary>
    /// <param name="inspectObject">object to inspect</param>
    /// <returns>all categories</returns>
    public static string[] GetObjectCategories(object inspectObject)
    {
      string[] names = null;
      if (inspectObject != null)
      {
        // List for intermediate building
        System.Collections.ArrayList categoryNames = null;
        try
        {
          // get all visible props
          PropertyDescriptorCollection props =
                          TypeDescriptor.GetProperties(inspectObject, new Attribute[] { new BrowsableAttribute(true) }, false);
          categoryNames = new System.Collections.ArrayList();
          foreach (PropertyDescriptor prop in props)
          {
            if (prop != null)
            {
              AttributeCollection att = prop.Attributes;
              if (att != null && 0 < att.Count)
              {
                // try to get a category
                CategoryAttribute categoryAttribute = att[typeof(CategoryAttribute)] as CategoryAttribute;
                if (categoryAttribute != null && string.Empty != categoryAttribute.Category)
                {
                  string newCategory = categoryAttribute.Category;
                  // "(General)" is folded into "General", so both spellings produce one category.
                  if ("(General)" == newCategory)
                  {
                    newCategory = "General";
                  }
                  // Categories stay in the order they are first found, with no duplicates.
                  if (false == categoryNames.Contains(newCategory))
                  {
                    categoryNames.Add(newCategory);
                  }
                }
              }
            }
          }
          // object might provide categories by typedescriptor
          AttributeCollection objectAttributes = System.ComponentModel.TypeDescriptor.GetAttributes(inspectObject);
          if (objectAttributes != null && 0 < objectAttributes.Count)
          {
            CategoryAttribute categoryAttribute = objectAttributes[typeof(CategoryAttribute)] as CategoryAttribute;
            // An object-level category is added only when it is not the default CategoryAttribute,
            // so objects without one do not add a default category.
            if (categoryAttribute != null && string.Empty != categoryAttribute.Category && categoryAttribute.IsDefaultAttribute() == false)
            {
              if (false == categoryNames.Contains(categoryAttribute.Category))
              {
                categoryNames.Add(categoryAttribute.Category);
              }
            }
          }
        }
        catch (Exception e)
        {
          // After a failure, any categories already collected are still returned.
          PropertySnapIn.CheckRethrowGlobalExceptions(System.Reflection.Assembly.GetExecutingAssembly(), e);
        }

        // convert collected names if required
        if (categoryNames != null && 0 < categoryNames.Count)
        {
          names = new string[categoryNames.Count];
          categoryNames.CopyTo(names);
        }
      }
      return names;
    }
  }

  /// <summary>
  /// Summary description for NameObjectCollection.
  /// 
  ///  Dataholder class for holding data items with a qualifying name.
  ///  Individual items can be accessed within this collection class by 
  ///  properties and Enumerator support.
  /// </summary>
  public class NameObjectCollection : System.Collections.Specialized.NameObjectCollectionBase
  {
    public object this[string Name]
    {
      get
      {
        // A missing name returns null, just as a stored null value does.
        return (BaseGet(Name));
      }
      set
      {
        BaseSet(Name, value);
      }
    }
    public object this[int index]
    {
      get
      {
        return (BaseGet(index));
      }
      set
      {
        BaseSet(index, value);
      }
    }
    public void Add(string Name, object val)
    {
      // The base allows duplicate names. The name indexer then returns the first matching entry.
      BaseAdd(Name, val);
    }
    public void Add(object Name, object val)
    {
      // The key is Name.ToString(), so a null Name throws. Different objects with the same text
      // share one key.
      BaseAdd(Name.ToString(), val);
    }
    public void Clear()
    {
      BaseClear();
    }

    public bool Contains(string Name)
    {
      // Compares keys case-sensitively, while the base lookup used by the indexer and Remove
      // ignores case by default. A name in different case can therefore be found by the indexer
      // and still not be reported by Contains.
      foreach (string s in BaseGetAllKeys())
        if (s == Name)
          return true;
      return false;
    }
    public void Remove(string Name)
    {
      BaseRemove(Name);
    }
    public void RemoveAt(int index)
    {
      BaseRemoveAt(index);
    }
  }
}
