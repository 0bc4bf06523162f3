using System;
using System.ComponentModel.Design;

using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// One undo step for the changes made while it lives: a transaction of the transaction host,
	/// committed as it is disposed.
	/// </summary>
	public class TransactionHelper : IDisposable
	{
		private DesignerTransaction transaction;

		public TransactionHelper(string description, ITransactionHost transactionHost)
		{
			this.transaction = transactionHost?.CreateTransaction(new MultiLanguageString(description ?? string.Empty));
		}

		public void Dispose()
		{
			DesignerTransaction running = this.transaction;
			this.transaction = null;
			if (running == null || running.Committed || running.Canceled)
			{
				return;
			}
			running.Commit();
		}
	}
}
