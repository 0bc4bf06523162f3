/*
 * Keeps one cached upload of PLC tags per online target and hands out tag-table browsables
 * filtered from it. A read first fetches the PLC program change counter through the upload helper.
 * If a counter comes back, the target counts as connected and the tags are re-uploaded only when
 * the counter differs from the stored one; if not, the entry is reset and callers get null.
 * Entries are created on the first read for a target, each new entry subscribes to that target's
 * deletion event, and a single online-state subscription drops an entry when its connection
 * closes. Attach must run before any read, since it creates the dictionary and the helper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.SplTagService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Browsables
{
	// Cache for Browsables of class "TagTable". Semantically this is belonging to the BL "ProgUnit", but being
	// complex it was moved into a separate class.
	internal sealed class OnlineTagTableBrowsableCache : DlcBase, IOnlineTagTableBrowsableCache
	{
		/// <summary>
		/// Per-target state: the full tag list of the PLC, the counter value it was uploaded with,
		/// and whether the last read reached the PLC. A fresh or reset entry has null tags, counter
		/// 0 and not connected.
		/// </summary>
		private class CacheEntry
		{
			public List<SplTagInfo> Tags { get; set; }
			public uint ProgramCounterValue { get; set; }
			public bool IsConnected { get; set; }

			public CacheEntry()
			{
				Reset();
			}

			public void Reset()
			{
				Tags = null;
				ProgramCounterValue = 0;
				IsConnected = false;
			}
		}

		#region Attached/Detached and supporting stuff

		protected override void Attach()
		{
			m_OnlineService = null;
			m_Cache = new Dictionary<ICoreObject, CacheEntry>();
			m_TagTableUploadHelper = new TagTableUploadHelper();
		}

		protected override void Detach()
		{
			// Every cached target still holds a deletion-event subscription, so each one is
			// removed before the dictionary is dropped.
			if (m_Cache != null)
			{
				foreach (ICoreObject onlineTarget in m_Cache.Keys)
				{
					UnSubscribeFromObjectDeletedEvent(onlineTarget);
				}

				m_Cache = null;
			}

			UnSubscribeFromOnlineStateChangedEvent();
			m_OnlineService = null;
			m_TagTableUploadHelper = null;
		}

		#endregion

		#region PrivateImplementation

		private CacheEntry ReadAllTags(ICoreObject onlineTarget)
		{
			var cacheEntry = GetOrCreateCacheEntry(onlineTarget);
			var onlinePcv = m_TagTableUploadHelper.ReadPlcProgramChangeCounterValue(onlineTarget);

			if (onlinePcv != null)
			{
				// PLC-PCV reading was successfull and thus PLC is reachable
				cacheEntry.IsConnected = true;

				// prüfe ob programmänderungszähler unterschiedlich ist damit mache: Hole alle Variablen.
				if (onlineTarget.IsTypeOf(CardReaderSlotData.FullName) || onlinePcv.Value != cacheEntry.ProgramCounterValue)
				{
					cacheEntry.Tags = m_TagTableUploadHelper.UploadOnlineTags(onlineTarget);
					cacheEntry.ProgramCounterValue = onlinePcv.Value;
				}
			}
			else
			{
				// PLC-PCV-reading was not successfull and thus PLC is not reachable. For correct working of call
				// interface we need to reset validity flag.
				cacheEntry.Reset();
			}

			return cacheEntry;
		}

		private CacheEntry GetOrCreateCacheEntry(ICoreObject onlineTarget)
		{
			if (!m_Cache.TryGetValue(onlineTarget, out var cacheEntry))
			{
				cacheEntry = new CacheEntry();
				// we use the onlinetarget (plc) as key, so we need to unsubscribe when the plc is deleted
				m_Cache.Add(onlineTarget, cacheEntry);
				SubscribeToObjectDeletedEvent(onlineTarget);
				SubscribeToOnlineStateChangedEvent(onlineTarget);
			}

			return cacheEntry;
		}

		/// <summary>
		/// Returns the cached tags whose TagTableName equals the given table's name, ignoring case,
		/// in upload order. The matching tag objects are the cached ones themselves: their
		/// LogicalAddress and Comment are overwritten in place on every call, with the address text
		/// from the address service and the comment in the culture chosen below. With no cached
		/// tags the result is an empty list.
		/// </summary>
		private static IList<IBLTag> GetFilteredTags(ICoreObject onlineTagTable, CacheEntry cachedTagsInfo)
		{
			var tags = new List<IBLTag>();
			var context = onlineTagTable.GetWorkingContext();
			var addressService = (IAddressService)context.DlcManager.Load("Siemens.Automation.DomainServices.AddressService");
			var cultureInfo = GetCommentCulture(onlineTagTable);

			string onlineTagTableName = onlineTagTable.GetName();
			if (cachedTagsInfo.Tags != null)
			{
				foreach (var tag in cachedTagsInfo.Tags)
				{
					if (string.Equals(tag.TagTableName, onlineTagTableName, StringComparison.InvariantCultureIgnoreCase))
					{
						if (tag.LogicalAddressDescriptor is not null)
						{
							tag.LogicalAddress = addressService.GetUIRepresentation(tag.LogicalAddressDescriptor);
						}

						if (tag.CommentObject is not null)
						{
							tag.Comment = tag.CommentObject[cultureInfo];
						}

						tags.Add(tag);
					}
				}
			}

			return tags;
		}

		/// <summary>
		/// Uses the editing culture of the culture manager when the environment root object is a
		/// service provider, otherwise the current thread's culture.
		/// </summary>
		private static CultureInfo GetCommentCulture(ICoreObject onlineTagTable)
		{
			CultureInfo cultureInfo;
			if (onlineTagTable.Context.EnvironmentRootObject is IServiceProvider serviceProvider)
			{
				var cultureManager = (ICultureManager)serviceProvider.GetService(typeof(ICultureManager));
				cultureInfo = cultureManager.EditingCulture;
			}
			else
			{
				cultureInfo = Thread.CurrentThread.CurrentCulture;
			}

			return cultureInfo;
		}

		private void SubscribeToOnlineStateChangedEvent(ICoreObject onlineTarget)
		{
			// Only the first new entry subscribes: the online service is kept in one field and its
			// events carry the target, so one handler serves every cached target.
			if (m_OnlineService == null)
			{
				var provider =
					onlineTarget.GetWorkingContext().DlcManager.Load("Siemens.Simatic.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider") as IServiceProvider;
				m_OnlineService = provider?.GetService(typeof(ISplOnlineService)) as ISplOnlineService;
				m_OnlineService!.OnlineStateChanged += OnlineServiceOnlineStateChanged;
			}
		}

		private void UnSubscribeFromOnlineStateChangedEvent()
		{
			if (m_OnlineService != null)
			{
				m_OnlineService.OnlineStateChanged -= OnlineServiceOnlineStateChanged;
			}
		}

		private void SubscribeToObjectDeletedEvent(ICoreObject onlineTarget)
		{
			if (onlineTarget is ICoreObjectEvents coreObjectEvents)
			{
				coreObjectEvents.ObjectDeletedEvent += OnlineTargetDeleted;
			}
		}

		private void UnSubscribeFromObjectDeletedEvent(ICoreObject onlineTarget)
		{
			if (onlineTarget is ICoreObjectEvents coreObjectEvents)
			{
				coreObjectEvents.ObjectDeletedEvent -= OnlineTargetDeleted;
			}
		}

		private void OnlineTargetDeleted(object sender, CoreObjectEventArgs e)
		{
			// Removing the entry drops the cached tags for the deleted PLC; the event subscription
			// is removed first because the key will no longer be enumerated in Detach.
			ICoreObject plcObject = e.Object;
			UnSubscribeFromObjectDeletedEvent(plcObject);
			m_Cache.Remove(plcObject);
		}

		private void OnlineServiceOnlineStateChanged(object sender, OnlineStateChangedEventArgs e)
		{
			if (e.StateTransition == OnlineStateTransition.ConnectionClosed)
			{
				// The deleted-event subscription for this target is removed together with the entry.
				// A later read adds it again when it recreates the entry.
				UnSubscribeFromObjectDeletedEvent(e.OnlineTarget);
				m_Cache.Remove(e.OnlineTarget);
			}
		}

		private Dictionary<ICoreObject, CacheEntry> m_Cache;
		private ISplOnlineService m_OnlineService;
		private ITagTableUploadHelper m_TagTableUploadHelper;
		#endregion

		#region IOnlineTagTableBrowsableCache Members

		public bool Exists(ICoreObject onlineTagTable)
		{
			return m_TagTableUploadHelper.ExistsTagTable(onlineTagTable);
		}

		public IBrowsable ReadOnlineTags(ICoreObject onlineTagTable)
		{
			// Returns null when the target's PLC could not be reached; otherwise a new TagTable
			// holding only this table's tags, possibly empty.
			TagTable tagTable = null;
			ICoreObject onlineTarget = onlineTagTable.GetTarget();
			CacheEntry cacheEntry = ReadAllTags(onlineTarget);
			if (cacheEntry.IsConnected)
			{
				IList<IBLTag> tags = GetFilteredTags(onlineTagTable, cacheEntry);
				tagTable = new TagTable();
				tagTable.AddOnlineData(tags);
			}

			return tagTable;
		}

		/// <summary>
		/// Reads the target once for all tables, then builds one TagTable per input table in input
		/// order. Throws for a null or empty list and returns null, not an empty list, when the PLC
		/// is unreachable.
		/// </summary>
		public IList<IBrowsable> ReadOnlineTagsForMultipleTagTables(IList<ICoreObject> onlineTagTables)
		{
			if (onlineTagTables is null)
			{
				throw new ArgumentNullException(nameof(onlineTagTables));
			}

			if (onlineTagTables.Count == 0)
			{
				throw new ArgumentException("No tag table specified", nameof(onlineTagTables));
			}

			// All tag tables are always stored on the same target
			ICoreObject onlineTarget = onlineTagTables[0].GetTarget();
			CacheEntry cacheEntry = ReadAllTags(onlineTarget);
			if (cacheEntry.IsConnected)
			{
				IList<IBrowsable> tagTables = new List<IBrowsable>();
				foreach (ICoreObject onlineTagTable in onlineTagTables)
				{
					IList<IBLTag> tags = GetFilteredTags(onlineTagTable, cacheEntry);
					var tagTable = new TagTable();
					tagTable.AddOnlineData(tags);
					tagTables.Add(tagTable);
				}

				return tagTables;
			}

			return null;
		}

		#endregion
	}
}
