using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// An undo context of a view: its own undo list, fed by the designer transactions of the
	/// transaction host once it is enabled for them.
	/// </summary>
	public interface IUndoContext : IDisposable
	{
		void EnableDesignerTransactionUndoService(ITransactionHost transactionHost, object undoEngine);
	}
}
