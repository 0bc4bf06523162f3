/*
 * Creates a named transaction on the given host and, on Dispose, finishes and then disposes it;
 * without a host, or if creation returns null, Dispose does nothing.
 */
using System;

using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Local Transaction Helper
	/// </summary>
	public class LocalTransactionHelper : IDisposable
	{
		private UtahTransaction utahTrans;

		public LocalTransactionHelper(string transactionName, ITransactionHost transactionHost)
		{
			// A null host leaves utahTrans null, which Dispose checks before touching it.
			if (transactionHost != null)
			{
				utahTrans = UtahTransaction.CreateTransaction(
					(MultiLanguageString)transactionName, transactionHost);

				if (utahTrans != null)
					utahTrans.CommitOnDispose = true;
			}
		}

		public void Dispose()
		{
			if (utahTrans != null)
			{
				UtahTransaction.FinishUtahTransaction(utahTrans, true);
				((IDisposable)utahTrans).Dispose();
			}
		}
	}
}
