/*
 * Backs the sync-domain property dialog. It builds the thin adapter for the cyclic-bandwidth text
 * box and routes the grid's context-menu delete and add commands through a command router. It also
 * picks the undo texts for each sync-domain setting, refreshes the bandwidth boxes and picture
 * together, and disposes the grids and controls it holds. The nested item type wraps one IO
 * system, a controller-only entry or a dummy row, and works out from the sync roles whether it is
 * synchronised and which device is sync master. The view data sorts the items by name and rebuilds
 * the grid rows in that order, optionally ending with a dummy add row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.FrameApplication.TaskLayout;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Adapters;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.TemplateActions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Validation;
using Siemens.Welrator.HwConfiguration.Basics.GridSupport;
using Siemens.Welrator.HwConfiguration.Basics.Model;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigModules;
using Siemens.Welrator.HwConfiguration.Basics.UI;
using Siemens.Welrator.HwConfiguration.Basics.UI.PropertyView;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Constants = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using PnAttributes = Siemens.Welrator.HwConfiguration.PNFunctions.Common.PnAttributes;
using PnAttributeUtility = Siemens.Welrator.HwConfiguration.PNFunctions.Common.PnAttributeUtility;
using PnUtility = Siemens.Welrator.HwConfiguration.PNFunctions.Common.Utility;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
  internal sealed partial class NetDialogControllerSyncDomain: PropertyViewControllerBase, IDisposable
  {
    #region SyncDomainCommunication

    /// <summary>
    /// The adapter is string-typed and bound to the cyclic-bandwidth text box id, with the getter
    /// handler as its only callback.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
    internal PropertyAdapterBase CreateAdapterCalcBandwidthForCyclicTextBox()
    {
      // Create adapter and overwrite the Convert-command to render numbers without grouping.
      PropertyAdapterBase adapter = CreateThinPropertyAdapter(m_IdCalcBandwidthForCyclicTextBox, typeof(String), GetHandlerCalcBandwidthForCyclicDataTextBox, null, null);
      // Assigning the converter after creation overrides whatever converter the adapter was
      // created with, so input and display both go through it.
      adapter.TypeConverter = new DecimalTypeConverter(InputType.NonNegative, true);
      return adapter;
    }

    #endregion CalcBandwidth  

    #region HelperMethods

    /// <summary>
    /// Ids with no control behind them are skipped, so callers can pass any list of ids without
    /// checking which controls exist.
    /// </summary>
    private void RefreshControl(string controlId)
    {
      if (null != this[controlId])
      {
        this[controlId].Refresh(PropertyChangedReason.All, false);
      }
    }


    ///<summary>
    /// Register commands for context menu.
    ///</summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int",
      Justification = "interoperation")]
    private void RegisterIoSystemsGridCommandTarget()
    {
      // In read-only mode nothing is registered, so delete and add commands never reach the grid
      // target.
      if (m_IsReadOnly)
      {
        return;
      }

      // Unregistering first detaches the handler and clears router and target when both exist, so
      // a repeated call does not leave the DeleteRequested handler subscribed twice on the same
      // target.
      UnregisterIoSystemsGridCommandTarget();

      // The router is loaded by its name through the working context's DLC manager, and only when
      // the basics facade is an IDlc; otherwise it stays null and the registration below is
      // skipped, although the target is still created.
      if (m_IoSystemsGridCommandRouter == null)
      {
        IDlc dlc = m_AcfDomainManagement.ConfigObject.HwcnBasicsFacade as IDlc;
        if (dlc != null)
        {
          m_IoSystemsGridCommandRouter = dlc.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandRouter") as ICommandRouter;
        }
      }
      if (m_IoSystemsGridCommandTarget == null)
      {
        // The target gets this controller so its commands can act on the dialog's IO systems grid.
        m_IoSystemsGridCommandTarget = new IoSystemsGridCommandTarget(this);
      }
      m_IoSystemsGridCommandTarget.DeleteRequested += OnSyncDomainIoSystemDeleteRequested;
      String[] CmdDeleteIoSystems = new String[] { m_DeleteCommand };
      String[] CmdAddIoSystems = new String[] { m_AddIOSystem };
      // Delete and add are registered in separate calls, both at dialog routing level and to the
      // same target.
      if (m_IoSystemsGridCommandRouter != null)
      {
        m_IoSystemsGridCommandRouter.RegisterCommandTarget(CommandRoutingLevel.Dialog, m_IoSystemsGridCommandTarget, CmdDeleteIoSystems);
        m_IoSystemsGridCommandRouter.RegisterCommandTarget(CommandRoutingLevel.Dialog, m_IoSystemsGridCommandTarget, CmdAddIoSystems);
      }
    }

    ///<summary>
    /// Unregister commands for context menu.
    ///</summary>
    private void UnregisterIoSystemsGridCommandTarget()
    {
      // Acts only when both router and target exist; afterwards both are null, so the next
      // registration loads and creates them again.
      if (m_IoSystemsGridCommandRouter != null && m_IoSystemsGridCommandTarget != null)
      {
        m_IoSystemsGridCommandTarget.DeleteRequested -= OnSyncDomainIoSystemDeleteRequested;
        m_IoSystemsGridCommandRouter.UnregisterCommandTarget(m_IoSystemsGridCommandTarget);
        m_IoSystemsGridCommandRouter = null;
        m_IoSystemsGridCommandTarget = null;
      }
    }

    /// <summary>
    /// Provides the action description
    /// </summary>
    private void SyncDomainsDescriptionProvider(
      IPropertyAdapter adapter, ICommand command,
      out MultiLanguageString simpleDescription,
      out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
    {
      // A null command gives the placeholder text for all three outputs, as does any adapter
      // property not matched below.
      if (command == null)
      {
        simpleDescription = (MultiLanguageString)"default";
        detailedDescription = (MultiLanguageString)"default";
        tooltipText = (MultiLanguageString)"default";
        return;
      }

      // The undo text is chosen by which control's property the adapter is bound to; a rename uses
      // the new name taken from the command's "Value" argument.
      if (adapter.PropertyName == m_IdSyncDomainNameTextBox)
      {
        simpleDescription = new MultiLanguageString("Undo_Rename", typeof(PNFunctions), PnUtility.GetResourceString("Undo_SyncDomain"),
          command.Arguments["Value"].ToString());
        detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
        tooltipText = (MultiLanguageString)"ReturnTooltipText";
      }
      else if (adapter.PropertyName == m_IdSyncDomainSendClockComboBox)
      {
        // This and the following branches share one pattern: an Undo_Modify text built from the
        // changed setting's heading, the sync-domain label and the sync domain's current name;
        // only the heading resource differs.
        simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), PnUtility.GetResourceString("Heading_SendClock"),
          new MultiLanguageString("Undo_SyncDomain", typeof(PNFunctions)), AttributeUtilities.GetName(m_AcfSyncDomain.ConfigObject));
        detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
        tooltipText = (MultiLanguageString)"ReturnTooltipText";
      }

      else if (adapter.PropertyName == m_IdReservedIrtBandwidthRatioTextBox)
      {
        simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), PnUtility.GetResourceString("Heading_Bandwidth"),
          new MultiLanguageString("Undo_SyncDomain", typeof(PNFunctions)), AttributeUtilities.GetName(m_AcfSyncDomain.ConfigObject));
        detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
        tooltipText = (MultiLanguageString)"ReturnTooltipText";
      }

      else if (adapter.PropertyName == m_IdActivateMrtDiagnosticsCheckBox)
      {
        simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), PnUtility.GetResourceString("Heading_ActivateMrtDiagnostics"),
          new MultiLanguageString("Undo_SyncDomain", typeof(PNFunctions)), AttributeUtilities.GetName(m_AcfSyncDomain.ConfigObject));
        detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
        tooltipText = (MultiLanguageString)"ReturnTooltipText";
      }

      else if (adapter.PropertyName == m_IdActivateExpertModeCheckBox)
      {
        simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), PnUtility.GetResourceString("Heading_ActivateExpertMode"),
          new MultiLanguageString("Undo_SyncDomain", typeof(PNFunctions)), AttributeUtilities.GetName(m_AcfSyncDomain.ConfigObject));
        detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
        tooltipText = (MultiLanguageString)"ReturnTooltipText";
      }

      else if (adapter.PropertyName == m_IdPermitUsageOfFastForwardingCheckBox)
      {
        simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), PnUtility.GetResourceString("Heading_PermitUsageOfFastForwarding"),
          new MultiLanguageString("Undo_SyncDomain", typeof(PNFunctions)), AttributeUtilities.GetName(m_AcfSyncDomain.ConfigObject));
        detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
        tooltipText = (MultiLanguageString)"ReturnTooltipText";
      }

      else if (adapter.PropertyName == m_IdSyncDomainBandwidthLevelComboBox)
      {
        simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), PnUtility.GetResourceString("Heading_BandwidthLevel"),
          new MultiLanguageString("Undo_SyncDomain", typeof(PNFunctions)), AttributeUtilities.GetName(m_AcfSyncDomain.ConfigObject));
        detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
        tooltipText = (MultiLanguageString)"ReturnTooltipText";
      }
      else
      {
        // Unmatched properties fall back to the same placeholder text as a missing command.
        simpleDescription = (MultiLanguageString)"default";
        detailedDescription = (MultiLanguageString)"default";
        tooltipText = (MultiLanguageString)"default";
      }

    }



    /// <summary>
    /// Forwards the container unchanged to CreatePropertyAdapters.
    /// </summary>
    internal void CreatePropertyAdaptersSyncDomain(ConfigPropertyContainer propertyContainer)
    {
      CreatePropertyAdapters(propertyContainer);
    }


    /// <summary>
    /// All ten bandwidth value and percentage boxes are refreshed before the picture is redrawn
    /// from the current config object, so numbers and image show the same state.
    /// </summary>
    private void RefreshBandwidthTexboxesAndImage()
    {
      RefreshControl(m_IdReservedIrtBandwidthTextBox);
      RefreshControl(m_IdReservedIrtBandwidthRatioTextBox);
      RefreshControl(m_IdCalculatedPartIrtTextBox);
      RefreshControl(m_IdCalculatedPartRtTextBox);
      RefreshControl(m_IdNotUsedPartTextBox);
      RefreshControl(m_IdCalcBandwidthForCyclicTextBox);
      RefreshControl(m_IdCalculatedPartIrtPercentageTextBox);
      RefreshControl(m_IdCalculatedPartRtPercentageTextBox);
      RefreshControl(m_IdNotUsedPartPercentageTextBox);
      RefreshControl(m_IdCalcBandwidthForCyclicPercentageTextBox);
      SyncDomainBandwidthImage.Draw(ConfigObject, m_SyncDomainBandwidthPictureBox);
    }

    /// <summary>
    /// The disposed flag is set before the disposing check, so a call with disposing false also
    /// marks the object and any later call returns at once; members are released only when
    /// disposing is true.
    /// </summary>
    private void Dispose(bool disposing)
    {
      if (m_IsDisposed)
      {
        return;
      }

      m_IsDisposed = true;

      if (!disposing)
      {
        return;
      }

      // Grids and the picture box are disposed only if their control is not already disposed, then
      // set to null; the view data, service container and tip provider are disposed but their
      // fields keep their references.
      if (m_SyncDomainIoSystemsGrid != null && !m_SyncDomainIoSystemsGrid.BaseControl.IsDisposed)
      {
        m_SyncDomainIoSystemsGrid.Dispose();
        m_SyncDomainIoSystemsGrid = null;
      }
      if (m_SyncDomainIoSystemsViewData != null)
      {
        m_SyncDomainIoSystemsViewData.Dispose();
      }
      if (m_SyncDomainParticipantsGrid != null && !m_SyncDomainParticipantsGrid.BaseControl.IsDisposed)
      {
        m_SyncDomainParticipantsGrid.Dispose();
        m_SyncDomainParticipantsGrid = null;
      }
      if (m_SyncDomainParticipantsViewData != null)
      {
        m_SyncDomainParticipantsViewData.Dispose();
      }

      if (m_ServiceContainer != null)
      {
        m_ServiceContainer.Dispose();
      }

      if (m_TipInfoProvider != null)
      {
        m_TipInfoProvider.Dispose();
      }

      if (m_SyncDomainBandwidthPictureBox != null && !m_SyncDomainBandwidthPictureBox.IsDisposed)
      {
        m_SyncDomainBandwidthPictureBox.Dispose();
        m_SyncDomainBandwidthPictureBox = null;
      }
      if (m_CandidatesCollection != null)
      {
        m_CandidatesCollection.Dispose();
        m_CandidatesCollection = null;
      }
    }


    #endregion

    #region - IO Systems Grid related types -

    /// <summary>
    /// Represents an item in the IoSystemsGrid
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int",
      Justification = "interoperation")]
    internal class SyncDomainIoSystemsGridItem : IDisposable
    {
      /// <summary>
      /// Null for controller-only and dummy rows; set only when the item was built from an IO
      /// system.
      /// </summary>
      private IConfigBase m_IoSystem;
      private IConfigBase m_Controller;
      private IConfigBase m_InterfaceSubmodule;

      /// <summary>
      /// Name captured at construction and not updated when the model object is renamed.
      /// </summary>
      private string m_Name;
      private bool m_IsSyncMaster;
      private readonly bool m_IsDummy;

      private readonly GridViewItemMode m_Mode;

      /// <summary>
      /// Meaningful only while m_IsSyncMaster is true; otherwise the IsSyncMaster property hides
      /// it.
      /// </summary>
      private string m_NameOfSyncMaster;

      private bool m_IsSynchronised;

      /// <summary>
      /// Adapter handed to the Name column cells by the view data's ObjectAttributeFactory.
      /// </summary>
      private readonly IPropertyAdapter m_Adapter;

      /// <summary>
      /// Raised with this item as sender and null event args whenever a link is created on or
      /// deleted from the IO system.
      /// </summary>
      public event ConfigObjectEventHandler IoSystemParticipantsChanged;

      public IConfigBase IoSystem
      {
        get { return m_IoSystem; }
      }

      public IConfigBase Controller
      {
        get { return m_Controller; }
      }

      public IConfigBase InterfaceSubmodule
      {
        get { return m_InterfaceSubmodule; }
      }

      public GridViewItemMode Mode
      {
        get { return m_Mode; }
      }

      /// <summary>
      /// The cached name of this participant. Note that the cached name may be outdated.
      /// </summary>
      public string Name
      {
        get { return m_Name; }
      }

      /// <summary>
      /// Despite its name this returns the sync master's name, or an empty string when none was
      /// found; it is the value shown in the grid's sync-master column.
      /// </summary>
      public string IsSyncMaster
      {
        get { return m_IsSyncMaster ? m_NameOfSyncMaster : string.Empty; }
      }
      public bool IsSynchronised
      {
        get { return m_IsSynchronised; }
      }



      public bool IsDummy
      {
        get { return m_IsDummy; }
      }

      public IPropertyAdapter Adapter
      {
        get { return m_Adapter; }
      }

      /// <summary>
      /// A null IO system gives Dummy or ControllerOnly mode; a non-null one gives IoSystem mode
      /// even when isDummy is true, and only then are link events subscribed.
      /// </summary>
      public SyncDomainIoSystemsGridItem(IConfigBase iOSystem, IConfigBase controller, IConfigBase interfaceSubmodule, string name,
        bool isDummy, ObjectPickerPropertyAdapter adapter)
      {
        if (iOSystem == null)
        {
          m_IoSystem = null;
          m_Mode = isDummy ? GridViewItemMode.Dummy : GridViewItemMode.ControllerOnly;
        }
        else
        {
          m_IoSystem = iOSystem;
          m_Mode = GridViewItemMode.IoSystem;
          // These subscriptions are removed only in Dispose, so items must be disposed to detach
          // from the IO system's events.
          m_IoSystem.Events.LinkCreated += OnIoSystemLinksChanged;
          m_IoSystem.Events.LinkDeleted += OnIoSystemLinksChanged;
        }

        m_Controller = controller;
        m_InterfaceSubmodule = interfaceSubmodule;
        m_Name = name;
        m_IsDummy = isDummy;
        m_Adapter = adapter;

        // The sync state is computed once here; later model changes are reflected only when
        // UpdateSyncMasterState is called again.
        UpdateSyncMasterState();
      }


      /// <summary>
      /// Dummy items keep their default state. Other items first check their own source (the
      /// interface's IO controller for controller-only rows, otherwise the IO system's master and
      /// then its head modules), and if synchronised without a master found, fall back to the sync
      /// domain's configured master.
      /// </summary>
      public void UpdateSyncMasterState()
      {
        if (m_IsDummy)
        {
          return;
        }

        m_IsSynchronised = false;
        m_IsSyncMaster = false;

        if (m_IoSystem == null)
        {
          // Stays None when the interface has no IO controller, which leaves the row
          // unsynchronised.
          AttributeValues.PnIrtSyncRole irtSyncRole = AttributeValues.PnIrtSyncRole.None;

          ICoreObject switchController = NavigationUtilities.GetIOController(m_InterfaceSubmodule.CoreObject);
          if (switchController != null)
          {
            irtSyncRole = PnAttributeUtility.GetAdjustedSyncRole(switchController);
          }

          if (irtSyncRole != AttributeValues.PnIrtSyncRole.None)
          {
            m_IsSynchronised = true;
          }

          // The name shown as sync master is that of the device containing the interface, not of
          // the controller.
          IConfigBase containerToSwitch = m_InterfaceSubmodule.LinkAccess.GetLinkedObject((int)Model.DeviceItemData.Container);

          if (irtSyncRole == AttributeValues.PnIrtSyncRole.SyncMaster || 
            irtSyncRole == AttributeValues.PnIrtSyncRole.SyncMasterAndClkOut)
          {
            m_IsSyncMaster = true;
            m_NameOfSyncMaster = AttributeUtilities.GetName(containerToSwitch);
          }
        }
        else
        {
          // The IO system's master decides first; a master role gives the controller's name.
          AttributeValues.PnIrtSyncRole ioSystemSyncRole = PnAttributeUtility.GetAdjustedSyncRole(m_IoSystem.LinkAccess.GetLinkedObject((int)Model.MastersystemData.Master));
          if (ioSystemSyncRole != AttributeValues.PnIrtSyncRole.None)
          {
            m_IsSynchronised = true;
          }

          if (ioSystemSyncRole == AttributeValues.PnIrtSyncRole.SyncMaster || 
            ioSystemSyncRole == AttributeValues.PnIrtSyncRole.SyncMasterAndClkOut)
          {
            // the possible sync-masters are the sync-master and the head module
            // master could not be detected -> its attributes are directly at the master object (same role as an iomodule)
            m_IsSyncMaster = true;
            m_NameOfSyncMaster = AttributeUtilities.GetName(m_Controller);
          }

          else // check if a head module is assigned to the io-system
          {
            // Each head module with any role marks the item synchronised; the first one with a
            // master role supplies its container's name and ends the loop.
            foreach (IConfigBase iOModule in m_IoSystem.LinkAccess.GetObjectCollection((int)Model.MastersystemData.HeadModules))
            {
              IConfigBase HeadModuleContainer = ((IConfigObject)iOModule.LinkAccess.ParentObject).LinkAccess.GetLinkedObject((int)Model.DeviceItemData.Container);
              ioSystemSyncRole = PnAttributeUtility.GetAdjustedSyncRole(iOModule);
              if (ioSystemSyncRole != AttributeValues.PnIrtSyncRole.None)
              {
                m_IsSynchronised = true;
              }

              if (ioSystemSyncRole == AttributeValues.PnIrtSyncRole.SyncMaster || 
                ioSystemSyncRole == AttributeValues.PnIrtSyncRole.SyncMasterAndClkOut)
              {
                m_IsSyncMaster = true;
                m_NameOfSyncMaster = AttributeUtilities.GetName(HeadModuleContainer);
                break;
              }

            }
          }
        }

        // For example, a synchronised slave with no master in its own IO system goes on to the
        // sync domain lookup; an unsynchronised item or one whose master is already found stops
        // here.
        if (!m_IsSynchronised || m_IsSyncMaster)
        {
          return;
        }

        // IO-system items may carry no interface submodule, and then the domain lookup is not
        // possible.
        if (m_InterfaceSubmodule == null)
        {
          return;
        }

        IConfigBase syncDomain = NavigationUtilities.GetSyncDomainOfInterface(m_InterfaceSubmodule);

        if (syncDomain == null)
        {
          return;
        }

        // A missing AcfSyncDomain or one with no master leaves the item synchronised but with an
        // empty sync-master column.
        IAcfSyncDomain acfSyncDomain = syncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
        if (acfSyncDomain == null || acfSyncDomain.SyncMaster == null)
        {
          return;
        }

        // True here means only that a master name is known, not that this item is itself the
        // master.
        m_IsSyncMaster = true;
        IConfigBase syncMasterDevice = acfSyncDomain.SyncMaster.LinkAccess.GetLinkedObject((int)Model.DeviceItemData.Container);
        m_NameOfSyncMaster = AttributeUtilities.GetName(syncMasterDevice);

      }

      /// <summary>
      /// Unsubscribes from the IO system and drops the model references; the adapter and any
      /// IoSystemParticipantsChanged subscribers are left as they are.
      /// </summary>
      public void Dispose()
      {
        if (m_IoSystem != null)
        {
          m_IoSystem.Events.LinkCreated -= OnIoSystemLinksChanged;
          m_IoSystem.Events.LinkDeleted -= OnIoSystemLinksChanged;
        }

        m_IoSystem = null;
        m_Controller = null;
        m_InterfaceSubmodule = null;
        m_Name = null;
      }

      /// <summary>
      /// Forwards every link change of the IO system as a participants-changed notification from
      /// this item.
      /// </summary>
      private void OnIoSystemLinksChanged(object sender, ConfigObjectEventArgs e)
      {
        if (IoSystemParticipantsChanged != null)
        {
          IoSystemParticipantsChanged(this, null);
        }
      }

    }


    /// <summary>
    /// Provides adapters accessing the item's data
    /// </summary>
    internal sealed class SyncDomainIoSystemsViewData : ViewData
    {
      /// <summary>
      /// Member names that bind grid columns to the item's Name and IsSyncMaster properties;
      /// ObjectAttributeFactory compares against the first one.
      /// </summary>
      private const string m_IoSystemHeader = "Name";
      private const string m_IsSyncMasterHeader = "IsSyncMaster";

      private IList<SyncDomainIoSystemsGridItem> m_DataSource;

      public IList<SyncDomainIoSystemsGridItem> DataSource
      {
        get { return m_DataSource; }
      }

      public SyncDomainIoSystemsViewData()
      {
        m_DataSource = new List<SyncDomainIoSystemsGridItem>();
        // The grid shows a flat list of items without hierarchy.
        ContainsHierarchyData = false;
      }

      /// <summary>
      /// Re-reads data from the underlying model and refreshes the GUI.
      /// </summary>
      public void UpdateView(ObjectPickerPropertyAdapter adapter, bool newIOSystemNecessary)
      {
        //Delete all the Rows
        DeleteRows(AreaDescription.AllRows);

        // Sorting replaces m_DataSource with a new list and leaves the old one empty, so a list
        // obtained earlier through DataSource no longer holds the items.
        SortItems();

        // Add items to view.
        Object topRow = AreaDescription.TopRow;
        // Each row goes below the previous one by moving topRow to the first row identifier of the
        // area just inserted, so the grid order matches the sorted list.
        foreach (SyncDomainIoSystemsGridItem member in m_DataSource)
        {
          IAreaData areaData = InsertRow(topRow, true, member, null);
          topRow = ((Object[])areaData.ContainedArea.RowIdentifiers)[0];
        }

        // The dummy add row is created fresh on each update, inserted last and not stored in the
        // data source, so it is never sorted.
        if (newIOSystemNecessary)
        {
          SyncDomainIoSystemsGridItem newIOSystem = new SyncDomainIoSystemsGridItem(
            null, null, null, PNFunctions.Heading_AddIoSystem, true, adapter);
          InsertRow(topRow, true, newIOSystem, null);
        }
      }
      
      /// <summary>
      /// Create columns and header.
      /// </summary>
      public void CreateColumns()
      {
        // Column member names must match item property names for the cells to bind.
        AddColumn(PNFunctions.Heading_Station_IoSystems, m_IoSystemHeader, null);
        AddColumn(PNFunctions.Heading_SyncMaster, m_IsSyncMasterHeader, null);
        // Row-header column bound to "RowCaption", which the blank RowHeaderObject added in
        // InsertRow supplies.
        AddColumn("_rowheadercolumn_", "RowCaption", null, ColumnType.ApplicationMinimumColumn);
      }

      /// <summary>
      /// A null row identity inserts nothing and returns null; any non-null identity must be a
      /// SyncDomainIoSystemsGridItem or the cast fails.
      /// </summary>
      public override IAreaData InsertRow(object startingRowIdent, bool directionFlag, object newRowIdent, IList unaffectedColumns)
      {
        if (newRowIdent == null)
        {
          return null;
        }

        SyncDomainIoSystemsGridItem member = (SyncDomainIoSystemsGridItem)newRowIdent;

        RowHeaderObject rowHeaderObject = new RowHeaderObject(string.Empty);

        IAreaData areaData = base.InsertRow(startingRowIdent, directionFlag, member, null);

        // After the base insert, the item and a blank row header object are appended to the cell
        // list that the base associates with this row.
        ArrayList rowCell = (ArrayList)RowCellAssoc[member];
        rowCell.Add(member);
        rowCell.Add(rowHeaderObject);

        return areaData;
      }


      /// <summary>
      /// Only the Name column of an item gets the item's object-picker adapter, so editing that
      /// cell goes through the adapter; all other cells use the base attribute.
      /// </summary>
      public override ObjectAttribute ObjectAttributeFactory(object referredObject, string member)
      {
        SyncDomainIoSystemsGridItem item = referredObject as SyncDomainIoSystemsGridItem;
        if (item != null && member == m_IoSystemHeader)
        {
          return new ObjectAttribute(referredObject, member) { PropertyAdapter = item.Adapter };
        }

        return base.ObjectAttributeFactory(referredObject, member);


      }


      /// <summary>
      /// Selection sort by ordinal name comparison: each pass takes the smallest remaining name and
      /// removes it from the old list, and among equal names the earliest is taken first. Ordinal
      /// order puts capitals before lowercase, so names "b", "A", "a" come out as "A", "a", "b".
      /// </summary>
      private void SortItems()
      {
        List<SyncDomainIoSystemsGridItem> newRows = new List<SyncDomainIoSystemsGridItem>();
        int dataCount = m_DataSource.Count;
        for (int num = 0; num < dataCount; num++)
        {
          SyncDomainIoSystemsGridItem item = m_DataSource[0];
          foreach (SyncDomainIoSystemsGridItem i in m_DataSource)
          {
            if (String.CompareOrdinal(item.Name, i.Name) > 0)
            {
              item = i;
            }
          }
          newRows.Add(item);
          m_DataSource.Remove(item);
        }
        m_DataSource = newRows;
      }
    }

    #endregion - IO Systems Grid related types -

  }
}
