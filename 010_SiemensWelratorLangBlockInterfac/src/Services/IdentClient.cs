/*
 * Gives a block declaration reference-counted access to ident manager change notifications and
 * forwards those changes to its storage manager. The first Observe call registers with the ident
 * manager and subscribes to change and undo/redo notifications. The returned disposable releases
 * one reference, and the last release unsubscribes and drops the registration. Change
 * notifications are passed to the storage manager's AdaptIdents unless the declaration is no
 * longer alive. Undo/redo notifications refresh the consistency checker inside an undo context. It
 * also caches whether the declaration supports constants.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.IdentManagerIntegration;
using Siemens.Welrator.Lang.BlockInterface.LogicInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using ValueExtensionOperations = Siemens.Welrator.PlcLanguages.Public.BlockInterface.SupportedValueOperation;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockInterface.Services
{
	sealed class IdentClient : IIdentClient
	{
		readonly IStorageManager m_StorageManager;
		IIdentManagerCookie m_IDManagerReference;

		/// <summary>
		/// Number of outstanding Observe calls; the subscriptions and registration exist only while
		/// it is above zero.
		/// </summary>
		int m_IdentNotificationCounter;
		IIdentManagerCookie m_IdentManagerSubscription;
		IIdentManagerCookie m_IdentManagerSubscription2;

		INotificationServiceIdent m_IdentNots;
		bool? m_SupportsConstants;

		IStorageManager StorageManager { get { return m_StorageManager; } }

		/// <summary>
		/// Fetched from the storage manager on each access instead of being held in a field.
		/// </summary>
		IIdentManagerExternal IdentManager { get { return m_StorageManager.GetIdentManager(); } }

		public IdentClient(IDeclaration decl)
		{
			m_StorageManager = decl.StorageManager;
		}

		bool IIdentClient.IsMonitoringNotifications
		{
			get { return m_IdentNotificationCounter != 0; }
		}

		bool IIdentClient.SupportsConstants
		{
			get
			{
				// This property will be accessed very frequently from DOL during walking since it determines whether
				// to call SetDefaultValue for every member or not.

				// Therefore we store the result locally.

				if (!m_SupportsConstants.HasValue)
				{
					if (m_StorageManager.Declaration.IsDB)
					{
						var ext = m_StorageManager.GetExtensionManager().GetValueExtension();
						// For a DB, constants are supported when there is no value extension or
						// when the extension's supported operations include the Constants flag.
						// Any other declaration always supports them.
						m_SupportsConstants = null == ext || ext.SupportedOperations.HasFlag(ValueExtensionOperations.Constants);
					}
					else
						m_SupportsConstants = true;
				}
				
				return m_SupportsConstants.Value;
			}
		}

		void IIdentClient.AdaptIdents(IList<OperandUpdateInfo> operandUpdateInfos)
		{
			m_StorageManager.AdaptIdents(operandUpdateInfos);
		}

		public IDisposable Observe(object clientInfo)
		{
			// Only the transition from 0 to 1 subscribes. For example, two Observe calls create a
			// single subscription pair, and it stays active until both returned objects have been
			// released.
			if (++m_IdentNotificationCounter == 1)
			{
				var identManager = IdentManager;
				m_IDManagerReference = identManager.Register(IdentManagerRegisterMode.NormalMode);
				m_IdentNots = identManager.GetService<INotificationServiceIdent>();

				m_IdentManagerSubscription = m_IdentNots.SubscribeForIdentsOfParent(NotificationType.Changed, IdentChangeTypes.AllModifyingTypes, OnIdentChanges);
				m_IdentManagerSubscription2 = m_IdentNots.SubscribeForIdentsOfParent(NotificationType.UndoRedoPerformed, (IdentChangeTypes)0x1FF01, OnUndoIdentChanges);
			}
			// Each Observe is paired with RemoveRegistration through OnDispose, so each disposal
			// undoes exactly one increment.
			return OnDispose.Invoke(RemoveRegistration).WithClientInfo(clientInfo);

		}

		void RemoveRegistration()
		{
			// Teardown runs only when the count returns to zero: the subscriptions are removed in
			// reverse order of creation, then the registration is disposed.
			if (--m_IdentNotificationCounter == 0)
			{
				m_IdentNots.UnsubscribeNotification(m_IdentManagerSubscription2); m_IdentManagerSubscription2 = null;
				m_IdentNots.UnsubscribeNotification(m_IdentManagerSubscription); m_IdentManagerSubscription = null;
				m_IDManagerReference.Dispose(); m_IDManagerReference = null;
			}
		}

		void OnIdentChanges(NotificationType type, IdentChangeTypes changeTypes, IIdentChanges changes)
		{
			if (changes == null)
				throw new ArgumentNullException("changes");

			// -> In some cases (for example at plc deletion) we may already been disposed but we are still listening to ident changes
			// -> mimimize effect of this by ignoring the notifications
			var decl = StorageManager.Declaration;
			if (!decl.IsAlive)
				return;

			// The change set is wrapped together with the change subscription's cookie before
			// being handed to the storage manager.
			var identChanges = new IdentChangesFromEventing(m_IdentManagerSubscription, IdentManager, changes);
			m_StorageManager.AdaptIdents(identChanges);
		}

		void OnUndoIdentChanges(NotificationType type, IdentChangeTypes changeTypes, IIdentChanges changes)
		{
			if (changes == null)
				throw new ArgumentNullException("changes");

			// -> Reset checker must be performed, there may have been changed any relationship on DBX declaration level!
			using (BlockInterfaceContext.InsideUndo())
				StorageManager.RefreshConsistencyChecker();
		}
	}
}
