/*
 * Lets callers monitor individual operands by binding each one to a line of a private virtual
 * variable table opened for a controller target. Add and Remove keep a dictionary from operand to
 * monitor item in step with the table's lines, and wrap each change in a restart of the table's
 * monitor jobs. Starting, stopping and checking monitoring is delegated to a Monitoring object. A
 * VarTableEventHandler calls back into the private update methods on table events and re-raises
 * the outcome as MonitorStateChanged. Dispose unsubscribes, drops all items and disposes the
 * table.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.VAT.VatService.DOLInternal;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
    internal sealed class VatMonitorService : IVatMonitorService, IDisposable, Siemens.Welrator.Lang.VAT.VatService.DOLInternal.IVatMonitorService
    {
        /// <summary>
        /// Both the public interface and the explicitly implemented internal one hand out the same
        /// factory instance.
        /// </summary>
        public IVatOperandFactory VatOperandFactory => OperandFactory;
        Siemens.Welrator.Lang.VAT.VatService.DOLInternal.IVatOperandFactory Siemens.Welrator.Lang.VAT.VatService.DOLInternal.IVatMonitorService.VatOperandFactory => OperandFactory;

        #region Monitor-Service implementation

        public bool ContainsMonitorItems
        {
            get { return m_MonitorItems.Count > 0; }
        }

        /// <summary>
        /// Passed to the Monitoring constructor as its wait time; no other code here reads it.
        /// </summary>
        private const int c_MonitorWaitTime = 100; // the default MonitorWaitTime.
        /// <summary>
        /// Holds one item per operand, looked up with the operand's own equality. Dispose sets it
        /// to null.
        /// </summary>
        private IDictionary<IVatOperand, IVatMonitorItem> m_MonitorItems = new Dictionary<IVatOperand, IVatMonitorItem>();

        public IVatMonitorItem Add(IVatOperand operand)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }
            IVatOperandInternal vatOperandInternal = operand as IVatOperandInternal;
            if (vatOperandInternal == null)
            {
                throw new ArgumentException("Operand that does not implement IVatOperandInternal is not supported.", "operand");
            }

            IVatMonitorItem monitorItem;
            // A known operand returns its existing item and leaves the table untouched, so
            // repeated Add calls for the same operand are harmless.
            if (AlreadyKnows(operand, out monitorItem))
            {
                return monitorItem;
            }

            // Table changes are bracketed by this call and the confirmation below, so the table's
            // monitor jobs restart around the edit.
            Table.InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();

            // The operand is bound to the table's last line, so the line collection must not be
            // empty at this point.
            IVarLineInternal line = (IVarLineInternal)Table.VarLineCollection[Table.VarLineCollection.Count - 1];

            // The ident is written as is, without running it through the address parser.
            line.Address.SetIdentWithoutParsing(vatOperandInternal.Ident);

            monitorItem = new VatMonitorItem(vatOperandInternal, line);

            // Remember rejects a second item for the same operand with InvalidOperationException,
            // which keeps the one-item-per-operand rule.
            Remember(monitorItem);

            Table.ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();

            return monitorItem;
        }

        private bool AlreadyKnows(IVatOperand operand, out IVatMonitorItem monitorItem)
        {
            return m_MonitorItems.TryGetValue(operand, out monitorItem);
        }

        private void Remember(IVatMonitorItem monitorItem)
        {
            IVatMonitorItem retrievedMonitorItem;
            if (AlreadyKnows(monitorItem.Operand, out retrievedMonitorItem))
            {
                throw new InvalidOperationException();
            }

            m_MonitorItems.Add(monitorItem.Operand, monitorItem);
        }

        public void Remove(IVatMonitorItem monitorItem)
        {
            if (monitorItem == null)
            {
                throw new ArgumentNullException("monitorItem");
            }

            // The restart is initiated only while the table is monitoring, whereas the
            // confirmation below follows in every case.
            if (Table.IsMonitoring)
            {
                Table.InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();
            }

            // An item that does not implement IVatMonitorItemInternal throws InvalidCastException
            // here; items returned by Add always implement it.
            IVatMonitorItemInternal internalMonitorItem = (IVatMonitorItemInternal)monitorItem;
            IVarLineInternal line = internalMonitorItem.Line;
            Table.DeleteLine(line);

            Forget(internalMonitorItem);

            Table.ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();
        }

        private void Forget(IVatMonitorItem monitorItem)
        {
            m_MonitorItems.Remove(monitorItem.Operand);
        }

        public bool CanMonitor()
        {
            return Monitoring.IsAllowed();
        }

        public void StartMonitoring()
        {
            Monitoring.Start();
        }

        public void StopMonitoring()
        {
            Monitoring.Stop();
        }

        public bool IsMonitorRunning()
        {
            return Monitoring.MonitorCyclicIsActive;
        }

        public event MonitorStateChanged MonitorStateChanged;

        private void FireMonitorStateChanged(MonitorStateChangeResultArgs arguments)
        {
            this.MonitorStateChanged?.Invoke(this, arguments);
        }
        #endregion

        #region target provider handling

        private ICoreObject ControllerTarget { get; }

        private IVatService VatService { get; }
        #endregion

        #region operand handling

        private VatOperandFactory OperandFactory { get; }

        private IVarTableInternal Table { get; }

        private IMonitoring Monitoring { get; set; }

        /// <summary>
        /// Create a instance of vat monitor service
        /// for the controller target that is provided as an argument.
        /// The controller target will be used fo address management of the variable monitor table.
        /// </summary>
        /// <param name="controllerTarget"></param>
        public VatMonitorService(ICoreObject controllerTarget, IVatService vatService, IWorkingContext viewWorkingContext)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            if (vatService == null)
            {
                throw new ArgumentNullException("vatService");
            }
            if (viewWorkingContext == null)
            {
                throw new ArgumentNullException("viewWorkingContext");
            }

            // Order matters: the table must exist before the operand factory, which takes its
            // IdentAccess, before the Monitoring object, and before the event handler created in
            // SignInEvents.
            ControllerTarget = controllerTarget;
            this.VatService = vatService;
            Table = CreateTable();
            OperandFactory = new VatOperandFactory(Table.IdentAccess);
            this.Monitoring = new Monitoring(Table, viewWorkingContext, c_MonitorWaitTime, this.FireMonitorStateChanged);
            SignInEvents();
        }


        #endregion

        #region Initialization
        private IVarTableInternal CreateTable()
        {
            // The virtual table is created with null for both remaining arguments and opened
            // before it is handed out.
            IVarTableInternal table = (IVarTableInternal)this.VatService.CreateVirtualVarTable(ControllerTarget, null, null);
            table.Open();
            return table;
        }

        #endregion

        #region Event-Handling

        private IVarTableEventHandler m_TableEventHandler;

        /// <summary>
        /// Propagates the event notifications of
        /// Siemens.Welrator.PlcLanguages.VatService.Businesslogic.VarTableInternal
        /// and the contained online services to the this service..
        /// </summary>
        private void SignInEvents()
        {
            IVarTableEventSupport eventSupport = new VatMonitoringEventSupport(Table);
            // The handler receives this service's private methods as delegates, so table events
            // end up refreshing m_MonitorItems and raising MonitorStateChanged.
            m_TableEventHandler = new VarTableEventHandler(eventSupport, FireMonitorStateChanged, UpdateMonitorItems, UpdateMonitorItemsOnMarkChange, GetMonitorItemForLine);
            m_TableEventHandler.SignInEvents();
        }

        private void SignOutEvents()
        {
            m_TableEventHandler.SignOutEvents();
            // Because the handler is dropped here, a second call would hit a null reference;
            // Dispose prevents that through m_IsDisposed.
            m_TableEventHandler = null;
        }
        #endregion

        #region IDisposable

        private bool m_IsDisposed;

        public void Dispose()
        {
            // Repeated Dispose calls return here, so the table is disposed and events are
            // unsubscribed only once.
            if (m_IsDisposed)
            {
                return;
            }

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool cleanManagedResources)
        {
            if (cleanManagedResources)
            {
                // Events are unsubscribed before the table is disposed, so no callback reaches
                // items that are being cleared.
                SignOutEvents();

                m_MonitorItems.Clear();
                m_MonitorItems = null;

                Table.Dispose();
                m_IsDisposed = true;
            }
        }

        #endregion
        #region Access to ui components
        /// <summary>
        /// Asks every item to update for the job result and collects those whose Update returned
        /// true. VatMonitorItem returns true only when its displayed value changed, so an empty
        /// list means nothing changed.
        /// </summary>
        private IList<IVatMonitorItem> UpdateMonitorItems(bool triggerNow, JobResult result)
        {
            IList<IVatMonitorItem> changedMonitorItems = new List<IVatMonitorItem>();
            foreach (KeyValuePair<IVatOperand, IVatMonitorItem> item in m_MonitorItems)
            {
                IVatMonitorItemInternal monitorItem = (IVatMonitorItemInternal)item.Value;
                if (monitorItem.Update(triggerNow, result))
                {
                    changedMonitorItems.Add(monitorItem);
                }
            }
            return changedMonitorItems;
        }

        /// <summary>
        /// Unlike the job-result path, this collects every item, because
        /// VatMonitorItem.UpdateOnMarkChange always returns true after refreshing its status.
        /// </summary>
        private IList<IVatMonitorItem> UpdateMonitorItemsOnMarkChange()
        {
            IList<IVatMonitorItem> changedMonitorItems = new List<IVatMonitorItem>();
            foreach (KeyValuePair<IVatOperand, IVatMonitorItem> item in m_MonitorItems)
            {
                IVatMonitorItemInternal monitorItem = (IVatMonitorItemInternal)item.Value;
                if (monitorItem.UpdateOnMarkChange())
                {
                    changedMonitorItems.Add(monitorItem);
                }
            }
            return changedMonitorItems;
        }

        /// <summary>
        /// Linear search that compares line references; returns null when no item owns the line.
        /// </summary>
        private IVatMonitorItem GetMonitorItemForLine(IVarLine line)
        {
            foreach (KeyValuePair<IVatOperand, IVatMonitorItem> kvp in m_MonitorItems)
            {
                IVatMonitorItemInternal monitorItem = (IVatMonitorItemInternal)kvp.Value;
                if (monitorItem.Line == line)
                {
                    return monitorItem;
                }
            }

            return null;
        }
        #endregion
    }
}
