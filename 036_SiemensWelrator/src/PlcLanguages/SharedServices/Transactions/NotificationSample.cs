/*
 * Defers a notification until a transaction ends. Do looks up the transaction manager, wraps three
 * sample strings in a NotificationObj and registers OnTransactionFinished with it. When the
 * manager invokes that callback, the wrapped objects are passed to each client.
 */
namespace Siemens.Welrator.PlcLanguages.SharedServices.Transactions
{
	using System.Collections.Generic;
	using Siemens.Welrator.Lang.SharedServices.Transactions;
	using Siemens.Automation.Basics;
	using Siemens.Automation.ObjectFrame;
	using System;

	internal class NotificationSample
	{
		public NotificationSample(IDlcManager dlcManager, IEnumerable<IMyNotificationClients> clients)
		{
			m_DlcManager = dlcManager;
			m_Clients = clients;
		}

		public void Do()
		{
			ISplTransactionManager transactionManager = m_DlcManager.Load(c_transactionManagerType) as ISplTransactionManager;
			// Returns silently, registering nothing, when the manager cannot be loaded or is not
			// an ISplTransactionManager.
			if (transactionManager == null)
				return;

			NotificationObj notificationObj = new NotificationObj( new List<object>() { "a", "b", "c"} );

			transactionManager.NotifyAtEndOfTransaction( new OnTransactionFinished(OnTransactionFinished), notificationObj );
		}

		internal void OnTransactionFinished( object data )
		{	
			// Any argument other than a NotificationObj, including null, throws ArgumentException
			// before any client is notified.
			if (data == null || !(data is NotificationObj)) 
				throw new ArgumentException("data object does not fit to TransactionFinishedHandler", "data");

			var notifObj = (NotificationObj)data;
			// Every client receives the same enumeration object.
			foreach (var client in m_Clients)
				client.Notify(notifObj.NotificationObjects);
		}

		const string c_transactionManagerType = "Siemens.Welrator.Lang.SharedServices.Transactions.TransactionManager";

		IDlcManager m_DlcManager;
		IEnumerable<IMyNotificationClients> m_Clients;
	}

	internal class NotificationObj
	{
		public NotificationObj(List<object> notificationObjects)
		{
			m_NotificationObjects = notificationObjects;
		}

		private IEnumerable<object> m_NotificationObjects;
		public IEnumerable<object> NotificationObjects { get { return m_NotificationObjects; } }
	}
}
