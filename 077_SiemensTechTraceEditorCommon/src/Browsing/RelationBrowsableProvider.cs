/*
 * Navigates a browsable tree through named relations: children come from the child relations with
 * the provider's filter and sorter, and the parent comes from the back relations. The relation
 * lists are copied to arrays at construction, so later changes to the caller's sequences have no
 * effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;

namespace Siemens.TechTrace.Editor.Common.Browsing
{
	internal class RelationBrowsableProvider
		: IBrowsableProvider
	{
		#region fields
		private readonly string[] m_ChildRelations;
		private readonly string[] m_BackRelations;
		#endregion

		#region constructors

		public RelationBrowsableProvider(IEnumerable<string> childRelations, IEnumerable<string> backRelations)
		{
			ExceptionHelper.ThrowIfNull(childRelations, "childRelations");
			ExceptionHelper.ThrowIfNull(backRelations, "backRelations");

			this.m_BackRelations = backRelations.ToArray();
			this.m_ChildRelations = childRelations.ToArray();
		}
		#endregion


		#region IBrowsableProvider Members

		/// <summary>
		/// Both are null until a caller sets them, and GetChildren and HasChildren then pass null
		/// to GetRelatedObjects.
		/// </summary>
		IBrowsingFilter IBrowsableProvider.Filter { get; set; }

		IBrowsingSorter IBrowsableProvider.Sorter { get; set; }

		IBrowsableCollection IBrowsableProvider.GetChildren(IBrowsable parent)
		{
			var _this = (IBrowsableProvider)this;
			// Children are requested with INeedsSorting so that the sorter set on this provider
			// can take effect.
			return parent.GetRelatedObjects(m_ChildRelations, _this.Filter, _this.Sorter, null, BrowsableCollectionBehavior.INeedsSorting);
		}

		IBrowsable IBrowsableProvider.GetParent(IBrowsable child)
		{
			// The parent collection is disposed on return. The single parent is read out before
			// that, no parent gives null, and more than one parent raises an exception.
			using (var parents = child.GetRelatedObjects(m_BackRelations, null, null, null, BrowsableCollectionBehavior.None))
			{
				if ((parents == null) || (parents.Count == 0))
				{
					return null;
				}

				if (parents.Count > 1)
				{
					throw new InvalidOperationException("parents.Count > 1");
				}

				return parents[0];
			}
		}

		string IBrowsableProvider.GetRealPropertyName(IBrowsable browsable, string propertyName)
		{
			return propertyName;
		}

		bool IBrowsableProvider.HasChildren(IBrowsable parent)
		{
			var _this = (IBrowsableProvider)this;
			// Behavior None is enough here because only the count is read before the collection is
			// disposed.
			using (var children = parent.GetRelatedObjects(m_ChildRelations, _this.Filter, _this.Sorter, null, BrowsableCollectionBehavior.None))
			{
				return children != null && children.Count > 0;
			}
		}

		#endregion
	}
}
