/*
 * Picks one "group leader" text for each distinct dactylogram from the text or UI text tables, and
 * tracks which other texts are identical to each leader. GetHandles loads candidates through a
 * stored procedure, and FilterObjects narrows an in-memory list with a fixed set of filters. Both
 * clear and rebuild the shared groupLeadersTable, so lookups reflect whichever of them ran last.
 * GroupLeaderTable maps a dactylogram to its GroupLeaderData and maps every member GUID, leader or
 * identical text, to that dactylogram, so a GUID lookup takes two steps. A missing entry resolves
 * to a shared empty sentinel, and mutators on GroupLeaderData do nothing on it.
 */
using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.Base.DataAccess;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Implements a MemberSelector to resolve text groups.
	/// </summary>
	public class GroupLeaderMemberSelector : TextMemberSelector, IGroupLeaderMemberSelector, ICustomDataProvider
	{
		public GroupLeaderMemberSelector(Type hmiType, IHmiObjectCollection languageCollection, bool includeEmpty, string sorterString) :
			base(languageCollection, sorterString)
		{
			this.hmiType = hmiType;
			this.includeEmpty = includeEmpty;

        	languagesAsBinary = 0;
        	foreach (ILanguage l in languageCollection)
        	{            	
				// Each language number from 0 to 31 sets one bit of the mask; for example,
				// languages 0 and 3 give 1 | 8 = 9. Numbers outside that range do not fit a 32-bit
				// uint, so they are logged and left out rather than failing construction.
				uint langBin = 1;

        		if (l.LanguageNumber >= 0 && l.LanguageNumber < 32)
				{
					langBin <<= l.LanguageNumber;
					languagesAsBinary |= langBin;
				}
				else
				{
					string strInfo = String.Format("GroupLeaderMemberSelector::GroupLeaderMemberSelector - Language number is:{0}. " +
						"It must be in range of 0 to 31", l.LanguageNumber);
					ErrorService.AddMessage(this, OutputChannels.Trace, 0, MessageLevels.Error, strInfo, "", null, null, null, null);
				}
			}

			// The filter set is fixed here for the lifetime of the selector; when includeEmpty is
			// false, a filter built from the language collection is added to drop empty texts.
			if (includeEmpty)
			{
				filters =
					new IMemberSelectorFilter[]
						{
							new ExcludeFilter(true, true, true),
							new NonHiddenTextObjectFilter()
						};
			}
			else
			{
				filters =
					new IMemberSelectorFilter[]
						{
							new ExcludeFilter(true, true, true),
							new NonEmptyTextObjectFilter(languageCollection),
							new NonHiddenTextObjectFilter()
						};
			}
		}


		/// <summary>
		/// Gets all the handles of texts/UITexts.
		/// </summary>
		/// <returns></returns>
        public IList GetHandles(HmiDataAccess dataAccess)
		{
			IList result = null;

			string tableName = string.Empty;
			// Only the two text types map to a table; any other hmiType leaves tableName empty,
			// and the method returns null without querying.
			if (hmiType == TypeResolver.TextObject)
			{
				tableName = "HmiTextTable";
			}
			else if (hmiType == TypeResolver.UITextObject)
			{
				tableName = "HmiUITextTable";
			}

            if (tableName != string.Empty)
            {
            	string getGroupLeaderProcedure = "HmiTextGetGroupLeader";

            	IDictionary parameters = new Hashtable();
            	parameters["sessionId"] = -1;
            	parameters["languages"] = languagesAsBinary;
                parameters["includeEmpty"] = includeEmpty;
                parameters["tableName"] = tableName;

                // The procedure receives the language bit mask and the includeEmpty flag; the
                // records it returns are then loaded as objects.
                IList collection = dataAccess.ExecuteUserStoredProc(getGroupLeaderProcedure, parameters, false, true);
                if (collection != null)
                {
					IList result1 = dataAccess.GetObjects((IHmiObjectMemberSelector)null, collection, 0, collection.Count, true, false);
                    // Objects are sorted before the table is rebuilt because AddGroupLeader
                    // ignores a dactylogram that is already present, so the first text in sort
                    // order with a given dactylogram becomes its leader. All loaded objects are
                    // returned, not just the registered leaders.
                    result1 = SortObjects(result1, 0, result1.Count);
					groupLeadersTable.Clear();
					foreach (object o in result1)
					{
						BaseText bt = o as BaseText;
						if (bt != null)
						{
							bt.Dactylogram.Reset();
							groupLeadersTable.AddGroupLeader(bt.Dactylogram, bt.Id);
						}
					}
                    result = result1;
                }
            }

			return result;
		}


		/// <summary>
		/// Only the first entry of indexes is used; the values of its inner dictionary are the
		/// candidate objects, and later entries are ignored.
		/// </summary>
		public override ArrayList FilterObjects(IDictionary indexes, int startIndex, int count)
		{
			ArrayList resultObjects = null;
			foreach (DictionaryEntry entry in indexes)
			{
				resultObjects = new ArrayList(((IDictionary)entry.Value).Values);
				break;
			}

			groupLeadersTable.Clear();
			ArrayList temp = resultObjects;
			resultObjects = new ArrayList();

			// Unlike GetHandles, the result keeps only the first matching text for each
			// dactylogram. For example, three matching texts whose second and third share the
			// first one's dactylogram yield a single object.
			for (int index = 0; index < temp.Count; index++)
			{
				IHmiObject hmiObject = (IHmiObject)temp[index];
				// Passing null makes MatchesFilter apply this selector's own fixed filters.
				if (MatchesFilter(hmiObject, null))
				{
					BaseText bt = hmiObject as BaseText;
					if (bt != null)
					{
						bt.Dactylogram.Reset();
						if  (!groupLeadersTable.ContainsDactylogram(bt.Dactylogram))
						{
							groupLeadersTable.AddGroupLeader(bt.Dactylogram, bt.Id);
							resultObjects.Add(bt);
						}
					}
				}
			}

			return resultObjects;
		}


		/// <summary>
		/// GroupLeaderMemberSelector has own filters. It is impossible the GroupLeaderMemberSelector filters to be changed.
		/// </summary>
		public override bool MatchesFilter(IHmiObject hmiObject, IList theFilters)
		{
			// Filters supplied by the caller are rejected; for a null list, the base
			// implementation is given the selector's own filters.
			if (theFilters != null)
				throw new NotImplementedException("GroupLeaderMemberSelector::MatchesFilter - The GroupLeaderMemberSelector has own filters. It is impossible the GroupLeaderMemberSelector filters to be changed.");

			return base.MatchesFilter(hmiObject, filters);
		}


		public override string GetFilterAsString()
		{
			// The string is built once and cached in filter. Each filter's non-empty string is
			// joined with AND, and the whole is prefixed with GROUP LEADER; if no filter yields
			// text, filter stays null and the result is just the prefix.
			if (filter == null)
			{
				if (filters != null)
				{
					for (int i = 0; i < filters.Count; i++)
					{
						IMemberSelectorFilter memberSelectorFilter = filters[i] as IMemberSelectorFilter;
						if (memberSelectorFilter != null)
						{
							string memberSelectorFilterAsString = memberSelectorFilter.GetFilterAsString();
							if (memberSelectorFilterAsString != null && 0 < memberSelectorFilterAsString.Length)
							{
								filter = MergeFilter(filter, "AND", memberSelectorFilterAsString);
							}
						}
					}
				}
				filter = "GROUP LEADER " + filter;
			}

			return filter;
		}


		/// <summary>
		/// GroupLeaderMemberSelector has own filters. It is impossible the GroupLeaderMemberSelector filters to be changed.
		/// </summary>
		public override void AddFilter(IMemberSelectorFilter filter)
		{
			throw new NotImplementedException("GroupLeaderMemberSelector::AddFilter - The GroupLeaderMemberSelector has own filters. It is impossible the GroupLeaderMemberSelector filters to be changed.");
		}

		/// <summary>
		/// GroupLeaderMemberSelector has own filters. It is impossible the GroupLeaderMemberSelector filters to be changed.
		/// </summary>
		public override void InsertFilter(int index, IMemberSelectorFilter filter)
		{
			throw new NotImplementedException("GroupLeaderMemberSelector::InsertFilter - The GroupLeaderMemberSelector has own filters. It is impossible the GroupLeaderMemberSelector filters to be changed.");
		}

		/// <summary>
		/// GroupLeaderMemberSelector has own filters. It is impossible the GroupLeaderMemberSelector filters to be changed.
		/// </summary>
		public override void RemoveFilter(IMemberSelectorFilter filter)
		{
			throw new NotImplementedException("GroupLeaderMemberSelector::RemoveFilter - The GroupLeaderMemberSelector has own filters. It is impossible the GroupLeaderMemberSelector filters to be changed.");
		}

		/// <summary>
		/// GroupLeaderMemberSelector has own filters. It is impossible the GroupLeaderMemberSelector filters to be changed.
		/// </summary>
		public override void RemoveFilterOfType(Type filterType)
		{
			throw new NotImplementedException("GroupLeaderMemberSelector::RemoveFilterOfType - The GroupLeaderMemberSelector has own filters. It is impossible the GroupLeaderMemberSelector filters to be changed.");
		}




		/// <summary>
		/// Determines whether text with id guid exist in group leader table.
		/// </summary>
		/// <param name="guid"> find this id</param>
		/// <returns>True if object exist in group leader table otherwise False. </returns>
		public bool ContainsID(Guid guid)
		{
			return groupLeadersTable.ContainsID(guid);
		}


		/// <summary>
		/// Determines if one text is group leader.
		/// </summary>
		/// <param name="guid">GUID of the text</param>
		/// <returns>True if text is group leader otherwise False.</returns>
		public bool IsGroupLeader(Guid guid)
		{
			// An unknown GUID resolves to the empty sentinel, whose leader is Guid.Empty, so the
			// result is false for it unless guid itself is Guid.Empty.
			return (groupLeadersTable[guid].GroupLeaderGUID == guid);
		}


		/// <summary>
		/// Determines to which group leader belongs a text.
		/// </summary>
		/// <param name="guid">GUID of the text</param>
		/// <returns>GUID of group leader text</returns>
		public Guid GetGroupLeader(Guid guid)
		{
			// Returns Guid.Empty when the GUID belongs to no group. An identical text's GUID
			// resolves to its leader, because identical texts are mapped to the leader's
			// dactylogram.
			return groupLeadersTable[guid].GroupLeaderGUID;
		}


		/// <summary>Get a group leader GUID of the Dactylogram.</summary>
		/// <param name="dactylogram">Dactylogram of the Text</param>
		/// <returns>GUID of group leader text</returns>
		public Guid GetGroupLeader(IDactylogram dactylogram)
		{
			return groupLeadersTable[dactylogram].GroupLeaderGUID;
		}


		public void AddGroupLeader(IDactylogram dactylogram, Guid groupLeaderGUID)
		{
			groupLeadersTable.AddGroupLeader(dactylogram, groupLeaderGUID);
		}


		public void ChangeGroupLeader(Guid oldGroupLeaderGUID, Guid newGroupLeaderGUID)
		{
			// The group is found by the old leader GUID, and the setter then rekeys the GUID map;
			// nothing happens when that GUID is unknown.
			groupLeadersTable[oldGroupLeaderGUID].GroupLeaderGUID = newGroupLeaderGUID;
		}


		public void RemoveGroupLeader(Guid groupLeaderGUID)
		{
			groupLeadersTable.RemoveGroupLeader(groupLeaderGUID);
		}


		public System.Collections.Generic.IList<Guid> GetIdenticalTextsGUIDs(Guid groupLeaderGUID)
		{
			return groupLeadersTable[groupLeaderGUID].IdenticalTextsGUIDs;
		}


		public void AddIdenticalTexts(Guid groupLeaderGUID, System.Collections.Generic.IList<Guid> listIds, bool createCollection)
		{
			groupLeadersTable[groupLeaderGUID].AddIdenticalTexts(listIds, createCollection);
		}


		public void AddIdenticalTexts(Guid groupLeaderGUID, Guid guid, bool createCollection)
		{
			groupLeadersTable[groupLeaderGUID].AddIdenticalTexts(guid, createCollection);
		}


		public int GetIdenticalTextsCount(Guid groupLeaderGUID)
		{
			// A result of -1 marks a group with no identical-texts list, including an unknown
			// GUID, as distinct from a list that exists but is empty.
			int result = -1;
			System.Collections.Generic.IList<Guid> l = groupLeadersTable[groupLeaderGUID].IdenticalTextsGUIDs;
			if (l != null)
			{
				result = l.Count;
			}
			return result;
		}


		public void RemoveIdenticalText(Guid guid)
		{
			// The text's own GUID finds its group, since each identical text is mapped to the
			// leader's dactylogram; the leader itself cannot be removed this way.
			groupLeadersTable[guid].RemoveIdenticalText(guid);
		}


		#region root structure for groupLeadersTable

		private class GroupLeaderTable
		{
			public GroupLeaderTable()
			{
			}


			/// <summary>
			/// Two-step lookup, from GUID to dactylogram and then from dactylogram to group data; a
			/// miss at either step yields EmptyGroupLeaderData, never null.
			/// </summary>
			public GroupLeaderData this[Guid guid]
			{
				get
				{
					GroupLeaderData result = null;
					IDactylogram dactylogram;
					if (this.dactylogramsTable.TryGetValue(guid, out dactylogram))
					{
						this.groupLeadersTable.TryGetValue(dactylogram, out result);
					}
					if (result != null)
						return result;
					else
						return EmptyGroupLeaderData;
				}
			}


			public GroupLeaderData this[IDactylogram dactylogram]
			{
				get
				{
					GroupLeaderData result = null;
					// A null dactylogram is handled here, before the Dictionary lookup, which
					// would throw on a null key.
					if (dactylogram == null || !this.groupLeadersTable.TryGetValue(dactylogram, out result))
					{
						result = EmptyGroupLeaderData;
					}
					return result;
				}
			}


			public void AddGroupLeader(IDactylogram dactylogram, Guid groupLeaderGUID)
			{
				// A dactylogram that already has a leader is left unchanged, so the first
				// registered GUID wins. Each dictionary receives its own result of Clone rather
				// than the caller's instance.
				if (!this.groupLeadersTable.ContainsKey(dactylogram))
				{
					this.groupLeadersTable[dactylogram.Clone() as IDactylogram] = new GroupLeaderData(groupLeaderGUID, this.dactylogramsTable);
					this.dactylogramsTable[groupLeaderGUID] = dactylogram.Clone() as IDactylogram;
				}
			}


			public void RemoveGroupLeader(Guid groupLeaderGUID)
			{
				// The GUID may belong to the leader or to an identical text; either resolves to
				// the whole group. The group is then removed: identical-text mappings first, then
				// the dactylogram entry and the leader's GUID mapping.
				GroupLeaderData glData = this[groupLeaderGUID];
				if (glData != null)
				{
					if (glData.IdenticalTextsGUIDs != null)
					{
						foreach (Guid guid in glData.IdenticalTextsGUIDs)
						{
							this.dactylogramsTable.Remove(guid);
						}
						glData.IdenticalTextsGUIDs.Clear();
						glData.IdenticalTextsGUIDs = null;
					}
					IDactylogram dactylogram;
					if (this.dactylogramsTable.TryGetValue(glData.GroupLeaderGUID, out dactylogram))
					{
						this.groupLeadersTable.Remove(dactylogram);
						this.dactylogramsTable.Remove(glData.GroupLeaderGUID);
					}
					glData = null;
				}
			}


			public bool ContainsID(Guid guid)
			{
				return this.dactylogramsTable.ContainsKey(guid);
			}


			public bool ContainsDactylogram(IDactylogram dactylogram)
			{
				return this.groupLeadersTable.ContainsKey(dactylogram);
			}

			
			public void Clear()
			{
				// Identical-text lists are cleared in place before the dictionaries are dropped,
				// so a list handed out earlier by GetIdenticalTextsGUIDs is emptied as well.
				foreach(object glData in groupLeadersTable.Values)
				{
					GroupLeaderData glDataConv = glData as GroupLeaderData;
					if (glDataConv != null)
					{
						if (glDataConv.IdenticalTextsGUIDs != null)
						{
							glDataConv.IdenticalTextsGUIDs.Clear();
							glDataConv.IdenticalTextsGUIDs = null;
						}
					}
				}
				this.groupLeadersTable.Clear();
				this.dactylogramsTable.Clear();
			}


			/// <summary>
			/// Shared sentinel returned for misses. Its GUID map is null, so each GroupLeaderData
			/// method that touches the map first compares itself to this instance by reference.
			/// </summary>
			public static GroupLeaderData EmptyGroupLeaderData = new GroupLeaderData(Guid.Empty, null);


			private System.Collections.Generic.Dictionary<IDactylogram, GroupLeaderData> groupLeadersTable = new System.Collections.Generic.Dictionary<IDactylogram, GroupLeaderData>();
			System.Collections.Generic.Dictionary<Guid, IDactylogram> dactylogramsTable = new System.Collections.Generic.Dictionary<Guid, IDactylogram>();
		}




		private class GroupLeaderData
		{
			public GroupLeaderData(Guid groupLeaderGUID, System.Collections.Generic.Dictionary<Guid, IDactylogram> dactylogramsTable)
			{
				this.groupLeaderGUID = groupLeaderGUID;
				this.identicalTextsGUIDs = null;
				// The map owned by GroupLeaderTable replaces the field's initial dictionary, so
				// additions made here are visible to the table's lookups.
				this.dactylogramsTable = dactylogramsTable;
			}


			public Guid GroupLeaderGUID
			{
				get
				{
					return this.groupLeaderGUID;
				}
				set
				{
					// Example: leader A with identical texts [B, C], set to B. B is taken out of
					// the list, B's existing mapping stays, and A's mapping is removed, so A no
					// longer resolves to the group and is not added to the list. Without a list,
					// the old leader's dactylogram is first copied under the new GUID.
					if (this.groupLeaderGUID != value && this != GroupLeaderTable.EmptyGroupLeaderData)
					{
						Guid oldGroupLeaderId = this.groupLeaderGUID;
						this.groupLeaderGUID = value;
						if (this.identicalTextsGUIDs != null)
						{
							this.identicalTextsGUIDs.Remove(this.groupLeaderGUID);
						}
						else
						{
							IDactylogram dactylogram;
							if (this.dactylogramsTable.TryGetValue(oldGroupLeaderId, out dactylogram))
							{
								this.dactylogramsTable[this.groupLeaderGUID] = dactylogram.Clone() as IDactylogram;
							}
						}
						this.dactylogramsTable.Remove(oldGroupLeaderId);
					}
				}
			}
			

			public System.Collections.Generic.IList<Guid> IdenticalTextsGUIDs
			{
				get
				{
					return this.identicalTextsGUIDs;
				}
				set
				{
					if (value != this.identicalTextsGUIDs)
					{
						this.identicalTextsGUIDs = value;
					}
				}
			}


			public void AddIdenticalTexts(System.Collections.Generic.IList<Guid> listIds, bool createCollection)
			{
				if (this != GroupLeaderTable.EmptyGroupLeaderData)
				{
					// Adding needs a list (created only when createCollection is true) and a
					// mapping for the leader GUID; otherwise the call does nothing. A GUID already
					// in the list is added again.
					if (createCollection && this.identicalTextsGUIDs == null)
					{
						this.identicalTextsGUIDs = new System.Collections.Generic.List<Guid>();
					}

					IDactylogram dactylogram;
					if (this.identicalTextsGUIDs != null &&
						this.dactylogramsTable.TryGetValue(this.groupLeaderGUID, out dactylogram))
					{
						foreach (Guid guid in listIds)
						{
							this.identicalTextsGUIDs.Add(guid);
							// Each added GUID maps to its own clone of the leader's dactylogram,
							// so a GUID lookup on it reaches this group.
							this.dactylogramsTable[guid] = dactylogram.Clone() as IDactylogram;
						}
					}
				}
			}


			public void AddIdenticalTexts(Guid guid, bool createCollection)
			{
				if (this != GroupLeaderTable.EmptyGroupLeaderData)
				{
					if (createCollection && this.identicalTextsGUIDs == null)
					{
						this.identicalTextsGUIDs = new System.Collections.Generic.List<Guid>();
					}

					IDactylogram dactylogram;
					if (this.identicalTextsGUIDs != null &&
						this.dactylogramsTable.TryGetValue(this.groupLeaderGUID, out dactylogram))
					{
						identicalTextsGUIDs.Add(guid);
						this.dactylogramsTable[guid] = dactylogram.Clone() as IDactylogram;
					}
				}
			}


			public void RemoveIdenticalText(Guid guid)
			{
				if (this != GroupLeaderTable.EmptyGroupLeaderData)
				{
					// The leader GUID is never removed this way, and the map entry is dropped only
					// when the GUID was actually in the list.
					if (this.GroupLeaderGUID != guid && this.identicalTextsGUIDs != null)
					{
						if (this.identicalTextsGUIDs.Remove(guid))
						{
							this.dactylogramsTable.Remove(guid);
						}
					}
				}
			}


			private System.Collections.Generic.IList<Guid> identicalTextsGUIDs;
			private System.Collections.Generic.IDictionary<Guid, IDactylogram> dactylogramsTable = new System.Collections.Generic.Dictionary<Guid, IDactylogram>();
			private Guid groupLeaderGUID = Guid.Empty;
		}


		#endregion


		private readonly Type hmiType;
		/// <summary>
		/// Bit n is set when language number n is in the collection; the mask is passed to the
		/// stored procedure.
		/// </summary>
		private uint languagesAsBinary;
        private bool includeEmpty;
		private IList filters;
		/// <summary>
		/// Cached result of GetFilterAsString, built on its first call.
		/// </summary>
		private string filter;

		/// <summary>
		/// Rebuilt by GetHandles and FilterObjects; every leader and identical-text query reads it.
		/// </summary>
		private GroupLeaderTable groupLeadersTable = new GroupLeaderTable();
	}
}
