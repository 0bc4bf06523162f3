using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
    /// <summary> This factory is used to generate an <see cref="IFailsafeBlockTable"/> for a given controller target </summary>
    internal class FailsafeBlockTableFactory : AbstractDlc, IFailsafeBlockTableFactory, IFailsafeBlockTableFactoryInternal
    {
        #region Members

        private Dictionary<FailsafeBlockTableContext, Dictionary<ObjectId, IFailsafeBlockTable>> m_BlockTableDictionary;

        private ICoreContext m_CoreContext;

        private readonly IFailsafeBlockTableFactoryWrapper m_FailsafeBlockTableCreationFactory = new FailsafeBlockTableFactoryWrapper();

        private bool m_RecreateTableOnNextInit;

        #endregion

        /// <summary> Private property for caching the CoreContext. </summary>
        private ICoreContext CoreContext
        {
            get
            {
                if (m_CoreContext == null) m_CoreContext = (ICoreContext)WorkingContext.DlcManager.Load(Dlcs.CoreContext, true);
                return m_CoreContext;
            }
        }

        #region Constructor

        /// <summary> Constructor </summary>
        private FailsafeBlockTableFactory() { }

        #endregion

        #region Public Class Members

        /// <summary> method is called before "OnPostAttach() was called for at the all DLC's. </summary>
        protected override void OnPostAttach()
        {
            // Only the Online context is created up front; other contexts get their own inner
            // dictionary lazily on first request in GetFailsafeBlockTable.
            m_BlockTableDictionary = new Dictionary<FailsafeBlockTableContext, Dictionary<ObjectId, IFailsafeBlockTable>>() { { FailsafeBlockTableContext.Online, new Dictionary<ObjectId, IFailsafeBlockTable>() } };

            // These registrations must happen here because GetFailsafeBlockTable and the block
            // list factories later Resolve exactly these services; IFailsafeObjectFactory is
            // resolved too but is not registered in this method.
            Register<IFailsafeData>(Dlcs.Failsafe);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            Register<IBlockService>("PlcLanguages.BlockLogic.BlockService");
        }

        /// <summary> method is called before the DLCs are detached from the FrameWork </summary>
        protected override void OnPreDetach()
        {
            // Each cached table is disposed and its controller's delete subscription removed, so
            // no handler keeps this detached service reachable or fires into a null dictionary
            // afterwards.
            foreach (var blockTableDictionary in m_BlockTableDictionary)
            {
                foreach (var blockTable in blockTableDictionary.Value)
                {
                    (blockTable.Value as IDisposable)?.Dispose();
                    // Controller lookup goes through the lazily loaded core context; if it or the
                    // instance cannot be found, the table is still disposed but no unsubscribe is
                    // attempted.
                    if (CoreContext != null)
                    {
                        var core = CoreContext.LookupInstance(blockTable.Key);
                        if (core != null)
                        {
                            UnsubscribeDeleteControllerTargetEvent(core);
                        }
                    }
                }
            }
            m_BlockTableDictionary.Clear();
            // After detach the dictionary is null, so any later Get, Remove or delete callback on
            // this instance would throw.
            m_BlockTableDictionary = null;
        }

        #region IFailsafeBlockTableFactory

        /// <summary> This method is called to get an existing Fail-safe block table <see cref="IFailsafeBlockTable" /> or create one, if it does not exist yet. </summary>
        /// <param name="controllerTarget"> The controller target. (see <see cref="IFailsafeBlockTableFactory" />.</param>
        /// <param name="blockTableContext"> The context in which the block library should be created.</param>
        public IFailsafeBlockTable GetOrCreateBlockTable(ICoreObject controllerTarget, FailsafeBlockTableContext blockTableContext)
        {
            return GetOrCreateBlockTable(Resolve<IFailsafeObjectFactory>().Create<IProgrammableDevice>(controllerTarget), blockTableContext);
        }

        /// <summary> This method is called to get an existing Fail-safe block table <see cref="IFailsafeBlockTable" /> or create one, if it does not exist yet. </summary>
        /// <param name="controllerTarget"> The controller target. (see <see cref="IFailsafeBlockTableFactory" />.</param>
        /// <param name="blockTableContext"> The context in which the block library should be created.</param>
        public IFailsafeBlockTable GetOrCreateBlockTable(IProgrammableDevice controllerTarget,
            FailsafeBlockTableContext blockTableContext)
        {
            // Passing init false means a freshly created table is not filtered here; it is then
            // always initialised with the device alone, whether new or cached.
            IFailsafeBlockTable failsafeBlockTable = GetFailsafeBlockTable(controllerTarget, blockTableContext, init: false);

            failsafeBlockTable.Init(controllerTarget);
            return failsafeBlockTable;
        }

        /// <summary> This method is called to create a kind of filtered Fail-safe block table <see cref="IFailsafeBlockTable" /> based on the controller target.</summary>
        /// <param name="controllerTarget"> The controller target. (see <see cref="IFailsafeBlockTableFactory" />.</param>
        /// <param name="blockTableFilter">An instance of <see cref="IFailsafeBlockTableFilter"/> with filter settings.</param>
        /// <param name="connectionState">The connection state of the table.</param>
        /// <param name="blockTableContext"> The context in which the block library should be created.</param>
        public IFailsafeBlockTable GetOrCreateBlockTable(ICoreObject controllerTarget, IFailsafeBlockTableFilter blockTableFilter, ConnectionState connectionState, FailsafeBlockTableContext blockTableContext)
        {
            if (blockTableFilter == null) { throw new ArgumentNullException(nameof(blockTableFilter)); }

            IProgrammableDevice fController = FailsafeObjectFactory.Create<IProgrammableDevice>(controllerTarget);

            // A newly created table is already initialised with the used-blocks filter and the
            // requested connection state, so the check below may initialise it a second time if
            // the caller's filter differs.
            IFailsafeBlockTable failsafeBlockTable = GetFailsafeBlockTable(fController, blockTableContext,
                true,
                connectionState);

            // Reinitialise only when state or filter changed, or a recreate was requested;
            // otherwise the cached table is returned as is.
            if ((failsafeBlockTable.ConnectionState != connectionState) || !blockTableFilter.Equals(failsafeBlockTable.FailsafeFilter) || m_RecreateTableOnNextInit)
            {
                // The recreate flag is factory-wide, so it is consumed by the first filtered
                // request for any controller and context, not per table.
                m_RecreateTableOnNextInit = false;
                failsafeBlockTable.Init(fController, blockTableFilter, connectionState);
            }
            return failsafeBlockTable;
        }

        /// <summary> This method is called to remove a Fail-safe block table <see cref="IFailsafeBlockTable" /> based on the controller target.</summary>
        /// <param name="controllerTarget"> The controller target. (see <see cref="IFailsafeBlockTableFactory" />.</param>
        public void RemoveBlockTable(ICoreObject controllerTarget)
        {
            RemoveControllerTarget(controllerTarget);
        }

        /// <summary> This method is called to recreate the block table on the nex init </summary>
        public void RecreateTableOnNextInit()
        {
            // Only the filtered GetOrCreateBlockTable overload reads this flag; the unfiltered
            // overload ignores it.
            m_RecreateTableOnNextInit = true;
        }
        #endregion

        #endregion

        #region IFailsafeBlockTableFactoryInternal

        /// <summary> This method is called to get a Fail-safe block list <see cref="IFailsafeBlockList" />. </summary>
        /// <param name="controllerTarget"> The controller target. (see <see cref="IFailsafeBlockTableFactory" />.</param>
        IFailsafeBlockList IFailsafeBlockTableFactoryInternal.GetFailsafeBlockList(IProgrammableDevice controllerTarget)
        {
            return new FailsafeBlockList(controllerTarget.ExtractEncapsulatedCoreObject(), this, Resolve<IClassifier>(),
                Resolve<IFOnlineDlc>(), Resolve<IFailsafeObjectFactory>());
        }

        /// <summary> This method is called to create an <see cref="IFailsafeBlockListElement"/> instance. </summary>
        /// <param name="controllerTarget"> The controller target. (see <see cref="IFailsafeBlockTableFactory" />.</param>
        IFailsafeBlockListElement IFailsafeBlockTableFactoryInternal.GetFailsafeBlockListElement(ICoreObject controllerTarget)
        {
            // The element type is chosen from the controller, not the block, so all elements of
            // one list share the same variant.
            if (controllerTarget.IsPlusPLC())
            {
                return new PlusFailsafeBlockListElement(Resolve<IFailsafeObjectFactory>());
            }

            return new ClassicFailsafeBlockListElement(Resolve<IFailsafeObjectFactory>());
        }

        #endregion

        /// <summary> This method is called to create an <see cref="IFailsafeBlockTable"/> instance. </summary>
        /// <param name="device">Device, to which the block table refers.</param>
        /// <param name="blockTableContext"> The context in which the block library should be created.</param>
        /// <param name="init">Defines whether to initialize the table or not.</param>
        /// <param name="connectionState">The connection state of the table.</param>
        private IFailsafeBlockTable GetFailsafeBlockTable(IProgrammableDevice device, FailsafeBlockTableContext blockTableContext, bool init = false, ConnectionState connectionState = ConnectionState.Offline)
        {
            // Tables are keyed first by context and then by controller Id, so the same controller
            // has a separate table per context.
            if (!m_BlockTableDictionary.ContainsKey(blockTableContext))
            {
                m_BlockTableDictionary[blockTableContext] = new Dictionary<ObjectId, IFailsafeBlockTable>();
            }
            Dictionary<ObjectId, IFailsafeBlockTable> tableDictionary = m_BlockTableDictionary[blockTableContext];

            ICoreObject controllerTarget = device.ExtractEncapsulatedCoreObject();

            // A cached table is returned without any initialisation, and its connection state
            // parameter is ignored.
            if (tableDictionary.ContainsKey(controllerTarget.Id))
            {
                return tableDictionary[controllerTarget.Id];
            }

            IFailsafeBlockTable table = m_FailsafeBlockTableCreationFactory.CreateBlockTable(this, Resolve<IFailsafeData>(), Resolve<IFailsafeKnowHowFactory>(), Resolve<IFOnlineDlc>(), Resolve<IBlockService>(), Resolve<IFailsafeObjectFactory>());

            if (init)
            {
                // Default filter for a new table shows only used blocks.
                table.Init(device,new FailsafeBlockTableFilter { NotUsedBlocks = FailsafeBlockTableFilterUsedUnused.Used }, connectionState);
            }

            // The delete subscription is added once per context entry, so a controller cached in
            // two contexts is subscribed twice; RemoveControllerTarget unsubscribes once per
            // context it is found in, which keeps the count balanced.
            tableDictionary.Add(controllerTarget.Id, table);
            SubscribeDeleteControllerTargetEvent(controllerTarget);
            return table;
        }

        /// <summary> This method is called to subscribe the object deletion event.</summary>
        /// <param name="controllerTarget"> The controller target. (see <see cref="IFailsafeBlockTableFactory" />.</param>
        private void SubscribeDeleteControllerTargetEvent(ICoreObject controllerTarget)
        {
            // Controllers that do not raise object events are never removed automatically; they
            // stay cached until RemoveBlockTable or detach.
            if (controllerTarget is ICoreObjectEvents coreObjectEvents)
            {
                coreObjectEvents.ObjectDeletedEvent += OnControllerTargetDeleted;
            }
        }

        /// <summary> This method is called to unsubscribe the object deletion event.</summary>
        /// <param name="controllerTarget"> The controller target. (see <see cref="IFailsafeBlockTableFactory" />.</param>
        private void UnsubscribeDeleteControllerTargetEvent(ICoreObject controllerTarget)
        {
            if (controllerTarget is ICoreObjectEvents coreObjectEvents)
            {
                coreObjectEvents.ObjectDeletedEvent -= OnControllerTargetDeleted;
            }
        }

        /// <summary>
        /// Called when the controller target is deleted.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event data holding the deleted object.</param>
        private void OnControllerTargetDeleted(object sender, CoreObjectEventArgs e)
        {
            RemoveControllerTarget(e.Object);
        }

        /// <summary> This method is called to remove the controller target from dictionary.</summary>
        /// <param name="controllerTarget"> The controller target. (see <see cref="IFailsafeBlockTableFactory" />.</param>
        private void RemoveControllerTarget(ICoreObject controllerTarget)
        {
            // Every context is searched because the same controller Id may be cached in several of
            // them; only the inner dictionaries are modified, so iterating the outer one stays
            // valid.
            foreach (var blockTableDictionary in m_BlockTableDictionary)
            {
                if (blockTableDictionary.Value.ContainsKey(controllerTarget.Id))
                {
                    (blockTableDictionary.Value[controllerTarget.Id] as IDisposable)?.Dispose();
                    UnsubscribeDeleteControllerTargetEvent(controllerTarget);
                    blockTableDictionary.Value.Remove(controllerTarget.Id);
                }
            }
        }
    }

    /// <summary>
    /// This wrapper is used to test the factory more easily, because
    /// the factory can be mocked and the code does not have to created the 
    /// FB table itself
    /// </summary>
    internal class FailsafeBlockTableFactoryWrapper : IFailsafeBlockTableFactoryWrapper
    {
        /// <summary> Creates a new <see cref="IFailsafeBlockTable" />.</summary>
        IFailsafeBlockTable IFailsafeBlockTableFactoryWrapper.CreateBlockTable(IFailsafeBlockTableFactory failsafeBlockTableFactory, IFailsafeData failsafeData, IFailsafeKnowHowFactory failsafeKnowHowFactory, IFOnlineDlc fOnlineDlc, IBlockService blockService, IFailsafeObjectFactory failsafeObjectFactory)
        {
            return new FailsafeBlockTable(failsafeData, failsafeBlockTableFactory, failsafeKnowHowFactory, fOnlineDlc, blockService, failsafeObjectFactory);
        }
    }
}
