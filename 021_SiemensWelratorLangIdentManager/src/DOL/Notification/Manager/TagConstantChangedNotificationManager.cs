/*
 * Collects the attribute changes that one model change batch reports for tag constants, grouped by
 * target, and then hands each subscribed handler the change set for its own target.
 * CollectRelevantNotifications must run first to fill the per-target dictionary.
 * HasChangesForTarget then decides which handlers get called at all. HandleNotification looks up
 * the calling handler's target and forwards that target's changes inside a transaction.
 * ResetCachesOfDataProviderForTags reuses the same dictionary, but only for targets whose changes
 * include a rename.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
	using System.Collections.Generic;
	using System.Linq;

	using Siemens.Automation.DomainServices.Interfaces;

	using Siemens.Automation.Basics.Collections.Generic;
	using DependencyAbstraction;
	using static DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
	using DependencyAbstraction.SplGlobalConstants;
	using DependencyAbstraction.Tag;
	using Manager.Interfaces;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Notification;
	using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
	using Siemens.Welrator.Lang.Tags.DOLExternal;
	using Utilities;

	/// <summary>
	/// Class that contains tag constant change notifications aggregated per active target.
	/// </summary>
	internal class TagConstantChangedNotificationManager : NotificationQueueEntry
	{
		#region Ctor/Dtor

		/// <summary>
		/// Private constructor.
		/// </summary>
		/// <param name="context">Current object context.</param>
		private TagConstantChangedNotificationManager(ICoreContext context) : base(
			SubscriptionKeys.OnTagConstantChanged)
		{
			// Each target key maps to one accumulated change set, and entries are only added
			// during collection.
			m_ChangedConstantsByTarget = new PEDictionary<ICoreObject, GlobalConstant.GlobalConstantChanges>();
			m_Context = context;
		}

		#endregion

		#region Public/Internal Methods

		/// <summary>
		/// An internal factory method that returns a instance of TagConstantChangedNotificationManager.
		/// </summary>
		/// <param name="context">The context object.</param>
		/// <returns>An created instance of this class.</returns>
		internal static TagConstantChangedNotificationManager CreateInstance(ICoreContext context)
		{
			return new TagConstantChangedNotificationManager(context);
		}

		/// <summary>
		/// Handles the aggregated notification content.
		/// </summary>
		/// <param name="notificationHandler">The ident notification handler.</param>
		public override void HandleNotification(IIdentNotificationHandler notificationHandler)
		{
			// The open-transaction check runs before the lookup, so it happens even when this
			// target has nothing recorded.
			notificationHandler.CheckAndHandleOpenTransaction();
			GlobalConstant.GlobalConstantChanges changes = null;

			if (m_ChangedConstantsByTarget.ContainsKey(notificationHandler.Target))
			{
				changes = m_ChangedConstantsByTarget[notificationHandler.Target];
			}

			// A handler whose target has no entry gets no callback and opens no transaction.
			if (changes != null)
			{
				using (notificationHandler.Transaction())
				{
					notificationHandler.OnTagConstantModified(
						changes.ChangedConstants, notificationHandler.GetActiveEventDispatcher());
				}
			}
		}

		/// <summary>
		/// Resolves each changed object id to an instance and skips ids that no longer resolve. It
		/// maps the four watched attribute names to change types and ignores every other attribute.
		/// For example, a batch that only touches an unwatched attribute adds nothing for that
		/// object.
		/// </summary>
		public void CollectRelevantNotifications(
			IModelChanges modelChanges, NotificationId id)
		{
			foreach (var objectId in modelChanges.GetChangedObjects(id))
			{
				var instance = m_Context.LookupInstance(objectId);
				if (instance != null)
				{
					IObjectChanges objChanges = modelChanges.GetObjectChanges(objectId);

					IList<Broker.NotificationChangeTypes> changeTypes =
						new List<Broker.NotificationChangeTypes>();

					var target = instance.GetTarget();
					// The tag service comes from the instance's own target and is used only to
					// wrap the instance as an IIMConstant.
					ITagService ts = IdentManagerInternalHelper.GetTagService(target);

					IIMConstant idMgrConstant =
						ImConstantFactory.GetImConstant(instance, ts);

					bool hasNameChanges = false;

					foreach (IAttributeChange attributeChange in objChanges.GetChangedAttributes())
					{
						switch (attributeChange.AttributeName)
						{
							case "Name":
								// A rename counts only when the new name is non-empty; a name set
								// to an empty string adds no Name change and leaves hasNameChanges
								// false.
								if (!string.IsNullOrEmpty(
									instance.GetAttributeSet(attributeChange.AttributeSetInfo)
										.GetAttribute(attributeChange.AttributeName) as string))
								{
									changeTypes.Add(Broker.NotificationChangeTypes.Name);
									hasNameChanges = true;
								}

								break;

							case "DataType":
								changeTypes.Add(Broker.NotificationChangeTypes.Type);
								break;

							case "DefaultValue":
								changeTypes.Add(Broker.NotificationChangeTypes.Value);
								break;

							case "IsFailSafe":
								changeTypes.Add(Broker.NotificationChangeTypes.IsFailSafe);
								break;
						}
					}

					// A target entry is created only when at least one watched change was found,
					// so a key in the dictionary always means a non-empty change set.
					if (changeTypes.Count != 0)
					{
						GlobalConstant.GlobalConstantChanges globalConstantsForTarget;
						if (m_ChangedConstantsByTarget.ContainsKey(target))
						{
							globalConstantsForTarget = m_ChangedConstantsByTarget[target];
						}
						else
						{
							globalConstantsForTarget = new GlobalConstant.GlobalConstantChanges();
							m_ChangedConstantsByTarget.Add(target, globalConstantsForTarget);
						}

						globalConstantsForTarget.AddChangedTagConstant(
							idMgrConstant, changeTypes, hasNameChanges);
					}
				}
			}
		}

		/// <summary>
		/// True exactly when collection added a change set for this target.
		/// </summary>
		public bool HasChangesForTarget(ICoreObject target)
		{
			return m_ChangedConstantsByTarget.ContainsKey(target);
		}

		public void ResetCachesOfDataProviderForTags(IEntityDeclarationDataProvider dataProvider)
		{
			if (dataProvider == null)
			{
				return;
			}

			// Only targets whose change sets report name changes are reset; value, type or
			// fail-safe edits alone leave the caches untouched.
			foreach (var splSwTarget in m_ChangedConstantsByTarget
				.Where((kvp) => kvp.Value.ContainsNameChanges)
				.Select((kvp) => GetSplSwTarget(kvp.Key)))
			{
				dataProvider.ResetCachesForTarget(splSwTarget);
			}
		}

		#endregion

		#region Methods

		#endregion Methods

		#region Fields

		/// <summary>
		/// Contains the changed tag constants for each target.
		/// </summary>
		private readonly PEDictionary<ICoreObject, GlobalConstant.GlobalConstantChanges>
			m_ChangedConstantsByTarget;

		/// <summary>
		/// Used during collection to resolve object ids from the change batch to instances.
		/// </summary>
		private readonly ICoreContext m_Context;

		#endregion
	}
}
