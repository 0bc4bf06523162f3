/*
 * Browsable tag table holding a list of tags and turning them into PlcTag or UserConstant
 * browsables on demand for each requested relation.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Browsables
{
	internal class TagTable : IBrowsable
	{
		private readonly List<IBLTag> m_OnlineData;

		/// <summary>
		/// Appends to the existing list; calling it twice keeps both batches, including any
		/// duplicate tags.
		/// </summary>
		public void AddOnlineData(IEnumerable<IBLTag> additionalOnlineData)
		{
			m_OnlineData.AddRange(additionalOnlineData);
		}

		public TagTable()
		{
			m_OnlineData = new List<IBLTag>();
		}

		// interface implementation: IBrowsable

		#region IBrowsable Members

		public bool IsDeleted => false;

		public bool IsLink => false;

		public bool SupportsMultiRelationQuery => true;

		public IBrowsableTypeInfo GetBrowsableType()
		{
			return new BrowsableInfo(typeof(OnlineEAMTZTagTableData));
		}

		/// <summary>
		/// Each relation name is matched case-insensitively and results are appended in the order
		/// the names are given, so requesting PlcTags and Content returns each non-constant tag
		/// twice, as separate objects. PlcTags takes tags that are not constants, UserConstants
		/// takes only constants, and unrecognized names add nothing. New browsable objects are
		/// created on every call.
		/// </summary>
		public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter,
			IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
		{
			BrowsableCollection browsables = new BrowsableCollection();

			foreach (string relationName in relationNames)
			{
				if (string.Compare(relationName, "PlcTags",
						StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					foreach (IBLTag onlineData in m_OnlineData)
					{
						if (!onlineData.IsTagConstant())
						{
							var plcTag = new PlcTag(onlineData);
							browsables.Add(plcTag);
						}
					}
				}

				if (string.Compare(relationName, "UserConstants",
						StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					foreach (IBLTag onlineData in m_OnlineData)
					{
						if (onlineData.IsTagConstant())
						{
							var userConstant = new UserConstant(onlineData);
							browsables.Add(userConstant);
						}
					}
				}

				// this is used for search to iterate over all tags without any filtering
				if (string.Compare(relationName, "Content",
						StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					// Constants are included here too, and they are wrapped as PlcTag rather than
					// UserConstant.
					foreach (IBLTag onlineData in m_OnlineData)
					{
						var plcTag = new PlcTag(onlineData);
						browsables.Add(plcTag);
					}
				}
			}

			return browsables;
		}

		#endregion
	}
}
