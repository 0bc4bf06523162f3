/*
 * Wraps one member's structure data as a browsable object so that generic browsing can walk block
 * members. A factory makes sure the data carries the browsable view before wrapping it. The type
 * description depends on whether the member is a base, has children or has a struct array parent.
 * Related objects resolve to a parent, the block root or a member container, while services come
 * from the wrapper itself or the member data, and equality follows the wrapped data.
 */
namespace Siemens.Welrator.PlcLanguages.BlockInterface.Browsable
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;

	using Siemens.Automation.Basics;
	using Siemens.Automation.Basics.Browsing;
	using Siemens.Automation.Basics.Extensions;
	using Siemens.Automation.DomainServices.Generic;
	using Siemens.Automation.DomainServices.IPI.Interfaces;
	using Siemens.Automation.DomainServices.StructureProvider;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
	using Siemens.Welrator.Lang.Common.BlockInterface;
	using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
	using Siemens.Welrator.PlcLanguages.BlockInterface.Internal;
	using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.Internal;
	using Siemens.Welrator.PlcLanguages.Toolbox;
	using Siemens.Welrator.PlcLanguages.Toolbox.PEElement;

	/// <remarks>
	/// The main purpose of User Defined Types is handling of browsable elements.
	/// Handling of browsables consists of for example
	/// * evaluating and converting of browsables to UnifiedBrowsables that can handle structurally '(by Xml)' defined members,
	/// * getting related browsables and
	/// * checking if a browsable has a service with a specific type.
	/// </remarks>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Because of high type check on service and relation switch")]
	public sealed class UnifiedBrowsable : IBrowsable, IServiceProvider, IWorkingContextProvider
	{
		//### BEGIN Browsable specification ### (don't change between those lines)

		// names of supported getrelations (aka collection names) of UnifiedBrowsable
		//   getrelation 'Members' provide IBrowsable to retrieve members of an IBrowsable member or of a block
		public const string s_Members = "Siemens.Automation.DomainServices.StructureProvider.IStructureItem.Children";
		//   getrelation 'Root' provide IBrowsable to retrieve root block of the current member
		public const string s_Root = "Siemens.Automation.DomainServices.StructureProvider.IStructureItem.Root";
		//   getrelation 'Parent' provide IBrowsable to retrieve parent of the current member
		public const string s_Parent = "Siemens.Automation.DomainServices.StructureProvider.IStructureItem.Parent";
		//### END Browsable specification ### (don't change between those lines)

		private readonly IMemberStructureData m_memberData;
		/// <summary>
		/// Set on the first GetBrowsableType call and not recomputed afterwards, even if the
		/// member's children change later.
		/// </summary>
		private IBrowsableTypeInfo m_browsableTypeInfo;

		bool IBrowsable.IsLink => false;

		bool IBrowsable.SupportsMultiRelationQuery => false;

		bool IBrowsable.IsDeleted => Member.IsDisposed;

		public IMemberStructureData Member => m_memberData;

		#region Factory
		/// <summary>
		/// Private, so callers go through CreateBrowsableMember; the parent relation below calls it
		/// directly with data that skips the browsable view check.
		/// </summary>
		private UnifiedBrowsable(IMemberStructureData memberData)
		{
			if (memberData == null)
			{
				throw new ArgumentNullException(nameof(memberData));
			}
			m_memberData = memberData;
		}

		/// <summary>
		/// Returns null for null or invalid data. When the browsable view flag is missing, the data
		/// is cloned with that view, and a null clone also gives null; otherwise the result wraps
		/// the possibly cloned data.
		/// </summary>
		public static UnifiedBrowsable CreateBrowsableMember(IMemberStructureData memberData)
		{
			if (memberData is null || !memberData.Valid)
			{
				return null;
			}

			if (!memberData.MsdViewElements.HasFlag(MsdViewElements.Browsable))
			{
				memberData = (IMemberStructureData)memberData.Clone(MsdViewElements.Browsable);
			}

			if (memberData is null)
			{
				return null;
			}

			return new UnifiedBrowsable(memberData);
		}
		#endregion //Factory


		#region IBrowsable

		public IBrowsableTypeInfo GetBrowsableType()
		{
			if (m_browsableTypeInfo != null)
			{
				return m_browsableTypeInfo;
			}

			// Base members get the base-member container description before children are looked
			// at.
			if (Member.IsBase)
			{
				m_browsableTypeInfo = BrowsableBaseMemberContainerTypeInfo.Instance;
				return m_browsableTypeInfo;
			}

			var parentMember = m_memberData.UnifiedParent;

			bool flagIsStruct = parentMember.TypeData.IsArray && parentMember.TypeData.IsAnyStruct;
			var children = m_memberData.Children;
			bool flagHasChildren = (children != null) && (children.Count > 0);

			// A member with no children gets the container description if its parent's type data
			// is both an array and a struct; under any other parent it gets the leaf description.
			m_browsableTypeInfo = (flagHasChildren || flagIsStruct) ?
				BrowsableMemberContainerTypeInfo.Instance : BrowsableMemberTypeInfo.Instance;
			return m_browsableTypeInfo;
		}

		public IBrowsableCollection GetRelatedObjects(
			string[] relationNames,
			IBrowsingFilter filter,
			IBrowsingSorter sorter,
			string[] preloadAttributes,
			BrowsableCollectionBehavior collectionBehavior)
		{
			if (relationNames == null) { throw new ArgumentNullException(nameof(relationNames)); }
			// Exactly one relation name is accepted because a single collection is returned, so an
			// empty array or one with two names throws.
			if (relationNames.Length != 1)
			{
				throw new ArgumentException(
					"Only one collection can be returned, so implementation can only take one relation name.",
					nameof(relationNames));
			}

			if (relationNames.Contains(s_Parent))
			{
				IBrowsable browsable;

				// If the parent is not member structure data, the parent is taken from the block's
				// core object, using the browsable of its visible part version when that exists.
				if (m_memberData.UnifiedParent is IMemberStructureData unifiedParent)
				{
					browsable = new UnifiedBrowsable(unifiedParent);
				}
				else
				{
					ICoreObject block = m_memberData.UnifiedMemberView.CoreObjectOfBlock;
					ICoreObject visiblePart = block.GetVersionCoreObjectOfVisiblePart();
					browsable = visiblePart == null ? block.GetService<IBrowsable>() : visiblePart.GetService<IBrowsable>();
				}

				// The filter is applied only in this branch: a rejected parent yields null, not an
				// empty collection.
				return (filter != null && !filter.MatchesFilter(browsable))
					? null
					: new BrowsableCollection { browsable };
			}
			if (relationNames.Contains(s_Root))
			{
				IBrowsable rootBrowsable = m_memberData.UnifiedMemberView.CoreObjectOfBlock.GetService<IBrowsable>();
				return new BrowsableCollection { rootBrowsable };
			}

			// A member without children yields null here unless its parent is an array and the
			// member itself is a struct, in which case a container is still built.
			if ((m_memberData.Children.Count == 0) && !(m_memberData.UnifiedParent.TypeData.IsArray && m_memberData.TypeData.IsAnyStruct))
			{
				return null;
			}

			if (relationNames.Contains(s_Members))
			{
				UnifiedBrowsableContainerBase memberCollection;

				// Arrays get an ArrayUnifiedBrowsableContainer that takes the filter and relation
				// names but not the sorter; other members get a container whose Update sets
				// relation names, filter and sorter.
				if (m_memberData.TypeData.IsArray)
				{
					memberCollection = new ArrayUnifiedBrowsableContainer(m_memberData);
					memberCollection.ApplyFilter(filter);
					memberCollection.RelationNames = relationNames;
				}
				else
				{
					var memberContainer = new UnifiedBrowsableContainerForMember(m_memberData);
					memberContainer.Update(relationNames, filter, sorter);
					memberCollection = memberContainer;
				}

				return memberCollection;
			}
			return null;
		}

		public object GetService(Type serviceType)
		{
			// Once the wrapped data is invalid, no service is returned, not even IBrowsable.
			if (!m_memberData.Valid)
			{
				// maybe memberData is deleted, we can't provide services anymore (D_G14899)
				return null;
			}

			if (serviceType == typeof(IBrowsable)) { return this; }
			if (serviceType == typeof(IWorkingContextProvider)) { return this; }

			if (serviceType == typeof(IStructureItem))
			{
				return UnifiedStructureItemBase.CreateStructureItem(m_memberData);
			}
			return m_memberData.GetService(serviceType);
		}

		#endregion //IBrowsable

		public bool BelongsToSameBlock(UnifiedBrowsable browsableEntry)
		{
			if (browsableEntry == null)
			{
				throw new ArgumentNullException(nameof(browsableEntry));
			}

			// Two entries belong to the same block when both views point at the same block core
			// object, compared by reference.
			return m_memberData.UnifiedMemberView.CoreObjectOfBlock == browsableEntry.Member.UnifiedMemberView.CoreObjectOfBlock;
		}

		public override string ToString()
		{
			return "UnifiedBrowsable: " + m_memberData?.ToString();
		}

		/// <summary>
		/// Equality and the hash code both come from the wrapped data, so two wrappers around equal
		/// data count as the same entry, which Contains and IndexOf in the containers rely on.
		/// </summary>
		public override bool Equals(object other)
		{
			if (!(other is UnifiedBrowsable))
			{
				return false;
			}
			return ((UnifiedBrowsable)other).m_memberData.Equals(m_memberData);
		}

		public override int GetHashCode()
		{
			return m_memberData.GetHashCode();
		}

		#region IWorkingContextProvider

		public IWorkingContext WorkingContext
		{
			get
			{
				// Returns null when the wrapped data is invalid, matching GetService.
				if (!m_memberData.Valid)
				{
					// maybe memberData is deleted, we can't provide the working context anymore
					return null;
				}

				return m_memberData.UnifiedMemberView.WorkingContext;
			}
		}

		#endregion //IWorkingContextProvider

	}

}
