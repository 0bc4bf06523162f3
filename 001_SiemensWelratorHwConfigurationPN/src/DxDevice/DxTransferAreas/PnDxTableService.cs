/*-------------------------------------------------------------------------------------------------------
''
'' File:      PnDxTableService.cs
'' Date:       February 2023
''
'' Description:
'' Domain Grid Table Service class
''
''-----------------------------------------------------------------------------------------------------*/

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas
{
  /// <summary>
  /// DomainGridView Service implementation for DxTableViews of PnDxPage
  /// </summary>
  public class PnDxTableService : DlcBase, IDomainGridObjectFactory, IDisposable
  {
        /// <summary>
        /// Loaded by Attach, which loads the online service only when it is there.
        /// </summary>
        private IHwcnBasicsFacade m_HwcnBasicsFacade = null;
        /// <summary>
        /// Collection containing the DomainGrid items objects, also handling multiple gridviews
        /// </summary>
        private PnDxTableServiceCollection m_TableServiceCollection;
        /// <summary>
        /// DomainGridView command target, handling the commands related with DomainGridView items
        /// </summary>
        private PnDxServiceCommandTarget m_ServiceCommandTarget = null;
        /// <summary>
        /// Command processor object needed only for getting references
        /// </summary>
        private ICommandProcessor m_CommandProcessor = null;
        /// <summary>
        /// Online service object needed only for getting references
        /// </summary>
        private IOnlineService m_OnlineService;
        /// <summary>
        /// Provider for DomainGrid related context data
        /// </summary>
        private IDomainGridObjectCollectionContext m_DomainGridContext = null;
        /// <summary>
        /// The service provider object returned by the GetServiceProviderObject method
        /// </summary>
        private ILocalSelectionProvider m_ServiceProviderObject;
        /// <summary>
        /// The current DxDevice config object associated with the Gridview
        /// </summary>
        private IConfigBase m_ViewContext = null;
        /// <summary>
        /// Shared command router
        /// </summary>
        private ICommandRouter m_CommandRouter = null;
        /// <summary>
        /// Set only on the disposing path of Dispose(bool), which makes every later Dispose call a
        /// no-op.
        /// </summary>
        private bool m_Disposed = false;

        /// <summary>
        /// Hwcn basics facade for getting references
        /// </summary>
        /// <returns>
        /// The <see cref="IHwcnBasicsFacade"/>
        /// </returns>
        public IHwcnBasicsFacade GetHwcnBasicsFacade()
        {
            return this.m_HwcnBasicsFacade;
        }

        /// <summary>
        /// Command processor object which is provided by the service object
        /// needed only to get references
        /// </summary>
        /// <returns>
        /// The <see cref="ICommandProcessor"/>
        /// </returns>
        public ICommandProcessor GetCommandProcessor()
        {
            return this.m_CommandProcessor;
        }

        /// <summary>
        /// Returns the DomainGrid service command target
        /// </summary>
        /// <returns>
        /// The <see cref="PnDxServiceCommandTarget"/>
        /// </returns>
        public PnDxServiceCommandTarget GetServiceCommandTarget()
        {
            return this.m_ServiceCommandTarget;
        }

        /// <summary>
        /// Sets the DomainGrid service command target
        /// </summary>
        /// <param name="serviceCommandTarget">
        /// The service command target 
        /// </param>
        public void SetServiceCommandTarget(PnDxServiceCommandTarget serviceCommandTarget)
        {
            m_ServiceCommandTarget = serviceCommandTarget;
        }

        /// <summary>
        /// Provides access to the DomainGridObjectCollectionContext
        /// </summary>
        /// <returns>
        /// The <see cref="IDomainGridObjectCollectionContext"/>
        /// </returns>
        public IDomainGridObjectCollectionContext GetDomainGridContext()
        {
            return m_DomainGridContext;
        }

        /// <summary>
        /// Gets the service provider local selection object
        /// </summary>
        /// <returns>
        /// The <see cref="ILocalSelectionProvider"/>
        /// </returns>
        public ILocalSelectionProvider GetServiceProviderObject()
        {
            return m_ServiceProviderObject;
        }

        /// <summary>
        /// Sets the service provider local selection object
        /// </summary>
        /// <param name="serviceProviderObject">
        /// The service provider local selection object to be set
        /// </param>
        public void SetServiceProviderObject(ILocalSelectionProvider serviceProviderObject)
        {
            m_ServiceProviderObject = serviceProviderObject;
        }

        /// <summary>
        /// Sets up the command router of the tableview
        /// </summary>
        /// <param name="dxTableServiceCollection">
        /// The dx table service collection object
        /// </param>
        public void SetCommandRouter(PnDxTableServiceCollection dxTableServiceCollection)
        {
            if (dxTableServiceCollection == null)
            {
                throw new ArgumentNullException(nameof(dxTableServiceCollection));
            }

            // These commands go to the single shared service command target, which serves every
            // open grid, so they are registered once and not once per grid.
            string[] commands = { "Hwcn.PN.DX.RequestSyncronizeToSelection",  
                                        "Hwcn.PN.DX.SetDirectDataExchangeDevice",
                                        "Hwcn.Application.DXSetSelectedRelations",
                                        "DomainGrid.OptimizeAllColumnWidth",
                                        "DomainGrid.OptimizeColumnWidth",
                                        "Common.Delete" };

            // Without a working context nothing is registered and the context collection is not
            // updated, so commands for this grid reach no target.
            if (this.WorkingContext == null)
            {
                return;
            }
            // The router is loaded once and reused for every later grid.
            if (null == this.m_CommandRouter)
            {
                IDlc commandRouter = this.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandRouter", true);
                this.m_CommandRouter = (ICommandRouter)commandRouter;
            }

            // Registration happens only the first time; later calls reuse the existing target, so
            // it is never registered twice at Level4.
            if (null == this.GetServiceCommandTarget())
            {
                this.SetServiceCommandTarget(new PnDxServiceCommandTarget());
                this.m_CommandRouter.RegisterCommandTarget(
                    CommandRoutingLevel.Level4,
                    this.GetServiceCommandTarget(),
                    commands);
            }

            //in case of multiple grids open at the same time, context collection must be properly initialized so that each grid's commands are handled properly
            this.GetServiceCommandTarget().SetContextCollection(dxTableServiceCollection);
        }

        /// <summary>
        /// Cloning is not supported; callers always get null.
        /// </summary>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }

        public override bool Attach(IWorkingContext workingContext)
        {
            if (!base.Attach(workingContext))
            {
                return false;
            }

            this.m_HwcnBasicsFacade = this.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
            // The online service is loaded only when the facade is there.
            if (null != this.m_HwcnBasicsFacade)
            {
                this.m_OnlineService =
                    this.WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService") as IOnlineService;
            }

            return true;
        }

        /// <summary>
        /// The unloads go through WorkingContext, so they run before base.Detach. Dispose then
        /// finds the collection already null and only clears the remaining references.
        /// </summary>
        public override void Detach()
        {
            if (null != this.m_CommandRouter)
            {
                if (null != this.m_ServiceCommandTarget)
                {
                    this.m_CommandRouter.UnregisterCommandTarget(this.m_ServiceCommandTarget);
                    this.m_ServiceCommandTarget = null;
                }
                this.WorkingContext.DlcManager.Unload(this.m_CommandRouter as IDlc);
                this.m_CommandRouter = null;
            }

            if (null != this.m_CommandProcessor)
            {
                this.WorkingContext.DlcManager.Unload(this.m_CommandProcessor as IDlc);
                this.m_CommandProcessor = null;
            }

            if (null != m_TableServiceCollection)
            {
                m_TableServiceCollection.Detach();
                m_TableServiceCollection = null;
            }

            if (null != this.m_OnlineService)
            {
                this.WorkingContext.DlcManager.Unload(this.m_OnlineService as IDlc);
                this.m_OnlineService = null;
            }

            Dispose();

            base.Detach();
        }

        /// <summary>
        /// The m_Disposed flag is set only when disposing is true, so a call with false leaves
        /// every field in place.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_Disposed)
            {
                return;
            }
            if (disposing)
            {
                if (m_TableServiceCollection != null)
                {
                    m_TableServiceCollection.Dispose();
                    m_TableServiceCollection = null;
                }

                // A new delegate with the same target and method compares equal, so this removes
                // the existing subscription.
                if (m_ViewContext != null)
                    m_ViewContext.Events.ObjectDeleted -= new ConfigObjectEventHandler(ObjectDeletedEventHandler);

                m_CommandProcessor = null;
                m_DomainGridContext = null;
                m_HwcnBasicsFacade = null;
                m_ViewContext = null;
                m_ServiceProviderObject = null;
                m_OnlineService = null;
                m_Disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        // IDomainGridObjectFactory-----------------------------------------------------------------------------------//
        /// <summary>
        /// Initializes the DomainGrid service
        /// </summary>
        /// <param name="policy">
        /// The policy parameter of the Initialize method
        /// </param>
        public void Initialize(string policy)
        {
        }

        /// <summary>
        /// IDomainGridObjectCollection
        /// </summary>
        /// <param name="context">
        /// Context object provided by the DomainGridControl
        /// </param>
        /// <param name="policy">
        /// Policy string provided by the DomainGridControl
        /// </param>
        /// <param name="domainGridContext">
        /// The actual domain grid context
        /// </param>
        /// <returns>
        /// The <see cref="IDomainGridObjectCollection"/>
        /// </returns>
        public IDomainGridObjectCollection GetRootItems(object context, string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            // Detaching the previous collection also disposes it, so each call starts from an
            // empty row list.
            if (m_TableServiceCollection != null)
            {
                m_TableServiceCollection.Detach();
                m_TableServiceCollection = null;
            }

            this.m_TableServiceCollection = new PnDxTableServiceCollection(this);
            this.m_TableServiceCollection.Context = context;
            // This follows construction so that the command target's context collection points at
            // the new collection.
            SetCommandRouter(this.m_TableServiceCollection);

            //has to be attached in order to be available for commands/commandtarget
            this.m_TableServiceCollection.Attach(this.WorkingContext);

            // Set after the collection is attached; ObjectDeletedEventHandler reads it to reach
            // the grid.
            this.m_DomainGridContext = domainGridContext;

            return this.m_TableServiceCollection;

        }

        /// <summary>
        /// IDomainGridObjectCollection.Lookup
        /// </summary>
        /// <param name="context">
        /// Context object provided by the DomainGridControl
        /// </param>
        /// <param name="id">
        /// Object id to lookup
        /// </param>
        /// <returns>
        /// Object referenced by the ID parameter
        /// </returns>
        public IDomainGridObject Lookup(object context, object id)
        {
            // GetRootItems must have run first; before that the collection is null and this
            // throws.
            return ((IDomainGridObjectCollection)this.m_TableServiceCollection).Lookup(id);
        }

        /// <summary>
        /// Method called by the command router 
        /// </summary>
        /// <param name="command">
        /// The command to be checked
        /// </param>
        /// <returns>
        /// True if the command is handled here
        /// </returns>
        public bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Only these command IDs are claimed; every other command returns false.
            switch (command.CommandID)
            {
                //special case when DomainGrid table is opened only by commands
                case "Hwcn.Application.ProjectOverview2":
                    {
                        return true;
                    }

                //copy, cut and paste not supported, but we want to disable these commands since they don't do anything at the dxtableview
                case "Common.Copy":
                case "Common.Cut":
                case "Common.Paste":
                    {
                        return true;
                    }

                //optimize column width commands only supported by dx tableview
                case "DomainGrid.OptimizeColumnWidth":
                case "DomainGrid.OptimizeAllColumnWidth":

                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Every row is claimed regardless of its content.
        /// </summary>
        public bool IsResponsibleForItem(IDomainGridObject item)
        {
            return true;
        }

        /// <summary>
        /// Runs at most once per subscription, because the handler removes itself and clears the
        /// view context before it refreshes the grid.
        /// </summary>
        private void ObjectDeletedEventHandler(object sender, ConfigObjectEventArgs e)
        {
            if (m_ViewContext != null)
            {
                m_ViewContext.Events.ObjectDeleted -= new ConfigObjectEventHandler(ObjectDeletedEventHandler);
                m_ViewContext = null;

                // m_DomainGridContext must be set by GetRootItems before a deletion arrives; a
                // null grid skips the refresh.
                Automation.DomainServices.DomainGrid.IDomainGrid iGrid = (Automation.DomainServices.DomainGrid.IDomainGrid)m_DomainGridContext.AssociatedDomainGrid;
                if (iGrid != null)
                {
                    iGrid.RefreshData(string.Empty);
                }
            }
        }

        public bool CanDisplayCommand()
        {
            return true;
        }

        public IWorkingContext GetWorkingContext()
        {
            return this.WorkingContext;
        }

		#region sorting and filtering methods
		
        //SortOrder is a wrapper of column name and sort order (column name this case refers to attribute name)
		public object CreateSortCondition(Automation.Basics.Browsing.SortOrder[] sortOrders, object context, string policy)
        {
            // Only the first sort order is used. For example, two orders (Name ascending, Id
            // descending) give Name ascending. A null or empty array yields null.
            if (sortOrders != null)
            {
                if (sortOrders.Length >= 1)
                {
                    return sortOrders[0];
                }
            }
            return null;
        }

        #endregion
    }
}
