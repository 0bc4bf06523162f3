/*
 * Keeps one ordered list of variable-table lines for a container object in step with the per-item
 * XML stores below it. The constructor builds a VarItemXml for each aggregated child in attribute
 * order, merges their parsed lines into that list, and then wires notifications that call back
 * into UpdateCollection. Insert and delete change the in-memory list first and then the VarItemXml
 * chosen from the index through its PartId. Flush writes dirty XML stores and then syncs per-line
 * comments into the container's LineComments attribute set, keyed by the line UId as an invariant
 * string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using IFlushable = Siemens.Welrator.PlcLanguages.BlockEditorFrame.IFlushable;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
	internal class VarLineCollectionStorage : IVarLineCollectionStorage, IFlushable
	{
		private readonly ICoreObject m_VarItemContainerData;
		private readonly IVarLineCollectionStorageNotifications m_Notifications;
		private readonly Func<IVarTableStorage> m_GetTableObjectFunc;

		public IVarLineCollectionStorageNotifications StorageNotifications
		{
			get { return m_Notifications; }
		}

		/// <summary>
		/// The single ordered view across all VarItemXml stores; positions in this list are the
		/// indices that GetVarItemXml(int) maps to a PartId.
		/// </summary>
		private readonly List<IVarLineStorage> m_VarLineStorages = new List<IVarLineStorage>();
		private readonly IDictionary<ICoreObject, IVarItemXml> m_VarItemDataToVarItemXml = new Dictionary<ICoreObject, IVarItemXml>();

		/// <summary>
		/// Reads all var item data objects below the given container, parses their xml entries
		/// and creates the VarLine storages.
		/// </summary>
		public VarLineCollectionStorage(ICoreObject varItemContainerData, Func<IVarTableStorage> getTableObjectFunc)
		{
			m_GetTableObjectFunc = getTableObjectFunc;
			m_VarItemContainerData = varItemContainerData;
			using (var children = m_VarItemContainerData.GetLinkedObjects(VarItemContainerData.AggregatedVarItems, GetLinkedObjectsFlags.SortByAttribute))
			{
				foreach (ICoreObject varItemData in children)
				{
					// Passing GetLineComments lets each store attach comments from the container
					// while it parses, and passing UpdateCollection lets it push added and deleted
					// lines back into this list.
					var varItemXml = new VarItemXml(varItemData, GetLineComments, m_GetTableObjectFunc, UpdateCollection);
					m_VarItemDataToVarItemXml.Add(varItemData, varItemXml);
					m_VarLineStorages.AddRange(varItemXml.ReadXmlItems());
				}
			}

			// Created only after every store is in the map, so callbacks through GetVarItemXml see
			// all of them.
			m_Notifications = new VarLineCollectionStorageNotifications(m_VarItemContainerData, GetVarItemXml, UpdateCollection);
		}

		public IEnumerable<IVarLineStorage> GetAllLineStorages()
		{
			return m_VarLineStorages;
		}

		/// <summary>
		/// Returns null rather than an empty dictionary when the set has no attributes, so readers
		/// attach no comments. Attribute names are parsed with int.Parse, which throws on any name
		/// that is not an integer.
		/// </summary>
		public Dictionary<int, ICoreTextDataAccess> GetLineComments()
		{
			var attributeSet = (IGenericAttributeSet)m_VarItemContainerData.GetAttributeSet(typeof(LineComments));
			if (attributeSet.AttributeCount == 0)
			{
				return null;
			}

			var lineComments = new Dictionary<int, ICoreTextDataAccess>();
			foreach (AttributeSetEntry entry in attributeSet)
			{
				var index = int.Parse(entry.Name);
				lineComments.Add(index, (ICoreTextDataAccess)entry.Value);
			}

			return lineComments;
		}

		/// <summary>
		/// Reports false when the table or its core object is missing.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				var varTableStorage = m_GetTableObjectFunc();
				return varTableStorage != null && varTableStorage.CoreObject != null && varTableStorage.CoreObject.IsReadOnly;
			}
		}

		/// <summary>
		/// Lines not in the list are ignored. The index is taken before removal, so the store is
		/// chosen from the line's old position.
		/// </summary>
		public void DeleteRange(IList<IVarLineStorage> varLinesToDelete)
		{
			if (varLinesToDelete == null)
			{
				throw new ArgumentNullException("varLinesToDelete");
			}

			foreach (var varLineStorage in varLinesToDelete)
			{
				var index = m_VarLineStorages.IndexOf(varLineStorage);
				if (index >= 0)
				{
					m_VarLineStorages.Remove(varLineStorage);
					var varItemXml = GetVarItemXml(index);
					varItemXml.Delete(varLineStorage);
				}
			}
		}

		/// <summary>
		/// A line already in the list is ignored. An index of -1 appends, and other values must lie
		/// in 0..Count; with 3 lines, 3 appends and 4 throws VatServiceIndexOutOfRangeException.
		/// The store gets the same index after the list has changed.
		/// </summary>
		public void Insert(int index, IVarLineStorage varLineStorage)
		{
			if (varLineStorage == null)
			{
				throw new ArgumentNullException("varLineStorage");
			}

			if (m_VarLineStorages.Contains(varLineStorage))
			{
				return;
			}

			if (-1 == index)
			{
				index = m_VarLineStorages.Count;
			}

			if (index < 0 || index > m_VarLineStorages.Count)
			{
				throw new VatServiceIndexOutOfRangeException();
			}

			m_VarLineStorages.Insert(index, varLineStorage);

			var varItemXml = GetVarItemXml(index);
			varItemXml.Insert(index, varLineStorage);
		}

		public int IndexOf(IVarLineStorage varLineStorage)
		{
			return m_VarLineStorages.IndexOf(varLineStorage);
		}

		public int IndexOf(int uid)
		{
			var storage = GetStorageByUId(uid);
			if (storage == null)
			{
				return -1;
			}

			return m_VarLineStorages.IndexOf(storage);
		}

		public int Count
		{
			get { return m_VarLineStorages.Count; }
		}

		public bool Contains(IVarLineStorage varLineStorage)
		{
			return m_VarLineStorages.Contains(varLineStorage);
		}

		public IVarLineStorage this[int index]
		{
			get
			{
				return m_VarLineStorages[index];
			}
		}

		public DateTime LastChanged
		{
			get { return m_VarItemContainerData.GetAttributeSet<ICoreAttributes>().ModifiedTime; }
		}

		/// <summary>
		/// Creates an empty, non-comment line bound to the store for the index; for -1 that is
		/// PartId 0, since -1 / int.MaxValue is 0.
		/// </summary>
		public IVarLineStorage InsertNewItemAt(int index, int lineUid)
		{
			var varLineStorage = new VarLineStorage(GetVarItemXml(index), lineUid, m_GetTableObjectFunc, false, null);
			Insert(index, varLineStorage);
			return varLineStorage;
		}

		private IVarLineStorage GetStorageByUId(int uid)
		{
			return m_VarLineStorages.FirstOrDefault(item => item.UId == uid);
		}

		private IVarItemXml GetVarItemXml(ICoreObject varItemData)
		{
			if (m_VarItemDataToVarItemXml == null)
			{
				return null;
			}
			if (!m_VarItemDataToVarItemXml.ContainsKey(varItemData))
			{
				return null;
			}
			return m_VarItemDataToVarItemXml[varItemData];
		}

		/// <summary>
		/// Integer division makes every index from 0 to int.MaxValue - 1 map to PartId 0; for
		/// example, index 5 gives 0. The result is null when no store has that PartId.
		/// </summary>
		private IVarItemXml GetVarItemXml(int index)
		{
			int partId = index / int.MaxValue;
			var varItemXml = m_VarItemDataToVarItemXml.Values.FirstOrDefault(value => value.PartId == partId);
			return varItemXml;
		}

		/// <summary>
		/// Applies deletions first, then inserts additions in ascending key order, each at its key,
		/// skipping lines already present. For example, [A,B,C] with B deleted and {0:D} added
		/// gives [D,A,C]. A key beyond the list length after deletions makes List.Insert throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		private void UpdateCollection(SortedList<int, IVarLineStorage> addedItems, IList<IVarLineStorage> deletedItems)
		{
			if (deletedItems != null && deletedItems.Count > 0)
			{
				foreach (var removedItem in deletedItems)
				{
					if (m_VarLineStorages.Contains(removedItem))
					{
						m_VarLineStorages.Remove(removedItem);
					}
				}
			}

			if (addedItems != null && addedItems.Count > 0)
			{
				foreach (var insertedItem in addedItems)
				{
					if (!m_VarLineStorages.Contains(insertedItem.Value))
					{
						m_VarLineStorages.Insert(insertedItem.Key, insertedItem.Value);
					}
				}
			}
		}

		public void Flush()
		{
			WriteXmlItems();
			WriteComments();
		}

		/// <summary>
		/// Copies the names into a separate list so that WriteComments can remove entries without
		/// touching the attribute set's own collection.
		/// </summary>
		private IList<string> GetLineCommentNames(IGenericAttributeSet lineCommentAttributeSet)
		{
			var current = lineCommentAttributeSet.Names;
			if (current == null || current.Count == 0)
			{
				return new List<string>(0);
			}

			var result = new List<string>(current.Count);
			foreach (string name in current)
			{
				result.Add(name);
			}

			return result;
		}

		/// <summary>
		/// Each line with a non-empty comment is written under its UId and removed from the
		/// leftover names; leftover names (lines without a comment or lines that no longer exist)
		/// are set to null. All changes go out in one SetAttributes call.
		/// </summary>
		private void WriteComments()
		{
			if (m_VarLineStorages.Count == 0)
			{
				return;
			}

			var allLinesAttributeSet = (IGenericAttributeSet)m_VarItemContainerData.GetAttributeSet(typeof(LineComments));
			var attributeSetInfo = m_VarItemContainerData.GetObjectType().AttributeSets[typeof(LineComments).FullName];
			List<AttributeValueInfo> attributesToUpdate = new List<AttributeValueInfo>(m_VarLineStorages.Count);

			var lineCommentNames = GetLineCommentNames(allLinesAttributeSet);
			foreach (var varLineStorage in m_VarLineStorages)
			{
				var valueName = varLineStorage.UId.ToString(CultureInfo.InvariantCulture);
				if (varLineStorage.Comment != null && !varLineStorage.Comment.IsEmpty((CultureInfo)null))
				{
					lineCommentNames.Remove(valueName);
					var attributeValue = new AttributeValueInfo(attributeSetInfo, valueName, varLineStorage.Comment);
					attributesToUpdate.Add(attributeValue);
				}
			}

			foreach (var emptyLineComments in lineCommentNames)
			{
				// Checks the live attribute set again before clearing a name.
				if (allLinesAttributeSet.Names.Contains(emptyLineComments))
				{
					var attributeValue = new AttributeValueInfo(attributeSetInfo, emptyLineComments, (object)null);
					attributesToUpdate.Add(attributeValue);
				}
			}

			m_VarItemContainerData.SetAttributes(attributesToUpdate.ToArray());
		}

		/// <summary>
		/// Only stores marked Dirty are written; after each write, the container's ModifiedTime is
		/// copied from that child.
		/// </summary>
		private void WriteXmlItems()
		{
			if (m_VarItemDataToVarItemXml == null)
			{
				return;
			}

			foreach (var keyValuePair in m_VarItemDataToVarItemXml)
			{
				var varItemXml = keyValuePair.Value;
				var varItemData = keyValuePair.Key;
				ICoreAttributes modifiedTime = varItemData.GetAttributeSet<ICoreAttributes>();
				if (varItemXml.Dirty)
				{
					varItemXml.WriteXmlItems();
					//We must keep the moifiedtime of the elementData in sync with the container data;
					//in contrary confusion will accure with the VarTableCollection, because
					//updates of elementdata will not be noticed there
					m_VarItemContainerData.GetAttributeSet<ICoreAttributes>().ModifiedTime = modifiedTime.ModifiedTime;
				}
			}
		}
	}
}
