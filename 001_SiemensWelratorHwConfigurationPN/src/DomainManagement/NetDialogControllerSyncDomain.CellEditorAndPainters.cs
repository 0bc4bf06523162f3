/*
 * Supplies the grid pieces of the sync domain dialog: a participants list rebuilt from the
 * selected IO system or interface submodule and ordered by RT class and sync role, a text box
 * editor for the name of the placeholder IO system row, cell painters that set editability and
 * grey backgrounds, an object picker context scoped to the project navigator, and a command target
 * for the IO systems grid. LoadSource fills the participant items, copies the controller's
 * read-only flag into their adapters and then sorts. The painters read the grid item stored in
 * each row's Identifier or cell content. The editor and the IO system painter share the editor's
 * BrowseButton flag, which picks the drop-down button that gets drawn.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.GenericBrowser.Services;
using Siemens.Automation.CommonServices.GenericBrowser.StateFactories;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.RecentlyUsedObjectsNavigation;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
using Siemens.Welrator.HwConfiguration.BusinessLogic.NetDatabaseUtilities.DataAccess;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Resources;
using Siemens.Welrator.HwConfiguration.PNFunctions.Services;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
  internal sealed partial class NetDialogControllerSyncDomain : PropertyViewControllerBase, IDisposable
  {
    #region Subclasses

    internal sealed partial class SyncDomainParticipantsViewData : ViewData
    {
      #region Private Methods

      /// <summary>
      /// Rebuilds m_Items from the given object. Old items are unregistered before the list is
      /// cleared, so discarded rows stop reacting to model events. A null source ends with an empty
      /// list and a view update, and it skips the read-only pass, the m_Source assignment and the
      /// sort.
      /// </summary>
      private void LoadSource(IConfigBase source)
      {
        // Unregister the events of the previous items
        foreach (SyncDomainParticipantsGridItem item in m_Items)
        {
          item.UnregisterEvents();
        }
        m_Items.Clear();

        if (source == null)
        {
          UpdateView();
          return;
        }

        // An object whose subtype is both a bus system and an IO system is treated as an IO
        // system. Anything else is treated as an interface submodule.
        Subtype subtype = Subtype.Get(source);
        if (subtype != null && subtype.BusSystem && subtype.IOSystem)
        {
          // IO system
          string devName;
          // The Master link leads to the controller's interface. Its Parent link gives the
          // submodule that becomes the first row, typed as Device. If either link is missing, this
          // row is left out.
          IConfigBase parent = source.LinkAccess.GetLinkedObject((int) MastersystemData.Master);
          if (parent != null)
          {
            IConfigBase subMaster = parent.LinkAccess.GetLinkedObject((int) DeviceItemData.Parent);
            if (subMaster != null)
            {
              // The station name comes from the owning device node's "PnNameOfStationVirtual"
              // attribute, with an empty string as the default.
              devName = NavigationUtilities.GetNode(subMaster, Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess.NodeType.Device).AttributeAccess.GetAnyAttribute("PnNameOfStationVirtual",
                                                                                new AttributeAccessCode(), string.Empty);

              SyncDomainParticipantsGridItem item = new SyncDomainParticipantsGridItem(m_SyncDomain, subMaster, devName,
                                                                                       PnInterfaceType.Device, this);
              item.RegisterEvents();
              m_Items.Add(item);
            }
          }

          // Each head module in the IO system adds one IOController row, keyed by the head
          // module's parent and also carrying the head module itself. Head modules without a
          // parent are skipped.
          IConfigObjectCollection headModules = source.LinkAccess.GetObjectCollection((int) MastersystemData.HeadModules);
          if (headModules != null)
          {
            foreach (IConfigBase headModule in headModules)
            {
              IConfigBase subMaster = headModule.LinkAccess.GetLinkedObject((int) DeviceItemData.Parent);
              if (subMaster != null)
              {
                devName = NavigationUtilities.GetNode(subMaster, Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess.NodeType.Device).AttributeAccess.GetAnyAttribute("PnNameOfStationVirtual",
                                                                                  new AttributeAccessCode(), string.Empty);

                SyncDomainParticipantsGridItem item = new SyncDomainParticipantsGridItem(m_SyncDomain, subMaster, devName,
                                                                                         headModule, PnInterfaceType.IOController, this);
                item.RegisterEvents();
                m_Items.Add(item);
              }
            }
          }
        }
        else
        {
          // Interface submodule
          if (AttributeUtilities.IsActiveProfinetInterfaceSubmodule(source))
          {
            string devName;
            devName = NavigationUtilities.GetNode(source, Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess.NodeType.Device).AttributeAccess.GetAnyAttribute("PnNameOfStationVirtual",
                                                                           new AttributeAccessCode(), string.Empty);

            SyncDomainParticipantsGridItem item = new SyncDomainParticipantsGridItem(m_SyncDomain, source, devName,
                                                                                     PnInterfaceType.Device, this);
            item.RegisterEvents();
            m_Items.Add(item);
          }
        }

        // This runs after every item exists, so each new row's adapters pick up the controller's
        // current read-only state.
        SetPropertyAdapterReadOnlyState();

        m_Source = source;
        // Sorts with no column and no sort order once m_Source has been set.
        SortGrid(null, ColumnSortOrder.None);
      }

      /// <summary>
      /// Copies the controller's m_IsReadOnly into both the RT class adapter and the sync role
      /// adapter of every item. Items added later do not get it unless this runs again.
      /// </summary>
      private void SetPropertyAdapterReadOnlyState()
      {
        m_Items.ForEach(p =>
                          {
                            p.RtClassAdapter.ReadOnly = m_NetDialogCtrlSyncDomain.m_IsReadOnly;
                            p.SyncRoleAdapter.ReadOnly = m_NetDialogCtrlSyncDomain.m_IsReadOnly;
                          });
      }

      /// <summary>
      /// Returns true when source should be placed before itemToCompare. The same interface
      /// submodule counts as before itself. A Device source is always first, and a Device compared
      /// item puts a non-Device source after it. Rows with the same RT class are ranked by sync
      /// role. Rows with different RT classes are ranked by class. Rows equal in both are ordered
      /// by ordinal name, so "A" vs "B" gives true and "B" vs "A" gives false.
      /// </summary>
      private bool IsBeforeInOrder(SyncDomainParticipantsGridItem source, SyncDomainParticipantsGridItem itemToCompare)
      {
        // Permit the sorting operation of a row with itself.
        if (source.InterfaceSubmodule.Equals(itemToCompare.InterfaceSubmodule))
        {
          return true;
        }

        // I-Devices on the top.
        if (source.ItemType == PnInterfaceType.Device)
        {
          return true;
        }
        
        if (itemToCompare.ItemType == PnInterfaceType.Device)
        {
          return false;
        }

        // Sync master on the top, sync slave at the end
        // Attribute PN_IrtSyncRole of sync master is greater ("synchronous master (Sync Master)" = 2) than the sync slave attribute ("synchronous slave (End)" == 4)
        // Therefore, we have to compare against sync roles "slave" explicitly.
        bool beforeInOrder = true;
        PnIrtSyncRole sourceSyncRole = source.GetSyncRole();
        PnIrtSyncRole compareSyncRole = itemToCompare.GetSyncRole();
        PnRtClass sourceRtClass = source.GetRtClass();
        PnRtClass compareRtClass = itemToCompare.GetRtClass();
        if (sourceRtClass == compareRtClass && sourceSyncRole == compareSyncRole)
        {
          if (string.CompareOrdinal(source.Name, itemToCompare.Name) > 0)
          {
            beforeInOrder = false;
          }
        }
        else if (sourceRtClass == compareRtClass)
        {
          // Ranks roles as ClockMaster, then SyncMaster, then SendClockSlave, then ClockSlave and
          // IsolatedSlave. Example: a ClockSlave source against a SyncMaster gives false, so the
          // master goes first. Any other source role gives false.
          switch (sourceSyncRole)
          {
            case PnIrtSyncRole.IsolatedSlave: 
            case PnIrtSyncRole.ClockSlave:
              beforeInOrder = !(compareSyncRole == PnIrtSyncRole.ClockMaster ||
                              compareSyncRole == PnIrtSyncRole.SyncMaster ||
                              compareSyncRole == PnIrtSyncRole.SendClockSlave);
              break;

            case PnIrtSyncRole.SendClockSlave:
              beforeInOrder = !(compareSyncRole == PnIrtSyncRole.ClockMaster || compareSyncRole == PnIrtSyncRole.SyncMaster);
              break;

            case PnIrtSyncRole.SyncMaster:
              beforeInOrder = compareSyncRole != PnIrtSyncRole.ClockMaster;
              break;

            case PnIrtSyncRole.ClockMaster:
              // No role is ranked above a ClockMaster.
              beforeInOrder = true;
              break;

            default:
              beforeInOrder = false;
              break;
          }
        }
        else
        {
          // An RtClassOne source always goes first. RtClassTwoWithIso goes before everything
          // except RtClassOne. RtClassTwoWithoutIso and any other class give false.
          switch (sourceRtClass)
          {
            case PnRtClass.RtClassOne:
              beforeInOrder = true;
              break;
            case PnRtClass.RtClassTwoWithIso:
              beforeInOrder = compareRtClass != PnRtClass.RtClassOne;
              break;
            case PnRtClass.RtClassTwoWithoutIso:
              beforeInOrder = false;
              break;
            default:
              beforeInOrder = false;
              break;
          }
        }

        return beforeInOrder;
      }

      #endregion Private Methods

      #region Internal Methods

      /// <summary>
      /// Forwards to the owning controller so that items can have the bandwidth text boxes and
      /// image redrawn.
      /// </summary>
      internal void RefreshBandwidthInformations()
      {
        m_NetDialogCtrlSyncDomain.RefreshBandwidthTexboxesAndImage();
      }

      #endregion
    }


    /// <summary>
    /// Edits the name of the placeholder IO system row in a text box. Every text change asks
    /// m_AcfDomainManagement to refresh its tree.
    /// </summary>
    internal class IoSystemsDropDownCellEditor : CellEditor
    {
      #region Private Fields

      /// <summary>
      /// Created lazily by CreateEditorControl and reused until disposed. It is null after
      /// DisposeAttachedSubControls.
      /// </summary>
      private Siemens.Automation.UI.Controls.TextBox m_DropDownDlg;
      private readonly ServiceContainer m_ServiceContainer;

      private readonly AcfDomainManagement m_AcfDomainManagement;

      #endregion

      #region Public Properties

      /// <summary>
      /// Read by IoSystemUITypeCellPainter. When true, a combo box button is drawn; otherwise an
      /// arrow button is attached to the cell text.
      /// </summary>
      public bool BrowseButton { get; set; }

      #endregion

      #region Construction

      public IoSystemsDropDownCellEditor(ServiceContainer serviceContainer, AcfDomainManagement acfDomainManagement) : base(serviceContainer)
      {
        m_ServiceContainer = serviceContainer;
        m_AcfDomainManagement = acfDomainManagement;
      }

      #endregion

      #region Protected Methods

      /// <summary>
      /// Only dummy rows get an editor; real IO system rows return null. A new text box starts with
      /// the row's name, and a live one is returned as it is.
      /// </summary>
      protected override Control CreateEditorControl()
      {
        SyncDomainIoSystemsGridItem gridItem = AssociatedCell.CellData.Content.ReferringObject as SyncDomainIoSystemsGridItem;
        if (gridItem == null || !gridItem.IsDummy)
        {
          return null;
        }

        if (m_DropDownDlg == null || m_DropDownDlg.IsDisposed)
        {
          m_DropDownDlg = new Siemens.Automation.UI.Controls.TextBox();
          m_DropDownDlg.Text = gridItem.Name;
        }

        return m_DropDownDlg;
      }

      protected override void ProcessKeyForSpecificEditor(object sender, KeyEventArgs args)
      {
      }

      /// <summary>
      /// Always reports true, whether or not there was a text box to dispose.
      /// </summary>
      protected override bool DisposeAttachedSubControls()
      {
        if (m_DropDownDlg != null && !m_DropDownDlg.IsDisposed)
        {
          m_DropDownDlg.Dispose();
          m_DropDownDlg = null;
        }

        return true;
      }

      #endregion Protected Methods

      #region Protected Virtual Methods

      protected override Control GetEditorControl()
      {
        return m_DropDownDlg;
      }

      /// <summary>
      /// Returns the text box text, or null when no live text box exists. If the box has focus,
      /// focus is moved to the grid before the text is read.
      /// </summary>
      protected override object GetEditedValue()
      {
        object returnValue = null;
        if (m_DropDownDlg != null && !m_DropDownDlg.IsDisposed)
        {
          if (m_DropDownDlg.Focused)
          {
            AssociatedGrid.Focus();
          }

          returnValue = m_DropDownDlg.Text;
        }

        return returnValue;
      }

      /// <summary>
      /// Wires the grid's key, mouse and focus handlers and the tree-refresh handler. It returns
      /// true only when the context is ICellContextData and the box was placed and styled. Without
      /// initialization arguments or a live box, nothing is wired and the result is false.
      /// </summary>
      protected override bool InitializeEditorControl(InitializationEventArgs initializationArgs, IContext context)
      {
        bool returnValue = false;

        if ((initializationArgs != null) && (m_DropDownDlg != null) && !m_DropDownDlg.IsDisposed)
        {
          m_DropDownDlg.KeyDown += initializationArgs.KeyHandler;
          m_DropDownDlg.MouseMove += initializationArgs.MouseHandler;
          m_DropDownDlg.GotFocus += initializationArgs.GotFocusHandler;

          ICellContextData data = context as ICellContextData;
          if (data != null)
          {
            m_DropDownDlg.Location = new Point(data.UsableRectangle.X, data.UsableRectangle.Y);
            m_DropDownDlg.Font = data.Font;
            m_DropDownDlg.Size = new Size(data.UsableRectangle.Width, data.UsableRectangle.Height);
            m_DropDownDlg.BackColor = data.BackColor;
            m_DropDownDlg.ForeColor = data.ForeColor;
            // The cell's current value replaces the name set when the box was created. A null
            // value gives null text.
            m_DropDownDlg.Text = data.CurrentValue?.ToString();
            returnValue = true;
          }

          m_DropDownDlg.DisplayContextMenu = DisplayContextMenu;
          m_DropDownDlg.TextChanged += OnTextChanged;
        }

        return returnValue;
      }

      /// <summary>
      /// After the base handling, a BeginEdit opens the box's drop-down. Other edit modes leave it
      /// unchanged.
      /// </summary>
      protected override void  DoEdit(object sender, CellEditEventArgs e)
      {
 	      base.DoEdit(sender, e);
        if (e != null && e.EditMode == EditModes.BeginEdit && m_DropDownDlg != null)
        {
          m_DropDownDlg.DroppedDown = true;
        }
      }


      /// <summary>
      /// Refreshes the tree if the text in the text box is changed
      /// </summary>
      /// <param name="sender">EventSender being the text box</param>
      /// <param name="e">EventArgs</param>
      private void OnTextChanged(object sender, EventArgs e)
      {
        m_AcfDomainManagement.RefreshTree();
      }

      #endregion Protected Virtual Methods
    }


    internal class IoSystemsStringCellPainter : StringCellPainter
    {
      /// <summary>
      /// A row with an IO system, an empty IsSyncMaster value and IsSynchronised set becomes
      /// NotSelectable; every other row becomes NotEditable. Editable is set to Yes before the base
      /// call, so the base handling sees it together with the restriction. The background is
      /// applied last.
      /// </summary>
      protected override void HandleCellRestrictions()
      {
        SyncDomainIoSystemsGridItem item = (SyncDomainIoSystemsGridItem)AssociatedCell.AssociatedRow.Identifier;

        if (item.IoSystem != null && string.IsNullOrEmpty(item.IsSyncMaster) && item.IsSynchronised)
        {
          AssociatedCell.CellData.CellRestriction = CellRestrictions.NotSelectable;
        }
        else
        {
          AssociatedCell.CellData.CellRestriction = CellRestrictions.NotEditable;
        }
        Editable = Editable.Yes;
        base.HandleCellRestrictions();
        HandleBackColor();
      }
    }


    /// <summary>
    /// Configures the object picker: the tree is scoped to the project navigator's keywords, the
    /// list view scope starts as "ProjectNavigator", and creating new objects is switched off.
    /// Filters, sorters, constraints, the default parent and services all return null.
    /// </summary>
    internal class IoSystemsObjectPickerContext : IObjectPickerContext, IServiceProvider
    {
      #region Fields

      private readonly IWorkingContext m_WorkingContext;
      private BrowsableCollection m_RootObjectCollection;
      private string[] listViewScope;

      private ObjectPickerTreeOption m_DefaultTreeOption = ObjectPickerTreeOption.AllEnabled;

      #endregion

      #region Construction

      public IoSystemsObjectPickerContext(IWorkingContext workingContext)
      {
        m_WorkingContext = workingContext;

        IStateFactoryProvider stateFactoryProvider = m_WorkingContext.DlcResolver.Get<IStateFactoryProvider>();

        // The scope keywords come from a project navigator tree state built by the state factory
        // provider, which the working context's resolver supplies.
        TreeBrowsingContext = new BrowsingContext("ProjectNavigator",
            stateFactoryProvider.ProjectNavigation.CreateStateForTreeView(NavigationTreeViewMode.ProjectNavigator).ScopeKeywords.ToArray());

        //disable creation of new objects in object picker
        NewOptions = new ObjectPickerNewOption(false, null);
        SetListViewScope(new[] { "ProjectNavigator" });
      }

      #endregion

      #region Public Properties

      public bool EnableShowProperties
      {
        get { return true; }
      }

      #endregion

      #region IObjectPickerContext

      string[] IObjectPickerContext.GetGenericBrowserListViewScopes()
      {
        return GetListViewScope();
      }

      /// <summary>
      /// Returns a copy, so changes made by callers do not reach the stored scope.
      /// </summary>
      public string[] GetListViewScope()
      {
        string[] retVal = new string[listViewScope.Length];
        listViewScope.CopyTo(retVal, 0);

        return retVal;
      }

      /// <summary>
      /// Rejects null with ArgumentNullException. Otherwise it keeps the caller's array reference
      /// as it is.
      /// </summary>
      public void SetListViewScope(string[] value)
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }

        listViewScope = value;
      }

      public IWorkingContext WorkingContext
      {
        get
        {
          return m_WorkingContext;
        }
      }

      public IObjectPickerNewOption NewOptions { get; set; }
    
      public ObjectPickerTreeOption TreeOptions
      {
        get
        {
          return m_DefaultTreeOption;
        }
        set
        {
          m_DefaultTreeOption = value;
        }
      }

      public IBrowsableCollection RootObjectCollection
      {
        get
        {
          return m_RootObjectCollection;
        }
        set
        {
          // The cast accepts null but throws InvalidCastException for any other
          // IBrowsableCollection that is not a BrowsableCollection.
          m_RootObjectCollection = (BrowsableCollection) value;
        }
      }

      public StringDictionary NamedFilterValues
      {
        get 
        {
          return null;
        }
      }

      public IBrowsingFilter Filter
      {
        get 
        {
          return null;
        }
      }

      public IBrowsingSorter Sorter
      {
        get { return null; }
      }

      #endregion

      #region Public Properties

      public BrowsingContext TreeBrowsingContext { get; set; }

      #endregion

      #region Public Methods

      public string[] ConstrainLeafTypes()
      {
        return null;
      }

      public string[] ConstrainTypes()
      {
        return null;
      }

      public IObjectPickerDeleteConnectionInfo DeleteConnectionInfo
      {
        get
        {
          return null;
        }
      }

      public IObjectPickerState ObjectPickerState { get; set; }

      /// <summary>
      /// Returns null for every requested service type.
      /// </summary>
      public object GetService(Type serviceTyp)
      {
        return null;
      }

      public IBrowsable DefaultParent
      {
        get { return null; }
      }

      public IBrowsingFilter ListFilter
      {
        get { return null; }
      }

      #endregion
    }

    /// <summary>
    /// Draws the name cell of an IO system row. Real rows get a grey background. A dummy row whose
    /// cell is editable also gets a drop-down button, either a combo box button or an arrow, chosen
    /// by the editor's BrowseButton flag.
    /// </summary>
    internal class IoSystemUITypeCellPainter : StringCellPainter
    {
      /// <summary>
      /// Width in pixels of the drop-down button area at the right edge of the cell.
      /// </summary>
      private const int m_DropDownButtonWidth = 16;

      public override Graphics OnPaint(object sender, CellPaintEventArgs e)
      {
        bool isDummy = ((SyncDomainIoSystemsGridItem)AssociatedCell.AssociatedRow.Identifier).IsDummy;

        if (!isDummy)
        {
            // The back color is set on the cell's painter before the base paint, so real rows are
            // drawn grey. Dummy rows keep whatever color was set before.
            AssociatedCell.Painter.BackColor = Color.FromArgb(220, 220, 230);
        }

        return base.OnPaint(sender, e);
      }

      protected override void DrawCenterArea()
      {
        if (AssociatedGrid == null)
        {
          return;
        }

        // The alignment is read before the base draws the center area, so the decorated text uses
        // the alignment in effect at the start.
        Alignment textAlignment = TextAlignment;
        string cellText = string.Empty;
        SyncDomainIoSystemsGridItem gridItem = null;
        if (AssociatedCell != null && AssociatedCell.CellData != null)
        {
          gridItem = AssociatedCell.CellData.Content.ReferringObject as SyncDomainIoSystemsGridItem;
          if (gridItem != null)
          {
            cellText = gridItem.Name;
          }
        }

        base.DrawCenterArea();

        // cellText stays empty rather than null when there is no grid item. It is null only when
        // the item's Name is null, and then, as with a missing Graphics, only the base drawing is
        // done.
        if (cellText == null || Graphics == null)
        {
          return;
        }

        bool isEditable = false;
        if (AssociatedCell != null && gridItem != null)
        {
          // Both conditions are needed: the cell style must include Editable and the row must be
          // the dummy row.
          isEditable = ((AssociatedCell.CellStyle & GridCellStyles.Editable) != 0) && gridItem.IsDummy;
        }

        //  Update the attributes.
        StringDecorator stringDecorator = SetStringDecorator(cellText, textAlignment);

        // Check for editable attribute.
        if (isEditable && (AssociatedCell.Editor != null))
        {
          Decorator buttonDecorator;
          IoSystemsDropDownCellEditor cellEditor = AssociatedCell.Editor as IoSystemsDropDownCellEditor;

          // The combo box button is drawn at once in its own 16 pixel strip, and its DrawArea is
          // then reset to the whole usable rectangle. The arrow button is instead attached to the
          // string decorator and drawn together with it.
          if (cellEditor != null && cellEditor.BrowseButton)
          {
            buttonDecorator = SetButtonDecorator();
            buttonDecorator.DrawOperation();
            buttonDecorator.DrawArea = UsableRectangle;
          }
          else
          {
            // Update the attributes.
            buttonDecorator = SetArrowButtonDecorator();
            stringDecorator.SetComponent(buttonDecorator);
          }
        }

        stringDecorator.DrawOperation();
        // Takes the tooltip state from the string decorator after it has drawn.
        CellTip = stringDecorator.ShowCellTip;
      }

      private StringDecorator SetStringDecorator(string cellText, Alignment textAlignment)
      {
        StringDecorator stringDecorator = new StringDecorator();
        stringDecorator.Graphics = Graphics;

        // Set the attributes.
        stringDecorator.ThemeManager = ThemeManager;
        stringDecorator.TextColor = GetFontColor();
        stringDecorator.Font = GetFont();
        stringDecorator.DrawArea = UsableRectangle;
        stringDecorator.String = cellText;
        stringDecorator.Indent = ThemeManager.ThemeMatrices.TextOffsetFromLeft - 2;
        // This sets NoWrap on the painter's own StringFormat, so the flag remains for later paints
        // of this painter.
        StringFormat.FormatFlags |= StringFormatFlags.NoWrap;
        stringDecorator.StringFormat = StringFormat;
        stringDecorator.TextAlignment = textAlignment;
        // The baseline is measured from the top. Example: a cell 20 pixels high with
        // TextBaselineFromBottom of 5 gives a baseline of 15.
        stringDecorator.BaseLine = UsableRectangle.Height - ThemeManager.ThemeMatrices.TextBaselineFromBottom;
        stringDecorator.AssociatedCell = AssociatedCell;

        return stringDecorator;
      }

      private Decorator SetButtonDecorator()
      {
        Decorator buttonDecorator = DecoratorFactory.Instance.CreateButtonDecoratorForComboBox(this);
        buttonDecorator.Graphics = Graphics;
        // Example: a usable rectangle whose right edge is at 200 gives a button from x 184, 16
        // pixels wide and as high as the cell.
        buttonDecorator.DrawArea = new Rectangle(UsableRectangle.Right - m_DropDownButtonWidth, UsableRectangle.Y, m_DropDownButtonWidth, UsableRectangle.Height);

        return buttonDecorator;
      }

      private ArrowButtonDecorator SetArrowButtonDecorator()
      {
        ArrowButtonDecorator arrowButtonDecorator = new ArrowButtonDecorator();
        arrowButtonDecorator.Graphics = Graphics;
        arrowButtonDecorator.DrawArea = UsableRectangle;
        arrowButtonDecorator.ThemeInstance = ThemeManager.ThemeColor.Theme;
        arrowButtonDecorator.ScrollButtonType = ScrollButton.Down;
        // The arrow is enabled only when the grid is enabled, CellData exists and neither the
        // Disabled nor the NotEditable restriction bit is set. Otherwise it is drawn disabled.
        arrowButtonDecorator.ButtonState = AssociatedGrid.Enabled && (AssociatedCell.CellData != null
                                                                      && ((AssociatedCell.CellData.CellRestriction & CellRestrictions.Disabled) == 0)
                                                                      && ((AssociatedCell.CellData.CellRestriction & CellRestrictions.NotEditable) == 0))
                                             ? Siemens.Automation.UI.Controls.ButtonState.Enabled
                                             : Siemens.Automation.UI.Controls.ButtonState.Disabled;
        arrowButtonDecorator.ButtonWidth = m_DropDownButtonWidth;

        return arrowButtonDecorator;
      }

      private Color GetFontColor()
      {
        // An empty ForeColor falls back to the grid's fore color.
        if (ForeColor.IsEmpty)
        {
          return AssociatedGrid.ForeColor;
        }
        return ForeColor;
      }

      private Font GetFont()
      {
        // A null Font falls back to the grid's font.
        return Font ?? AssociatedGrid.Font;
      }
    }

    internal class ParticipantsStringCellPainter : StringCellPainter
    {
      /// <summary>
      /// Participant text cells are always NotEditable. Editable is still set to Yes before the
      /// base drawing.
      /// </summary>
      protected override void DrawCenterArea()
      {
        Editable = Editable.Yes;
        AssociatedCell.CellData.CellRestriction = CellRestrictions.NotEditable;
        base.DrawCenterArea();
      }

      public override Graphics OnPaint(object sender, CellPaintEventArgs e)
      {
        // Every participant text cell is painted grey.
        AssociatedCell.Painter.BackColor = Color.FromArgb(220, 220, 230);
        return base.OnPaint(sender, e);
      }
    }


    internal class ParticipantsComboBoxCellPainter : ComboBoxCellPainter
    {
      /// <summary>
      /// When true, only IOController rows can be edited, and Device rows are painted grey.
      /// </summary>
      private bool m_IOControllerCheck;

      public ParticipantsComboBoxCellPainter(bool ioControllerCheck)
      {
        m_IOControllerCheck = ioControllerCheck;
      }

      protected override void DrawCenterArea()
      {
        SyncDomainParticipantsGridItem item = (SyncDomainParticipantsGridItem)AssociatedCell.AssociatedRow.Identifier;
      
        // The cell is editable if the interface submodule is not read-only and either the check is
        // off or the row is an IOController whose submodule is not a master or has PDev activated.
        // Example: with the check on, a Device row always falls to the read-only branch.
        if (!item.InterfaceSubmodule.IsReadOnly() &&
            (!m_IOControllerCheck || 
              (item.ItemType == PnInterfaceType.IOController 
                && (!DeviceItemType.IsMaster(item.InterfaceSubmodule) || item.IsPDevActivated))))
        {
          Editable = Editable.YesWithDropDownButtonVisible;

          // These style flags are only added here. The read-only branch does not remove them.
          AssociatedCell.CellStyle |= GridCellStyles.DropDownList;
          AssociatedCell.CellStyle |= GridCellStyles.ShowCellsFocusRectangles;
        }
        else
        {
          Editable = Editable.No;
          AssociatedCell.CellData.CellRestriction = CellRestrictions.NotEditable;
        }
        base.DrawCenterArea();
      }

      public override Graphics OnPaint(object sender, CellPaintEventArgs e)
      {
        SyncDomainParticipantsGridItem item = (SyncDomainParticipantsGridItem)AssociatedCell.AssociatedRow.Identifier;

        // Only with the check on are Device rows painted grey. Other rows keep their current back
        // color.
        if (m_IOControllerCheck && item.ItemType == PnInterfaceType.Device)
        {
          AssociatedCell.Painter.BackColor = Color.FromArgb(220, 220, 230);
        }

        return base.OnPaint(sender, e);
      }
    }


      
    internal partial class IoSystemsGridCommandTarget : ICommandTarget
    {
      /// <summary>
      /// The dialog controller whose IoSystemDeletionEnabled flag decides whether a delete command
      /// is accepted.
      /// </summary>
      private readonly NetDialogControllerSyncDomain m_DialogController;
      #region Construction

      public IoSystemsGridCommandTarget(NetDialogControllerSyncDomain dialogController)
      {
        m_DialogController = dialogController;
      }

      #endregion

      #region ICommandTarget Members

      /// <summary>
      /// An add command is accepted when it carries at least one command object. A delete command
      /// is accepted only when its first object's runtime type name equals m_DelObjectType and the
      /// controller allows IO system deletion. A null command and every other command ID give
      /// false.
      /// </summary>
      public bool IsResponsible(ICommand command)
      {
        bool returnValue = false;

        if (command != null)
        {
          switch (command.CommandID)
          {
            case m_AddIOSystem:
              if (command.CommandObjects != null)
              {
                if (command.CommandObjects.Count > 0)
                {
                  returnValue = true;
                }
              }
              break;

            case m_DeleteCommand:
              if (command.CommandObjects != null)
              {
                if (command.CommandObjects.Count > 0 && command.CommandObjects[0].GetType().Name == m_DelObjectType
                                                     && m_DialogController.IoSystemDeletionEnabled)
                {
                  returnValue = true;
                }
              }
              break;
          }
        }

        return returnValue;
      }

      /// <summary>
      /// Update command states (Groups, Actions)
      /// </summary>
      /// <param name="command">The Command that needs to be updated</param>
      /// <param name="updateUI">The CommandUIUpdate interface </param>
      public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
      {
        // The result is worked out first, so a null command or a null updateUI still returns it
        // without touching any UI. Otherwise visibility and enabled state both follow that result,
        // so a command this target does not handle is hidden as well as disabled.
        bool isCommandEnabled = IsResponsible(command);
        if (command == null)
        {
          return isCommandEnabled;
        }

        if (updateUI == null)
        {
          return isCommandEnabled;
        }

        // Menu commands

        if (isCommandEnabled)
        {
          updateUI.Visible = true;
          updateUI.Enabled = true;
        }
        else
        {
          updateUI.Visible = false;
          updateUI.Enabled = false;
        }

        return isCommandEnabled;
      }
      #endregion

      #region Events

      public event ConfigObjectEventHandler DeleteRequested;

      #endregion
    }
    #endregion
  }
}
