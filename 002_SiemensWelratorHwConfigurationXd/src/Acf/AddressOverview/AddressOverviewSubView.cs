using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.ViewManager.SubView;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
    /// <summary>
    ///  Class that implements the address overview from AWL
    /// </summary>
    internal class AddressOverviewSubView : ISubView, IServiceProvider, IPersistSubView, IDisposable
    {
        #region private fields

        /// <summary>
        /// Grid that is used to show the Address Overview.
        /// </summary>
        private Grid m_Grid;

        /// <summary>
        /// The gririew data which contains the data to be shown in the grid.
        /// </summary>
        private AddressOverViewViewData m_ViewData;

        /// <summary>
        /// The working context.
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// A value indicating whether Address assignments can be changed or not.
        /// </summary>
        private bool m_StartEnabled;

        /// <summary>
        /// Configuration object containing the project information.
        /// </summary>
        private IConfigBase m_ConfigObject;

        /// <summary>
        /// The services container which holds the services provided by <see cref="ISubView"/>.
        /// </summary>
        private ServiceContainer m_serviceContainer;

        /// <summary>
        /// The last sort order of the column
        /// </summary>
        private ColumnSortOrder m_PreviousSortedColumnOrder;

        /// <summary>
        /// The last sorted column
        /// </summary>
        private Column m_PreviousSortedColumn;

        /// <summary>
        /// The tooltip text for the Type column header.
        /// </summary>
        private MultiLanguageString m_TypeToolTipText;

        /// <summary>
        /// The tooltip text for the Start address column header.
        /// </summary>
        private MultiLanguageString m_StartAddressToolTipText;

        /// <summary>
        /// The tooltip text for the End Address column header.
        /// </summary>
        private MultiLanguageString m_EndAddressToolTipText;

        /// <summary>
        /// The tooltip text for the Model name Column header.
        /// </summary>
        private MultiLanguageString m_ModelNameToolTipText;

        /// <summary>
        /// The tooltip text for PIP Column header.
        /// </summary>
        private MultiLanguageString m_PIPToolTipText;

        /// <summary>
        /// The tooltip text for OB Column header.
        /// </summary>
        private MultiLanguageString m_OBToolTipText;

        /// <summary>
        /// The tooltip text for Rack Column header.
        /// </summary>
        private MultiLanguageString m_RackToolTipText;

        /// <summary>
        /// The tooltip text for Slot Column header.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderSlotText;

        /// <summary>
        /// The tooltip text for Device Name Column header.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderDeviceNameText;

        /// <summary>
        /// The tooltip text for Size Column header.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderSizeText;

        /// <summary>
        /// The tooltip text for Device Number Column header.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderDeviceNumberText;

        /// <summary>
        /// The tooltip text for System name Column header.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderSystemNameText;

        /// <summary>
        /// The tipInfo provider for registering to the tooltip.
        /// </summary>
        private ITipInfoProvider m_TipInfoProvider;

        /// <summary>
        /// The HelpId for tool tip Type.
        /// </summary>
        private const int HelpIdType = 1114572;

        /// <summary>
        /// The HelpId for tool tip Start address.
        /// </summary>
        private const int HelpIdStartAddress = 1114573;

        /// <summary>
        /// The HelpId for tool tip End Address.
        /// </summary>
        private const int HelpIdEndAddress = 1114574;

        /// <summary>
        /// The HelpId for tool tip Model name.
        /// </summary>
        private const int HelpIdModelName = 1114575;

        /// <summary>
        /// The HelpId for tool tip PIP.
        /// </summary>
        private const int HelpIdPIP = 1114576;

        /// <summary>
        /// The HelpId for tool tip OB.
        /// </summary>
        private const int HelpIdOB = 4733;

        /// <summary>
        /// The HelpId for tool tip Rack.
        /// </summary>
        private const int HelpIdrack = 1114581;

        /// <summary>
        /// The HelpId for tool tip Slot.
        /// </summary>
        private const int HelpIdSlot = 1114582;

        /// <summary>
        /// The HelpId for tool tip Device name.
        /// </summary>
        private const int HelpIdDeviceName = 4735;

        /// <summary>
        /// The HelpId for tool tip Device number.
        /// </summary>
        private const int HelpIdDeviceNumber = 4736;

        /// <summary>
        /// The HelpId for tool tip Size.
        /// </summary>
        private const int HelpIdSize = 4734;

        /// <summary>
        /// The HelpId for tool tip Master System.
        /// </summary>
        private const int HelpIdMasterSysstem = 4737;
            
        #endregion

        #region Column header variables

        /// <summary>
        /// The header for the Column header Type.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderType;

        /// <summary>
        ///The header for the Column header Start address.
        /// </summary>
        private MultiLanguageString m_ColumnHeadermStartAddress;

        /// <summary>
        /// The header for the Column header End address.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderEndAddress;

        /// <summary>
        /// The header for the Column header Model Name.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderModelName;

        /// <summary>
        /// The header for the Column header PIP.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderPIP;

        /// <summary>
        /// The header for the Column header OB.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderOB;

        /// <summary>
        /// The header for the Column header Rack.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderRack;

        /// <summary>
        /// The header for the Column header Slot.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderSlot;

        /// <summary>
        /// The header for the Column header Device Name.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderDeviceName;

        /// <summary>
        /// The header for the Column header Size.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderSize;

        /// <summary>
        /// The header for the Column header Device Number.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderDeviceNumber;

        /// <summary>
        /// The header for the Column header System Name.
        /// </summary>
        private MultiLanguageString m_ColumnHeaderSystemName;

        #endregion
        #region Constants

        /// <summary>
        /// The Id of the subview.
        /// </summary>
        private const string c_SubViewId = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an instance of the <see cref="AddressOverviewSubView"/> class.
        /// </summary>
        /// <param name="configObject">The config object containing the project information.</param>
        /// <param name="workingContext">The working context.</param>
        /// <param name="startEnabled">True, if Address assignments can be changed.</param>
        internal AddressOverviewSubView(IConfigBase configObject, IWorkingContext workingContext, bool startEnabled)
        {
            m_ConfigObject = configObject;
            m_WorkingContext = workingContext;
            m_StartEnabled = startEnabled;
            InitializeColumnHeaders();
            InitializeToolTipMessages();
            // The grid is built here, after both initializers. InitializeGrid adds and looks up
            // columns by the header strings from InitializeColumnHeaders, and it registers the
            // header tooltip manager with m_TipInfoProvider from InitializeToolTipMessages, so
            // building it earlier would hit null fields.
            m_Grid = GetOrCreateGrid();
            // The grid gets this subview as its ISubView service, so the subview can be requested
            // from the grid control.
            m_Grid.AddService(typeof(ISubView), this);
        }

        #endregion
        #region Dispose
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or 
        /// resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or 
        /// resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">
        /// True, if dispose is called explicitly, otherwise false.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit path releases anything; with a false argument this method does
            // nothing.
            if (disposing)
            {
                if (m_Grid != null)
                {
                    if (m_Grid.ColumnHeader != null)
                    {
                        // Handlers are detached before the grid is disposed. The null checks cover
                        // a grid whose header or body is absent.
                        m_Grid.ColumnHeader.ToolTipManager.ToolTipInfoRequest -= OnToolTipRequest;
                        m_Grid.ColumnHeader.SortRequested -= ColumnHeader_SortRequested;
                    }

                    if (m_Grid.Body != null)
                    {
                        m_Grid.Body.ContextMenuItemsEdit -= Body_ContextMenuItemsEdit;
                    }

                    // m_Grid is disposed but not set to null; RefreshGrid checks IsDisposed for
                    // this reason.
                    m_Grid.Dispose();
                }

                if (m_ViewData != null)
                {
                    m_ViewData.Dispose();
                    m_ViewData = null;
                }

                if (m_PreviousSortedColumn != null)
                {
                    m_PreviousSortedColumn.Dispose();
                    m_PreviousSortedColumn = null;
                }

                if (m_serviceContainer != null)
                {
                    m_serviceContainer.Dispose();
                    m_serviceContainer = null;
                }

                m_ColumnHeaderType = null;
                m_ColumnHeadermStartAddress = null;
                m_ColumnHeaderEndAddress = null;
                m_ColumnHeaderModelName = null;
                m_ColumnHeaderPIP = null;
                m_ColumnHeaderOB = null;
                m_ColumnHeaderRack = null;
                m_ColumnHeaderSlot = null;
                m_ColumnHeaderDeviceName = null;
                m_ColumnHeaderSize = null;
                m_ColumnHeaderDeviceNumber = null;
                m_ColumnHeaderSystemName = null;
                m_TypeToolTipText = null;
                m_StartAddressToolTipText = null;
                m_EndAddressToolTipText = null;
                m_ModelNameToolTipText = null;
                m_PIPToolTipText = null;
                m_OBToolTipText = null;
                m_RackToolTipText = null;
                m_ColumnHeaderSlotText = null;
                m_ColumnHeaderDeviceNameText = null;
                m_ColumnHeaderSizeText = null;
                m_ColumnHeaderDeviceNumberText = null;
                m_ColumnHeaderSystemNameText = null;
                // Clearing the working context makes InvokeGoTo do nothing for a GoTo click that
                // arrives after disposal.
                m_WorkingContext = null;
                m_ConfigObject = null;

                if (m_TipInfoProvider != null)
                {
                    m_TipInfoProvider.Dispose();
                    m_TipInfoProvider = null;
                }
            }
        }
        #endregion

        #region private properties
        /// <summary>
        /// Gets the services for subview.
        /// </summary>
        private IServiceProvider ServicesProvider
        {
            get
            {
                // The container is created on first request and binds the session-state provider
                // to the grid present at that time.
                if (m_serviceContainer == null)
                {
                    m_serviceContainer = new ServiceContainer();
                    m_serviceContainer.AddService(
                        typeof(IViewSessionState),
                        new GridViewSessionStateProvider(m_Grid));
                }
                return m_serviceContainer;
            }
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Initializes the column headers with text from resources.
        /// </summary>
        private void InitializeColumnHeaders()
        { 
            // Create column header texts.
            m_ColumnHeaderType = new MultiLanguageString("Text_Type", typeof(Resources));
            m_ColumnHeadermStartAddress = new MultiLanguageString("Text_AddrFrom", typeof(Resources));
            m_ColumnHeaderEndAddress = new MultiLanguageString("Text_AddrTo", typeof(Resources));
            m_ColumnHeaderModelName = new MultiLanguageString("Text_Module", typeof(Resources));
            m_ColumnHeaderPIP = new MultiLanguageString("Text_PIP", typeof(Resources));
            m_ColumnHeaderOB = new MultiLanguageString("Text_OB", typeof(Resources));
            m_ColumnHeaderRack = new MultiLanguageString("Text_Rack", typeof(Resources));
            m_ColumnHeaderSlot = new MultiLanguageString("Text_Slot", typeof(Resources));
            m_ColumnHeaderDeviceName = new MultiLanguageString("Text_DeviceName", typeof(Resources));
            m_ColumnHeaderSize = new MultiLanguageString("Text_Size", typeof(Resources));
            m_ColumnHeaderDeviceNumber = new MultiLanguageString("Text_DeviceNumber", typeof(Resources));
            m_ColumnHeaderSystemName = new MultiLanguageString("Text_SystemName", typeof(Resources));
        }

        /// <summary>
        /// Show or hide the Ob column based on the if there are any items supporting it.
        /// </summary>
        private void ShowObColumn()
        {
            var attributeAccessCode = new AttributeAccessCode();
            var supportsAdressing = m_ConfigObject.AttributeAccess.GetAnyAttribute(
                                                         "SupportsAddressingByRuntimeIdentifier",
                                                         attributeAccessCode, false);

            // The OB column is shown only when the attribute was read without error and is true. A
            // failed read hides the column just as a false value does.
            if (attributeAccessCode.IsOkay && supportsAdressing)
            {
                m_Grid.Body.Columns[m_ColumnHeaderOB.ToString()].Visible = true;
            }
            else
            {
                m_Grid.Body.Columns[m_ColumnHeaderOB.ToString()].Visible = false;
                // These widths apply only when OB is hidden. For example, the module column goes
                // from 190 to 180 and the PIP column from 125 to 100.
                m_Grid.Body.Columns[m_ColumnHeaderModelName.ToString()].Width = 180;
                m_Grid.Body.Columns[m_ColumnHeaderPIP.ToString()].Width = 100;
                m_Grid.Body.Columns[m_ColumnHeaderRack.ToString()].Width = 50;
                m_Grid.Body.Columns[m_ColumnHeaderSlot.ToString()].Width = 50;
                m_Grid.Body.Columns[m_ColumnHeaderDeviceName.ToString()].Width = 50;
                m_Grid.Body.Columns[m_ColumnHeaderSize.ToString()].Width = 50;
                m_Grid.Body.Columns[m_ColumnHeaderDeviceNumber.ToString()].Width = 50;
            }
        }

        /// <summary>
        /// Initializes the tool tip messages.
        /// </summary>
        private void InitializeToolTipMessages()
        {
            m_TipInfoProvider = TipInfoProviderFactory.Create();
            m_TypeToolTipText = new MultiLanguageString("ToolTipType", typeof(Resources));
            m_StartAddressToolTipText = new MultiLanguageString("ToolTipStartAddressToolTip", typeof(Resources));
            m_EndAddressToolTipText = new MultiLanguageString("ToolTipEndAddress", typeof(Resources));
            m_ModelNameToolTipText = new MultiLanguageString("ToolTipModelName", typeof(Resources));
            m_PIPToolTipText = new MultiLanguageString("ToolTipPIP", typeof(Resources));
            // This tooltip uses the same resource key as the OB header, so its standard text is
            // the header text itself. The same holds for Rack, Device name, Size, Device number
            // and System name.
            m_OBToolTipText = new MultiLanguageString("Text_OB", typeof(Resources));
            m_RackToolTipText = new MultiLanguageString("Text_Rack", typeof(Resources));
            m_ColumnHeaderSlotText = new MultiLanguageString("ToolTipSlot", typeof(Resources));
            m_ColumnHeaderDeviceNameText = new MultiLanguageString("Text_DeviceName", typeof(Resources));
            m_ColumnHeaderSizeText = new MultiLanguageString("Text_Size", typeof(Resources));
            m_ColumnHeaderDeviceNumberText = new MultiLanguageString("Text_DeviceNumber", typeof(Resources));
            m_ColumnHeaderSystemNameText = new MultiLanguageString("Text_SystemName", typeof(Resources));
        }

        /// <summary>
        /// Displays the ToolTip message.
        /// </summary>
        /// <param name="sender">The grid header object from which request is raised.</param>
        /// <param name="e">Event argument containing the cell details.</param>
        private void OnToolTipRequest(object sender, GridToolTipInfoEventArgs e)
        {
            // The column identifier is matched against the header texts. When no header matches,
            // both tooltip properties of e receive the values of a fresh ToolTipInfo.
            var identifier = e.Cell.ColumnIdentifier;
            var toolTipInfo = new ToolTipInfo();
            TipInfo tipInfo;

            if (identifier == m_ColumnHeaderType.ToString())
            {
                toolTipInfo.ToolTipStandardText = m_TypeToolTipText;
                // The help link is the fixed prefix followed by the id, e.g.
                // "oh-hlp:CTHWC/1114572" for the Type column. Whatever TryResolve leaves in
                // tipInfo becomes the cascaded tip.
                m_TipInfoProvider.TryResolve(
                   string.Format("oh-hlp:CTHWC/{0}", HelpIdType),
                    null,
                    out tipInfo);
                toolTipInfo.CascadedTipInfo = tipInfo;
            }
            else if (identifier == m_ColumnHeadermStartAddress.ToString())
            {
                toolTipInfo.ToolTipStandardText = m_StartAddressToolTipText;
                m_TipInfoProvider.TryResolve(
                   string.Format("oh-hlp:CTHWC/{0}", HelpIdStartAddress),
                    null,
                    out tipInfo);
                toolTipInfo.CascadedTipInfo = tipInfo;
            }
            else if (identifier == m_ColumnHeaderEndAddress.ToString())
            {
                toolTipInfo.ToolTipStandardText = m_EndAddressToolTipText;
                m_TipInfoProvider.TryResolve(
                   string.Format("oh-hlp:CTHWC/{0}", HelpIdEndAddress),
                    null,
                    out tipInfo);
                toolTipInfo.CascadedTipInfo = tipInfo;
            }
            else if (identifier == m_ColumnHeaderModelName.ToString())
            {
                toolTipInfo.ToolTipStandardText = m_ModelNameToolTipText;
                m_TipInfoProvider.TryResolve(
                   string.Format("oh-hlp:CTHWC/{0}", HelpIdModelName),
                    null,
                    out tipInfo);
                toolTipInfo.CascadedTipInfo = tipInfo;
            }
            else if (identifier == m_ColumnHeaderPIP.ToString())
            {
                toolTipInfo.ToolTipStandardText = m_PIPToolTipText;
                m_TipInfoProvider.TryResolve(
                    string.Format("oh-hlp:CTHWC/{0}", HelpIdPIP),
                    null,
                    out tipInfo);
                toolTipInfo.CascadedTipInfo = tipInfo;
            }
            else if (identifier == m_ColumnHeaderOB.ToString())
            {
                toolTipInfo.ToolTipStandardText = m_OBToolTipText;
                m_TipInfoProvider.TryResolve(
                    string.Format("oh-hlp:CTHWC/{0}", HelpIdOB),
                    null,
                    out tipInfo);
                toolTipInfo.CascadedTipInfo = tipInfo;
            }
            else if (identifier == m_ColumnHeaderRack.ToString())
            {
                toolTipInfo.ToolTipStandardText = m_RackToolTipText;
                m_TipInfoProvider.TryResolve(
                   string.Format("oh-hlp:CTHWC/{0}", HelpIdrack),
                    null,
                    out tipInfo);
                toolTipInfo.CascadedTipInfo = tipInfo;
            }
            else if (identifier == m_ColumnHeaderSlot.ToString())
            {
                toolTipInfo.ToolTipStandardText = m_ColumnHeaderSlotText;
                m_TipInfoProvider.TryResolve(
                   string.Format("oh-hlp:CTHWC/{0}", HelpIdSlot),
                    null,
                    out tipInfo);
                toolTipInfo.CascadedTipInfo = tipInfo;
            }
            else if (identifier == m_ColumnHeaderDeviceName.ToString())
            {
                toolTipInfo.ToolTipStandardText = m_ColumnHeaderDeviceNameText;
                m_TipInfoProvider.TryResolve(
                   string.Format("oh-hlp:CTHWC/{0}", HelpIdDeviceName),
                    null,
                    out tipInfo);
                toolTipInfo.CascadedTipInfo = tipInfo;
            }
            else if (identifier == m_ColumnHeaderSize.ToString())
            {
                toolTipInfo.ToolTipStandardText = m_ColumnHeaderSizeText;
                m_TipInfoProvider.TryResolve(
                   string.Format("oh-hlp:CTHWC/{0}", HelpIdSize),
                    null,
                    out tipInfo);
                toolTipInfo.CascadedTipInfo = tipInfo;
            }
            else if (identifier == m_ColumnHeaderDeviceNumber.ToString())
            {
                toolTipInfo.ToolTipStandardText = m_ColumnHeaderDeviceNumberText;
                m_TipInfoProvider.TryResolve(
                   string.Format("oh-hlp:CTHWC/{0}", HelpIdDeviceNumber),
                    null,
                    out tipInfo);
                toolTipInfo.CascadedTipInfo = tipInfo;
            }
            else if (identifier == m_ColumnHeaderSystemName.ToString())
            {
                toolTipInfo.ToolTipStandardText = m_ColumnHeaderSystemNameText;
                m_TipInfoProvider.TryResolve(
                   string.Format("oh-hlp:CTHWC/{0}", HelpIdMasterSysstem),
                    null,
                    out tipInfo);
                toolTipInfo.CascadedTipInfo = tipInfo;
            }

            e.ToolTipText = toolTipInfo.ToolTipStandardText;
            e.FixedFormattedTipInfo = toolTipInfo.CascadedTipInfo;
        }

        /// <summary>
        /// Perform the initialize of the grid contained in address grid.
        /// </summary>
        private void InitializeGrid()
        {
            m_Grid = new Grid();
            m_Grid.Create();
            m_Grid.AccessibleName = "AddressList";

            // Create and initialize the view specific object representing the data.
            m_ViewData = new AddressOverViewViewData(!m_StartEnabled);
            m_ViewData.Initialize();
            m_Grid.Body.GridData = m_ViewData;

            // Set the control's properties.
            m_Grid.Body.SelectionManager.SelectionMode = Siemens.Automation.UI.Controls.Grid.SelectionMode.MultiRow;
            m_Grid.GridLayout.GridBorder = true;

            // define the columns
            m_Grid.AddColumn(m_ColumnHeaderType, null);
            // Together with the Type column above, these calls fix the display order: Size follows
            // End address, and PIP and OB come last.
            m_Grid.AddColumn(m_ColumnHeadermStartAddress, null);
            m_Grid.AddColumn(m_ColumnHeaderEndAddress, null);
            m_Grid.AddColumn(m_ColumnHeaderSize, null);
            m_Grid.AddColumn(m_ColumnHeaderModelName, null);
            m_Grid.AddColumn(m_ColumnHeaderRack, null);
            m_Grid.AddColumn(m_ColumnHeaderSlot, null);
            m_Grid.AddColumn(m_ColumnHeaderDeviceName, null);   
            m_Grid.AddColumn(m_ColumnHeaderDeviceNumber, null);
            m_Grid.AddColumn(m_ColumnHeaderSystemName, null);
            m_Grid.AddColumn(m_ColumnHeaderPIP, null);
            m_Grid.AddColumn(m_ColumnHeaderOB, null); 

            // Columns are looked up by the header's localized text, the same string AddColumn
            // received. Every lookup must therefore follow the AddColumn calls, and every header
            // text must differ from the others, or two lookups would resolve to one column.
            m_Grid.Body.Columns[m_ColumnHeaderType.ToString()].Painter = new StringCellPainter();
            m_Grid.Body.Columns[m_ColumnHeaderType.ToString()].ReadOnly = true;
            m_Grid.Body.Columns[m_ColumnHeaderType.ToString()].Width = 40;

            m_Grid.Body.Columns[m_ColumnHeadermStartAddress.ToString()].Painter = new StringCellPainter();
            m_Grid.Body.Columns[m_ColumnHeadermStartAddress.ToString()].ReadOnly = true;
            m_Grid.Body.Columns[m_ColumnHeadermStartAddress.ToString()].Width = 60;

            m_Grid.Body.Columns[m_ColumnHeaderEndAddress.ToString()].Painter = new StringCellPainter();
            m_Grid.Body.Columns[m_ColumnHeaderEndAddress.ToString()].ReadOnly = true;
            m_Grid.Body.Columns[m_ColumnHeaderEndAddress.ToString()].Width = 60;

            m_Grid.Body.Columns[m_ColumnHeaderModelName.ToString()].Painter = new StringCellPainter();
            m_Grid.Body.Columns[m_ColumnHeaderModelName.ToString()].ReadOnly = true;
            m_Grid.Body.Columns[m_ColumnHeaderModelName.ToString()].Width = 190;

            m_Grid.Body.Columns[m_ColumnHeaderPIP.ToString()].Painter = new StringCellPainter();
            m_Grid.Body.Columns[m_ColumnHeaderPIP.ToString()].ReadOnly = true;
            m_Grid.Body.Columns[m_ColumnHeaderPIP.ToString()].Width = 125;

            m_Grid.Body.Columns[m_ColumnHeaderOB.ToString()].Painter = new StringCellPainter();
            m_Grid.Body.Columns[m_ColumnHeaderOB.ToString()].ReadOnly = true;
            m_Grid.Body.Columns[m_ColumnHeaderOB.ToString()].Width = 150;

            m_Grid.Body.Columns[m_ColumnHeaderRack.ToString()].Painter = new StringCellPainter();
            m_Grid.Body.Columns[m_ColumnHeaderRack.ToString()].ReadOnly = true;
            m_Grid.Body.Columns[m_ColumnHeaderRack.ToString()].Width = 50;

            m_Grid.Body.Columns[m_ColumnHeaderSlot.ToString()].Painter = new StringCellPainter();
            m_Grid.Body.Columns[m_ColumnHeaderSlot.ToString()].ReadOnly = true;
            m_Grid.Body.Columns[m_ColumnHeaderSlot.ToString()].Width = 50;

            m_Grid.Body.Columns[m_ColumnHeaderDeviceName.ToString()].Painter = new StringCellPainter();
            m_Grid.Body.Columns[m_ColumnHeaderDeviceName.ToString()].ReadOnly = true;
            m_Grid.Body.Columns[m_ColumnHeaderDeviceName.ToString()].Width = 190;

            m_Grid.Body.Columns[m_ColumnHeaderSize.ToString()].Painter = new StringCellPainter();
            m_Grid.Body.Columns[m_ColumnHeaderSize.ToString()].ReadOnly = true;
            m_Grid.Body.Columns[m_ColumnHeaderSize.ToString()].Width = 50;

            m_Grid.Body.Columns[m_ColumnHeaderDeviceNumber.ToString()].Painter = new StringCellPainter();
            m_Grid.Body.Columns[m_ColumnHeaderDeviceNumber.ToString()].ReadOnly = true;
            m_Grid.Body.Columns[m_ColumnHeaderDeviceNumber.ToString()].Width = 50;

            m_Grid.Body.Columns[m_ColumnHeaderSystemName.ToString()].Painter = new StringCellPainter();
            m_Grid.Body.Columns[m_ColumnHeaderSystemName.ToString()].ReadOnly = true;
            m_Grid.Body.Columns[m_ColumnHeaderSystemName.ToString()].Width = 160;
            
            // set the default Gridbody context menu behavior
            m_Grid.Body.DisplayContextMenu = true;
            m_Grid.ColumnHeader.DisplayContextMenu = false;

            // Enabling sorting lets header clicks raise SortRequested, which this class handles
            // itself.
            m_Grid.ColumnHeader.Sorting = true;

            m_Grid.ColumnHeader.ToolTipManager.ToolTipInfoRequest += OnToolTipRequest;
            m_Grid.ColumnHeader.SortRequested += ColumnHeader_SortRequested;

            m_Grid.Body.ContextMenuItemsEdit += Body_ContextMenuItemsEdit;

            // Registration follows the attachment of the tooltip handler and uses the provider
            // created in InitializeToolTipMessages.
            m_TipInfoProvider.Register(m_Grid.ColumnHeader.ToolTipManager);

            //// do the operation
            m_Grid.DoOperation();
        }

        /// <summary>
        /// Occurs when ColumnHeader is clicked.
        /// </summary>
        /// <param name="sender">The ColumnHeader for which the event occurred.</param>
        /// <param name="e">An object describing the ColumnHeader event.</param>
        private void ColumnHeader_SortRequested(object sender, SortEventArgs e)
        {
            // A click moves None to Ascending, Ascending to Descending and Descending back to
            // Ascending. Once a column is sorted, this handler never returns it to None. Any other
            // order value passes through unchanged.
            switch (e.SortColumn.SortOrder)
            {
                case ColumnSortOrder.Ascending:
                    e.SortColumn.SortOrder = ColumnSortOrder.Descending;
                    break;

                case ColumnSortOrder.Descending:
                    e.SortColumn.SortOrder = ColumnSortOrder.Ascending;
                    break;

                case ColumnSortOrder.None:
                    e.SortColumn.SortOrder = ColumnSortOrder.Ascending;
                    break;
            }

            // The view data's SortOrder is set before SortGrid runs.
            m_ViewData.SortOrder = e.SortColumn.SortOrder;

            m_ViewData.SortGrid(e.SortColumn, e.SortColumn.SortOrder);

            // The column and order are kept so that SortGrid() can reapply the same sort after the
            // rows are refilled.
            m_PreviousSortedColumn = e.SortColumn;
            m_PreviousSortedColumnOrder = e.SortColumn.SortOrder;

            // Rebuild is needed for the grid to show the reordered rows.
            m_Grid.Body.Rebuild();
        }

        /// <summary>
        /// Create and add the items to be shown on the grid ContextMenu.
        /// </summary>
        /// <param name="sender">The sender that raised the event.</param>
        /// <param name="e">Event arguments contains the list of items to be shown on ContextMenu.</param>
        private void Body_ContextMenuItemsEdit(object sender, ContextMenuEventArgs e)
        {
            // Clearing drops any items the grid supplied, so the menu holds only the GoTo entry.
            e.ContextMenu.Clear();
            e.ContextMenu.Clear();
            // A new action item and Click subscription are created each time the menu is built.
            var gotoActionItem = new DefaultActionItem("GoTo...");
            gotoActionItem.Click += GotoActionItem_Click;
            var gotoItem = e.ContextMenu.BarItemBuilder.CreateLabel(gotoActionItem);
            e.ContextMenu.Add(gotoItem);
        }

        /// <summary>
        /// Goto the object in the device or network editor corresponding to the selected AddressDetail.
        /// </summary>
        /// <param name="sender">Object raising the event.</param>
        /// <param name="e">Event Argument.</param>
        private void GotoActionItem_Click(object sender, System.EventArgs e)
        {
            // Without a reference cell the click does nothing.
            if (m_Grid.Body.ReferenceCell != null)
            {
                // The row identifier is cast directly, so a row whose identifier is not an
                // AddressDetails throws InvalidCastException here.
                var addressdetail = (AddressDetails)m_Grid.Body.ReferenceCell.AssociatedRow.Identifier;

                if (addressdetail != null)
                {
                    // Rows without a property container, or without a config object for their
                    // addressee, are ignored without any message.
                    if (addressdetail.AddressPropertyContainer == null)
                        return;
                    // Check if AddressPropertyContainer has any Addressee. BCE Airgap devices will not have any Addressee.
                    var configObject = m_ConfigObject.HwcnBasicsFacade.GetConfigObject(AddressDataExtension.GetAddressee(
                        addressdetail.AddressPropertyContainer, false));

                    if (configObject == null)
                        return;

                    // By default the found object itself is the target; the branches below may
                    // move the target up the parent chain.
                    var navigateTo = configObject;
                    var itemType = DeviceItemType.Get(configObject);

                    // A module that is virtual is replaced by the object three levels above it.
                    // Any other module is navigated to directly.
                    if (!itemType.Module)
                    {
                        // For a non-module, a virtual or virtual-slave parent moves the target to
                        // the object three levels above the found object.
                        var parentObject = configObject.ConfigObject.LinkAccess.ParentObject;
                        var parentDeviceItemType = DeviceItemType.Get(parentObject);
                        if (parentDeviceItemType.Virtual || parentDeviceItemType.VirtualSlave)
                        {
                            // Open the virtual module in a device editor.
                            navigateTo = parentObject.ConfigObject.LinkAccess.ParentObject.ConfigObject
                                .LinkAccess.ParentObject;
                        }
                        // Some modules use submodule addresses (f.e. KEB6)
                        // use parent module for goto, submodules cannot be selected in the network editor
                        else if (parentDeviceItemType.Module && parentDeviceItemType.TypeIsValid)
                        {
                            // This check applies only when the parent is not virtual, so a valid
                            // module parent becomes the target.
                            navigateTo = parentObject;
                        }
                    }
                    else if (itemType.Virtual)
                    {
                        // Open the virtual module in a device editor.
                        navigateTo = configObject.ConfigObject.LinkAccess.ParentObject.ConfigObject
                               .LinkAccess.ParentObject.ConfigObject.LinkAccess.ParentObject;
                    }

                    // The navigator is created through this subview's config object facade, not
                    // through the selected object.
                    var locationNavigator = m_ConfigObject.HwcnBasicsFacade.CreateLocationNavigator(navigateTo, null, null);
                    InvokeGoTo(locationNavigator);
                }
            }
        }

        /// <summary>
        /// Invokes the goto to the selected item in the device or network editor.
        /// </summary>
        /// <param name="locationNavigator">Instance of the ILocationNavigator used to goto.</param>
        private void InvokeGoTo(Siemens.Automation.CommonServices.ILocationNavigator locationNavigator)
        {
            if (m_WorkingContext != null)
            {
                // After Dispose the working context is null, so a GoTo then does nothing.
                locationNavigator.Goto(m_WorkingContext);
            }
        }
        #endregion
        #region Internal methods
        /// <summary>
        /// Refreshes AWL grid in the sub view.
        /// </summary>
        /// <param name="addressManager">The AddressManager object to get the address data details from.</param>
        /// <param name="selectionStatus">Selection Status used for filtering.</param>
        ///  <param name="slot">Column slot visibilty Status.</param>
        internal void RefreshGrid(AddressOverviewManager addressManager, Selection selectionStatus, bool slot)
        {
            // After Dispose the field still refers to the disposed grid, so IsDisposed is what
            // stops a late refresh.
            if ((m_Grid == null) || m_Grid.IsDisposed)
                return;

            // The old rows are removed before the new set is added, so each refresh replaces the
            // contents instead of appending to them.
            m_ViewData.DataSource.Clear();

            // Layout stays suspended while column visibility, the data source and the rows change,
            // and it resumes only after Rebuild.
            m_Grid.SuspendLayout();

            var addressDetail = addressManager.GetAddressDetails();
            // Slot visibility follows the caller's flag on every refresh, before any rows are
            // added.
            m_Grid.Body.Columns[m_ColumnHeaderSlot.ToString()].Visible = slot;
            // The OB column's visibility is read again from the configuration on every refresh, so
            // a changed attribute appears on the next refresh.
            ShowObColumn();
            // The PNDP filter value comes from the manager and is applied together with the
            // selection status.
            var whichPndpIsNeeded = addressManager.GetWhichPNDPFilterIsNeeded();

            var filteredAddressDetails = addressManager.FilterAddressDetails(
                                            addressDetail,
                                            selectionStatus,
                                            whichPndpIsNeeded);

            // The last sort is not reapplied here; callers use SortGrid() after filtering to
            // restore it.
            m_ViewData.DataSource.AddRange(filteredAddressDetails);
            m_ViewData.UpdateView();
            m_Grid.Body.Rebuild();

            m_Grid.ResumeLayout();
        }

        /// <summary>
        /// Sorts the grid, called from GridSubView when Filters are Applied.
        /// </summary>
        internal void SortGrid()
        {
            // Before any header has been clicked, the remembered column is null and the order is
            // the enum's default value; both are passed to SortGrid as they are.
            m_ViewData.SortGrid(m_PreviousSortedColumn, m_PreviousSortedColumnOrder);
            m_Grid.Body.Rebuild();
        }

        /// <summary>
        /// Gets or creates the Grid control.
        /// </summary>
        private Grid GetOrCreateGrid()
        {
            if (m_Grid == null)
            {
                InitializeGrid();
            }

            return m_Grid;
        }

        #endregion
        #region ISubView interface
        /// <summary>
        /// Gets a control that the window manager can use to show a subview. 
        /// </summary>
        /// <returns> 
        /// A System.Windows.Forms.Control that the window manager can use to show the view. 
        /// </returns> 
        public System.Windows.Forms.Control Control
        {
            get
            {
                // This returns the field as it is; Dispose never sets it to null.
                return m_Grid;
            }
        }

        /// <summary>
        /// Gets the name of the instance of the subview.
        /// </summary>
        public string InstanceName
        {
            // InstanceName and Id return the same constant, so every instance of this subview
            // carries the same name and persistence id.
            get { return c_SubViewId; }
        }

        #endregion
        #region IServiceProvider implementation

        /// <summary>
        /// Return service from subview
        /// </summary>
        /// <param name="serviceType">The type of the requested service.</param>
        /// <returns>The requested service, or null if it is not available.</returns>
        object IServiceProvider.GetService(System.Type serviceType)
        {
            return ServicesProvider.GetService(serviceType);
        }


        #endregion

        #region IPersistSubView members
        /// <summary>
        /// Gets the id of the SubView.
        /// </summary>
        public string Id
        {
            get
            {
                return c_SubViewId;
            }
        }

        #endregion IPersistSubView members
    }

}
