/*
 * Gathers the tag constants that one created/deleted batch reports and passes them on to
 * subscribed handlers. Constants created and still alive are grouped by target. Every other object
 * lands in one flat deleted list that is not split by target, so a single deletion makes every
 * target relevant. Each handler receives its own target's creations plus the whole deleted list.
 * Cache resets follow the same split: any deletion triggers a full reset, and otherwise only
 * targets with creations are reset.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
	using System.Linq;

	using Siemens.Automation.DomainServices.Interfaces;

	using Siemens.Automation.Basics.Collections.Generic;
	using DependencyAbstraction;
	using DependencyAbstraction.SplGlobalConstants;
	using Manager.Interfaces;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Notification;
	using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;

	internal class TagConstantCreatedDeletedNotificationManager : NotificationQueueEntry
	{
		#region Ctor/Dtor

		/// <summary>
		/// Private constructor.
		/// </summary>
		/// <param name="context">Current object context.</param>
		private TagConstantCreatedDeletedNotificationManager(ICoreContext context) : base(
			SubscriptionKeys.OnTagConstantCreatedDeleted)
		{
			// Only creations are keyed by target; deletions share one list across all targets.
			m_CreatedTagConstantsByTarget = new PEDictionary<ICoreObject, CreatedTagsForTarget>();
			m_DeletedTagConstants = new PEList<ICoreObject>();
			m_Context = context;
		}

		#endregion Ctor/Dtor

		#region Methods

		#region Public Methods

		/// <summary>
		/// An internal factory method that returns a instance of TagConstantCreatedDeletedNotificationManager.
		/// </summary>
		/// <param name="context">The context object.</param>
		/// <returns>An created instance of this class.</returns>
		internal static TagConstantCreatedDeletedNotificationManager CreateInstance(ICoreContext context)
		{
			return new TagConstantCreatedDeletedNotificationManager(context);
		}

		/// <summary>
		/// Handles the aggregated notification content.
		/// </summary>
		/// <param name="notificationHandler">The ident notification handler.</param>
		public override void HandleNotification(IIdentNotificationHandler notificationHandler)
		{
			notificationHandler.CheckAndHandleOpenTransaction();
			CreatedTagsForTarget targetChanges = null;

			if (m_CreatedTagConstantsByTarget.ContainsKey(notificationHandler.Target))
			{
				targetChanges = m_CreatedTagConstantsByTarget[notificationHandler.Target];
			}

			// One transaction covers both the created and the deleted callbacks, and it is opened
			// even when neither has anything to report for this target.
			using (notificationHandler.Transaction())
			{
				if (targetChanges != null)
				{
					notificationHandler.OnTagConstantCreated(
						targetChanges.CreatedTags, notificationHandler.GetActiveEventDispatcher());
				}

				if (m_DeletedTagConstants.Count > 0)
				{
					notificationHandler.OnTagConstantDeleted(
						m_DeletedTagConstants, notificationHandler.GetActiveEventDispatcher());
				}
			}
		}

		public void CollectRelevantNotifications(
			IModelChanges modelChanges, NotificationId id)
		{
			foreach (var objectId in modelChanges.GetChangedObjects(id))
			{
				// Asking for deleted objects lets the lookup also resolve constants that this
				// batch removed.
				ILoadParams loadParams = new LoadParams();
				loadParams.ReturnDeletedObjects = true;
				var instance = m_Context.LookupInstance(objectId, loadParams);

				// An object created and deleted within the same batch fails this test and is
				// treated as deleted, as is every object that was not created.
				if (modelChanges.GetObjectChanges(objectId).IsCreated && (!instance.IsDeleted))
				{
					var target = instance.GetTarget();

					CreatedTagsForTarget createdForTarget;
					if (m_CreatedTagConstantsByTarget.ContainsKey(target))
					{
						createdForTarget = m_CreatedTagConstantsByTarget[target];
					}
					else
					{
						createdForTarget = new CreatedTagsForTarget();
						m_CreatedTagConstantsByTarget.Add(target, createdForTarget);
					}

					createdForTarget.AddCreatedTag(instance);
				}
				else if (!m_DeletedTagConstants.Contains(instance))
				{
					m_DeletedTagConstants.Add(instance);
				}
			}
		}

		public bool HasChangesForTarget(ICoreObject target)
		{
			// For example, with one deleted constant recorded, every target answers true; with
			// none, only targets that received creations do.
			return m_DeletedTagConstants.Count == 0
				? m_CreatedTagConstantsByTarget.ContainsKey(target) : true;
		}

		public void ResetCachesOfDataProviderForTags(IEntityDeclarationDataProvider dataProvider)
		{
			if (dataProvider == null)
			{
				return;
			}

			// Deletions carry no target grouping here, so all caches are reset rather than per
			// target.
			if (m_DeletedTagConstants.Count != 0)
			{
				dataProvider.ResetCaches();
				return;
			}

			foreach (var splSwTarget in m_CreatedTagConstantsByTarget.Keys.Select(GetSplSwTarget))
			{
				// Targets that give no SPL software target are skipped.
				if (splSwTarget != null)
				{
					dataProvider.ResetCachesForTarget(splSwTarget);
				}
			}
		}

		#endregion Public Methods

		#endregion Methods

		#region Attributes

		/// <summary>
		/// Contains the created tag constants in a collection for each target.
		/// </summary>
		private readonly PEDictionary<ICoreObject, CreatedTagsForTarget> m_CreatedTagConstantsByTarget;

		/// <summary>
		/// Contains the deleted tag constants.
		/// </summary>
		private readonly PEList<ICoreObject> m_DeletedTagConstants;

		private readonly ICoreContext m_Context;

		#endregion Attributes
	}
}
