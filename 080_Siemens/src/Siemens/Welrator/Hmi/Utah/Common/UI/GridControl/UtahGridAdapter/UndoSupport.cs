namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
    using System;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.Services;

    /// <summary>
    /// Ties the undo of a grid's edits to the transaction host of its view: the grid's body, the
    /// host whose transactions make the undo steps, and the manager of the objects edited.
    /// </summary>
    public class UndoSupport : IDisposable
    {
        public UndoSupport(IGrid body, ITransactionHost transactionHost, IHmiObjects manager)
        {
            this.Body = body;
            this.TransactionHost = transactionHost;
            this.Manager = manager;
        }

        public IGrid Body { get; private set; }

        public ITransactionHost TransactionHost { get; private set; }

        public IHmiObjects Manager { get; private set; }

        public void Dispose()
        {
            this.Body = null;
            this.TransactionHost = null;
            this.Manager = null;
        }
    }
}
