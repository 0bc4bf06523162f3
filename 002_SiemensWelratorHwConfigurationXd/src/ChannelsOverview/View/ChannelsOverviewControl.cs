/*
 * Hosts a grid that shows the channel parameters of one configured module or submodule as an
 * expandable overview. Initialize reads the config object, working context, collection attribute
 * name and section from its parameters, builds the controller through a factory, then creates the
 * grid and sizes its columns. Service requests to the control are answered by a provider built on
 * the first request, together with the command target and command mediator that route grid
 * commands to the controller. The control subscribes to the config object's type-change event
 * during setup, and Dispose removes that subscription and disposes its helpers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections;
using System.Windows.Forms;

using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.FrameApplication.ViewManager.SubView;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.View.GridSupports;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.CommandTarget;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Factories;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.ServiceProviders;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.Basics.FormattedText.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.View
{
    public class ChannelsOverviewControl : Siemens.Automation.UI.Controls.UserControl, IUserControlInit, IServiceProvider, ISubView, IPersistSubView
    {
        #region PrivateMembers

        private Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase m_ModuleConfigObject;
        private IWorkingContext m_ViewWorkingContext;
        private IList<IPropertyAdapter> m_PropertyAdapters;
        /// <summary>
        /// Taken from the INITDATA parameter and passed only to the controller factory.
        /// </summary>
        private string m_MandatoryCollectionAttributeName;
        private IGenericBrowser m_GenericBrowser;
        private IChannelsOverviewController m_ChannelOverviewController;
        private ControlCommandMediator m_ControlCommandMediator;
        private ChannelsOverviewServiceProvider m_ChannelsOverviewServiceProvider;
        private ChannelsOverviewCommandTarget m_ChannelsOverviewCommandTarget;
        /// <summary>
        /// Computed once in Initialize; InstanceName and Id both return this value.
        /// </summary>
        private string m_SubViewId;
        private Siemens.Automation.UI.Controls.Grid.Grid m_BrowsableGrid;
        private ILocalSelectionProvider m_GridLocalSelectionProvider;
        private ITipInfoProvider m_TipInfoProvider;
        private Siemens.Automation.UI.Controls.ErrorProvider m_ErrorProvider;

        private IGenericBrowser GenericBrowser
        {
            get
            {
                // Loaded through the working context on first use, so Initialize must store
                // m_ViewWorkingContext before InitializeComponent reads this property; the browser
                // id is set once, right after loading.
                if (m_GenericBrowser == null)
                {
                    m_GenericBrowser = m_ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.GenericBrowser") as IGenericBrowser;
                    m_GenericBrowser.InitBrowser("Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverviewBrowser");
                }
                return m_GenericBrowser;
            }
        }
        private IServiceProvider ServicesProvider
        {
            get
            {
                // The command target, mediator and service provider are created together on the
                // first service request. They capture m_BrowsableGrid and
                // m_GridLocalSelectionProvider as they are at that moment, so requests are
                // expected only after InitializeComponent has run.
                if (m_ChannelsOverviewServiceProvider == null)
                {
                    m_ChannelsOverviewCommandTarget = new ChannelsOverviewCommandTarget(m_BrowsableGrid, m_ViewWorkingContext, m_ChannelOverviewController);
                    m_ControlCommandMediator = new ControlCommandMediator(this, m_ViewWorkingContext, m_ChannelsOverviewCommandTarget);
                    m_ChannelsOverviewServiceProvider = new ChannelsOverviewServiceProvider(m_ViewWorkingContext, m_ControlCommandMediator, m_GridLocalSelectionProvider,
                                                                            new ChannelsOverviewGridViewSessionStateProvider(m_BrowsableGrid));
                }

                return m_ChannelsOverviewServiceProvider;
            }
        }

        #endregion

        #region public Methods

        public void Initialize(IList<IPropertyAdapter> propertyAdapters, NameObjectCollection parameters)
        {
            // With no parameters nothing is stored and no grid is built, so the control stays
            // empty.
            if (parameters == null)
            {
                return;
            }

            m_PropertyAdapters = propertyAdapters;
            m_ModuleConfigObject = parameters["ConfigObject"] as Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase;
            m_ViewWorkingContext = parameters["WorkingContext"] as IWorkingContext;
            m_MandatoryCollectionAttributeName = parameters["INITDATA"] as string;
            string currentSection = parameters["CurrentSection"] as string;

            // The sub view id reads m_ModuleConfigObject, so it can only be computed after the
            // parameters have been read.
            m_SubViewId = GetSubViewId(currentSection);

            m_ChannelOverviewController = ChannelsOverveiwControllerFactory.CreateChannelsOverviewController(m_PropertyAdapters, m_ModuleConfigObject,
                                                                                                              m_MandatoryCollectionAttributeName, currentSection);
            // The grid is built from the controller, so the controller must exist first; column
            // widths can only be optimized once the grid exists.
            InitializeComponent();
            OptimizeColumnsWidth();

        }
        private void OptimizeColumnsWidth()
        {
            // Treats the text of the column collection as a comma-separated list of identifiers
            // and drops a trailing comma, so "A,B," gives the identifiers A and B.
            string[] headerColumns = ((m_BrowsableGrid.Body as IGridElementAccess).Columns).ToString().TrimEnd(',').Split(',');
            (m_BrowsableGrid.Body as IGridOperation).OptimizeColumns(headerColumns);
        }
   

        #endregion

        #region ISubView Members

        object IServiceProvider.GetService(Type serviceType)
        {
            // Every service request, including requests coming from the grid, goes through the
            // provider that is built on first use.
            return ServicesProvider.GetService(serviceType);
        }

        public Control Control
        {
            get { return this; }
        }
       

        public string InstanceName
        {
            get { return m_SubViewId; }
        }

        public string Id
        {
            get
            {
                return m_SubViewId;
            }
        }

       
        #endregion
        /// <summary>
        /// If ConfigObject is SubModule, then invoke GetParent() from ModuleConfigObject to get parent module.
        /// The Submodule LDB specialized module e.g. RJ45 etc don't have parent module and therefore it returns the current channel overview section id by default
        /// otherwise the Sectionid is generated using the order number and fw version. Submodule LDB don't have their own order numbers. Therefore parent module order number
        /// is utilized when SubModule LDB is configured.
        /// </summary>
        /// <param name="currentSection"></param>
        /// <returns> sectionid in string format </returns>
        private string GetSubViewId(string currentSection)
        {
            if (m_ModuleConfigObject != null)
            {
                Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase module = m_ModuleConfigObject;
                if (DeviceItemType.IsSubModule(m_ModuleConfigObject))
                {

                    module = (Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase)NavigationUtilities.GetParent(m_ModuleConfigObject);
                    if (module == null)
                    {
                        return currentSection;
                    }
                }
                string orderNumber = AttributeUtilities.GetOrderNumber(module);
                // Only spaces are trimmed; other whitespace stays in the id.
                orderNumber = orderNumber.Trim(' ');
                string fwVersion = AttributeUtilities.GetFwVersion(module);
                // The five appended pieces give ids such as N_F_S for order number N, firmware
                // version F and section S.
                PEStringBuilder subViewId = new PEStringBuilder(5);
                subViewId.Append(orderNumber);
                subViewId.Append("_");
                subViewId.Append(fwVersion);
                subViewId.Append("_");
                subViewId.Append(currentSection);
                return subViewId.ToString();
            }
            // Without a config object, the section alone serves as the id.
            return currentSection;
        }

        #region Designer

        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                // The mediator and the service provider exist only if a service was ever
                // requested, hence the null checks.
                if (m_ControlCommandMediator != null)
                {
                    m_ControlCommandMediator.Dispose();
                }
                if (m_BrowsableGrid != null)
                {
                    m_BrowsableGrid.Dispose();
                }
                if (m_ChannelsOverviewServiceProvider != null)
                {
                    m_ChannelsOverviewServiceProvider.Dispose();
                }
                if (m_ErrorProvider != null)
                {
                    m_ErrorProvider.Dispose();
                }
                if (m_TipInfoProvider != null)
                {
                    m_TipInfoProvider.Dispose();
                }
                m_GridLocalSelectionProvider = null;
                if (m_ModuleConfigObject != null)
                {
                    // Removes the handler added at the end of InitializeComponent, so type changes
                    // no longer call into this disposed control.
                    m_ModuleConfigObject.Events.ConfigObjectTypeChanged -= On_ConfigObjectTypeChanged;
                }
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds the grid support provider from the controller's parent browsable and the generic
        /// browser, creates a hierarchical grid with collapsing, operations, auto filter and
        /// vertical autofill, and registers this control as the grid's ISubView service. The tip
        /// and error providers are created before the header tooltip handler is attached, and DPI
        /// scaling is applied while layout is suspended. The final subscription dereferences
        /// m_ModuleConfigObject, so Initialize needs a ConfigObject parameter.
        /// </summary>
        private void InitializeComponent()
        {
            ChannelsOverviewGridSupportCreatorProvider provider = new ChannelsOverviewGridSupportCreatorProvider(m_ChannelOverviewController.ChannelParentBrowsable, GenericBrowser,
                                                                                                                    ViewDataStructure.HierarchicalGrid, m_ChannelOverviewController, m_ViewWorkingContext);
            m_BrowsableGrid = BrowsableGridCreator.CreateGrid(m_ViewWorkingContext, provider, Supports.Collapsing | Supports.OperationsSupport |
                                                                                                Supports.AutoFilterSupport | Supports.VerticalAutoFillSupport);
            m_GridLocalSelectionProvider = new GridSelectionProvider(this.m_BrowsableGrid);
            m_BrowsableGrid.AddService(typeof(ISubView), this);
            SuspendLayout();
            this.InitializeToolTipMessages();
            // Register tool tip request notifications
            m_BrowsableGrid.ColumnHeader.ToolTipManager.ToolTipInfoRequest += OnToolTipRequest;
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            Controls.Add(m_BrowsableGrid);
            ResumeLayout(false);
            m_ModuleConfigObject.Events.ConfigObjectTypeChanged += On_ConfigObjectTypeChanged;
            
            
        }
        
        /// <summary>
        /// When the config object's type changes, cached common channel data on the controller's
        /// parent browsable is cleared. The null-conditional chain makes this do nothing when the
        /// controller is missing or the browsable is not ICommonChannelsInfo.
        /// </summary>
        private void On_ConfigObjectTypeChanged(object sender, ConfigObjectEventArgs e)
        {
            ((m_ChannelOverviewController?.ChannelParentBrowsable) as ICommonChannelsInfo)?.Clear();
        }
        /// <summary>
        /// Looks up the hovered header's column among the channel parameters and fills the tooltip
        /// from the first parameter whose column name matches ordinally and case-sensitively. With
        /// no match, the event receives the texts of a fresh ToolTipInfo.
        /// </summary>
        private void OnToolTipRequest(object sender, GridToolTipInfoEventArgs args)
        {
            ToolTipInfo toolTip = new ToolTipInfo();
            String toolTipText = args.Cell.ColumnIdentifier;
          
            // Only the first child channel is searched; its parameter list is taken as describing
            // every column.
            foreach (IChannelParameterInfo channelParameter in ((m_ChannelOverviewController.ChannelParentBrowsable as IChannelOverviewParentBrowsable).ChildBrowsables[0] as IChannelInfo).ChannelParamtersInfos)
            {
                if (String.Compare(toolTipText, channelParameter.columnName, StringComparison.Ordinal) == 0)
                {
                    DisplayToolTip(toolTip, channelParameter.Name, channelParameter.HelpId);
                    break;
                }
            }
            
            args.ToolTipText = toolTip.ToolTipStandardText;
            args.FixedFormattedTipInfo = toolTip.CascadedTipInfo;
        }
        private void DisplayToolTip(ToolTipInfo toolTip, MultiLanguageString toolTipText, string helpId)
        {
            // With no tooltip object, nothing is written.
            if (toolTip == null)
            {
                return;
            }
            toolTip.ToolTipStandardText = toolTipText;

            TipInfo tipInfo;
            // The boolean result is not used; whatever TryResolve writes to tipInfo becomes the
            // cascaded tip.
            m_TipInfoProvider.TryResolve(helpId, null, out tipInfo);
            toolTip.CascadedTipInfo = tipInfo;
        }

        /// <summary>
        /// Creates the tip provider that DisplayToolTip uses and registers an error provider with
        /// this control; Dispose disposes both.
        /// </summary>
        void InitializeToolTipMessages()
        {
            m_TipInfoProvider = TipInfoProviderFactory.Create();
            m_ErrorProvider = new Siemens.Automation.UI.Controls.ErrorProvider();
            Siemens.Automation.UI.Controls.ErrorProvider.RegisterErrorProvider(this, m_ErrorProvider);
        }

        #endregion
    }
}
