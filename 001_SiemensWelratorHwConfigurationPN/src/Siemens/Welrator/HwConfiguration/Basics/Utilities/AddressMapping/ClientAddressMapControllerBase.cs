using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.CommandProcessing.Commands;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// The base of the client of an address mapping (e.g. an I-device's transfer areas): it fills and changes
    /// the rows of its address map grid, and it is told by the grid's dialog when rows are added or removed.
    /// </summary>
    public abstract class ClientAddressMapControllerBase : IDisposable
    {
        private bool m_IsDisposed;
        private ICommandRouter m_CommandRouter;

        protected ClientAddressMapControllerBase(AMClientPropertyViewControllerBase dialogController)
        {
            DialogController = dialogController;
            AddressMappingFactory = new AddressMappingFactory(dialogController?.ImageProvider);
        }

        /// <summary>Raised when the tree node of a row must be made anew (its name changed).</summary>
        public event EventHandler<AddressMapItemEventArgs> TreeNodeRecreated;

        /// <summary>The dialog the address mapping is shown in.</summary>
        protected AMClientPropertyViewControllerBase DialogController { get; }

        /// <summary>The grid of the client; the client makes it (with <see cref="AddressMappingFactory"/>) when it is prepared.</summary>
        public IAddressMapController AddressMapController { get; protected set; }

        /// <summary>Makes the grid of the client.</summary>
        protected AddressMappingFactory AddressMappingFactory { get; }

        /// <summary>The object (e.g. the interface) whose address mapping this is.</summary>
        public abstract IConfigBase ConfigObject { get; }

        /// <summary>The command target of the grid's own commands.</summary>
        public abstract ICommandTarget IBaseAddressMapCommandTarget { get; }

        /// <summary>The name of the dialog page that shows the grid.</summary>
        public abstract string GridPageDialogName { get; }

        /// <summary>Whether the grid is read anew after a change of its rows.</summary>
        public virtual bool UpdateGrid => false;

        public abstract bool RemoveAddressMapItemCallback(IList<IAddressMapItem> selectedItems);

        public abstract bool AddNewAddressMapItemCallback(CommunicationClientData communicationClientData, string addressMapItemName, IDictionary<string, object> parameters);

        public abstract void FillViewDataCallback(IAddressMapData data);

        public abstract void GetNextAvailableTransferAreaNameCallback(ref string name);

        public abstract List<string> GetPossibleComboboxElements(AddressMapColumnSetup.ColumnIds columnId);

        public abstract bool CanCreateOneMoreTransferArea();

        public abstract void AddClientPropertyAdapters(IConfigPropertyContainer propertyContainer);

        /// <summary>Called when the assignment of the client changed (e.g. its kinds of communication).</summary>
        public abstract void AssignmentChanged();

        /// <summary>Prepares the client; called once the dialog is shown.</summary>
        public virtual void Init()
        {
        }

        /// <summary>Makes the tree node of the row anew under the name; refresh shows the grid anew too.</summary>
        public void RecreateTreeNode(IAddressMapItem item, string name, bool refresh)
        {
            TreeNodeRecreated?.Invoke(this, new AddressMapItemEventArgs(item, name));
            if (refresh)
                AddressMapController.UpdateGrid();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            m_IsDisposed = true;
        }

        protected bool IsDisposed => m_IsDisposed;

        /// <summary>Whether the command put the flag of the name into its arguments as true.</summary>
        protected static bool GetAMBooleanValue(NameObjectCollection eventParams, string name)
        {
            return eventParams?[name] is bool value && value;
        }

        /// <summary>
        /// The columns of the grid: one per column id, without the shared access partner column when the client
        /// skips shared access. The dialog data file named holds their layout for the view.
        /// </summary>
        protected static IDictionary<AddressMapColumnSetup.ColumnIds, AddressMapColumnSetup> CreateInitDataBasedOnXmlMeta(string metaFileName, bool skipSharedAccessControl)
        {
            var columns = new Dictionary<AddressMapColumnSetup.ColumnIds, AddressMapColumnSetup>();
            foreach (AddressMapColumnSetup.ColumnIds columnId in Enum.GetValues(typeof(AddressMapColumnSetup.ColumnIds)))
            {
                if (skipSharedAccessControl && columnId == AddressMapColumnSetup.ColumnIds.SharedRelatedPartner)
                    continue;
                columns[columnId] = new AddressMapColumnSetup(columnId);
            }
            return columns;
        }

        /// <summary>Routes the grid's commands (delete, add and delete a row) in the current window to the client's command target.</summary>
        protected void RegisterCommandTarget()
        {
            if (m_CommandRouter == null)
            {
                m_CommandRouter = GeneralUtilities.GetWorkingContext(ConfigObject)?.DlcManager.Load("Siemens.Automation.CommonServices.CommandRouter") as ICommandRouter;
            }
            if (m_CommandRouter != null && IBaseAddressMapCommandTarget != null)
            {
                m_CommandRouter.RegisterCommandTarget(HWCommandRoutingLevel.WithinCurrentWindow, IBaseAddressMapCommandTarget, new[] { "Application.Delete" });
                m_CommandRouter.RegisterCommandTarget(HWCommandRoutingLevel.WithinCurrentWindow, IBaseAddressMapCommandTarget, new[] { "Hwcn.AddNewAddressMapItem" });
                m_CommandRouter.RegisterCommandTarget(HWCommandRoutingLevel.WithinCurrentWindow, IBaseAddressMapCommandTarget, new[] { "Hwcn.DeleteAddressMapItem" });
            }
        }

        protected void UnregisterCommandTarget()
        {
            if (m_CommandRouter != null && IBaseAddressMapCommandTarget != null)
            {
                m_CommandRouter.UnregisterCommandTarget(IBaseAddressMapCommandTarget);
            }
            m_CommandRouter = null;
        }
    }
}
