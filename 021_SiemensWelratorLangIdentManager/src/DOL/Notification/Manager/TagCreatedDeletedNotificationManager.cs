/*
 * Gathers the tags that one created/deleted batch reports and passes them on to subscribed
 * handlers, mirroring the tag constant variant. Creations that survive the batch are grouped by
 * target, and all other objects go into a single shared deleted list. Because of that list, any
 * deletion makes every target relevant and leads to a full cache reset. Unlike the constant
 * variant, handling skips the open-transaction check and calls the handler without an event
 * dispatcher.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
	using System.Linq;

	using Siemens.Automation.DomainServices.Interfaces;

	using Siemens.Automation.Basics.Collections.Generic;
	using DependencyAbstraction;
	using DependencyAbstraction.Tag;
	using Manager.Interfaces;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Notification;
	using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;

	internal class TagCreatedDeletedNotificationManager : NotificationQueueEntry
	{
		#region Ctor/Dtor

		/// <summary>
		/// Private constructor.
		/// </summary>
		/// <param name="context">Current object context.</param>
		private TagCreatedDeletedNotificationManager(
			ICoreContext context) : base(SubscriptionKeys.OnTagCreatedDeleted)
		{
			m_CreatedTagsByTarget = new PEDictionary<ICoreObject, CreatedTagsForTarget>();
			m_DeletedTags = new PEList<ICoreObject>();
			m_Context = context;
		}

		#endregion Ctor/Dtor

		#region Methods

		/// <summary>
		/// An internal factory method that returns a instance of TagCreatedDeletedNotificationManager.
		/// </summary>
		/// <param name="context">The context object.</param>
		/// <returns>An created instance of this class.</returns>
		internal static TagCreatedDeletedNotificationManager CreateInstance(ICoreContext context)
		{
			return new TagCreatedDeletedNotificationManager(context);
		}

		/// <summary>
		/// Handles the aggregated notification content.
		/// </summary>
		/// <param name="notificationHandler">The ident notification handler.</param>
		public override void HandleNotification(IIdentNotificationHandler notificationHandler)
		{
			CreatedTagsForTarget targetChanges = null;

			// A handler whose target saw no creations still receives the shared deleted list
			// below.
			if (m_CreatedTagsByTarget.ContainsKey(notificationHandler.Target))
			{
				targetChanges = m_CreatedTagsByTarget[notificationHandler.Target];
			}

			// Both callbacks run inside one transaction, which is opened even when there is
			// nothing to report.
			using (notificationHandler.Transaction())
			{
				if (targetChanges != null)
				{
					notificationHandler.OnTagCreated(targetChanges.CreatedTags);
				}

				if (m_DeletedTags.Count > 0)
				{
					notificationHandler.OnTagDeleted(m_DeletedTags);
				}
			}
		}

		public void CollectRelevantNotifications(
			IModelChanges modelChanges, NotificationId id)
		{
			foreach (var objectId in modelChanges.GetChangedObjects(id))
			{
				ILoadParams loadParams = new LoadParams();
				loadParams.ReturnDeletedObjects = true;
				// Deleted tags must still resolve so they can be recorded in the deleted list.
				var instance = m_Context.LookupInstance(objectId, loadParams);

				// A tag created and removed within the same batch is classed as deleted, not
				// created.
				if (modelChanges.GetObjectChanges(objectId).IsCreated && (!instance.IsDeleted))
				{
					var target = instance.GetTarget();

					CreatedTagsForTarget createdForTarget;
					if (m_CreatedTagsByTarget.ContainsKey(target))
					{
						createdForTarget = m_CreatedTagsByTarget[target];
					}
					else
					{
						createdForTarget = new CreatedTagsForTarget();
						m_CreatedTagsByTarget.Add(target, createdForTarget);
					}

					createdForTarget.AddCreatedTag(instance);
				}
				else if (!m_DeletedTags.Contains(instance))
				{
					m_DeletedTags.Add(instance);
				}
			}
		}

		public bool HasChangesForTarget(ICoreObject target)
		{
			// Any recorded deletion makes this true for every target; otherwise only targets with
			// creations qualify.
			return m_DeletedTags.Count == 0
				? m_CreatedTagsByTarget.ContainsKey(target) : true;
		}

		public void ResetCachesOfDataProviderForTags(IEntityDeclarationDataProvider dataProvider)
		{
			if (dataProvider == null)
			{
				return;
			}

			// Deleted tags are not tied to a target here, so the whole cache is reset.
			if (m_DeletedTags.Count != 0)
			{
				dataProvider.ResetCaches();
				return;
			}

			foreach (var splSwTarget in m_CreatedTagsByTarget.Keys.Select(GetSplSwTarget))
			{
				// Targets without an SPL software target are skipped.
				if (splSwTarget != null)
				{
					dataProvider.ResetCachesForTarget(splSwTarget);
				}
			}
		}

		#endregion Methods

		#region Attributes

		/// <summary>
		/// Contains the created tags for each target.
		/// </summary>
		private readonly PEDictionary<ICoreObject, CreatedTagsForTarget> m_CreatedTagsByTarget;

		/// <summary>
		/// Contains the deleted tags.
		/// </summary>
		private readonly PEList<ICoreObject> m_DeletedTags;

		private readonly ICoreContext m_Context;

		#endregion Attributes
	}
}
