/*
 * Runs work inside a transaction. StartOperation opens one, calls DoStuff and then commits, while
 * DoStuff opens a nested transaction in which it registers the end-of-transaction notification
 * from NotificationSample.
 */
namespace Siemens.Welrator.PlcLanguages.SharedServices.Transactions
{
	using System.Collections.Generic;
	using Siemens.Welrator.Lang.SharedServices.Transactions;
	using Siemens.Automation.Basics;
	using Siemens.Automation.ObjectFrame;

	internal class TransactionSample
	{
		public TransactionSample(IDlcManager dlcManager)
		{
			m_DlcManager = dlcManager;
		}

		public void StartOperation()
		{
			ISplTransactionManager transactionManager = m_DlcManager.Load(c_transactionManagerType) as ISplTransactionManager;
			if (transactionManager == null)
				return;			
			
			m_Transaction = transactionManager.OpenTransaction();
			// Dispose in finally runs whether DoStuff throws or not; when it throws, Commit is
			// skipped.
			try
			{
				DoStuff();
				m_Transaction.Commit();
			}
			finally
			{
				m_Transaction.Dispose();
			}
		}

		internal void DoStuff()
		{
			ISplTransactionManager transactionManager = m_DlcManager.Load(c_transactionManagerType) as ISplTransactionManager;
			if (transactionManager == null)
				return;

			// This inner transaction is disposed at the end of the using block without a Commit
			// call.
			using (transactionManager.OpenTransaction())
			{
				NotificationSample notifSample = new NotificationSample( m_DlcManager, new List<IMyNotificationClients>() { new NotificationClient() } );
				notifSample.Do();
			}
		}

		const string c_transactionManagerType = "Siemens.Welrator.Lang.SharedServices.Transactions.TransactionManager";

		IDlcManager m_DlcManager;
		ISplTransaction m_Transaction;

	}

	internal class NotificationClient : IMyNotificationClients
	{
		/// <summary>
		/// Ignores the notified objects.
		/// </summary>
		public void Notify( object param ) { }
	}
}
