/*
 * Containers that own no children but serve a copy of another member's children, the structure
 * provider, cloned for the owner at construction. Every lookup scans that copy; hits by name, by
 * id or by exact offset are handed back re-parented to the owner through IpiMember.ReassignParent.
 * Adding is refused. ExternalTypeMemberContainer clones the provider's Children and reports
 * nothing while the provider is a view that hides members, and Clone on either subclass produces
 * an ExternalTypeMemberContainer over the same provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;

namespace Siemens.Welrator.Lang.IPI.BL._Implementation.IpiMemberAccess
{
	internal abstract class DelegatingMemberContainerBase : IpiMemberContainerBase
	{
		protected readonly IpiMemberBase m_structureProvider;
		/// <summary>
		/// Copy of the provider's children made for this owner; count, enumeration and all searches
		/// read it.
		/// </summary>
		protected readonly IpiMemberContainerBase m_structureProviderClonedChildren;

		#region public Properties

		public override int ChildrenCount { get { return m_structureProviderClonedChildren.ChildrenCount; } }

		public override void AddMember(IpiMember member)
		{
			throw new NotSupportedException();
		}
		protected override IEnumerator<IpiMember> InternalGetEnumerator()
		{
			return m_structureProviderClonedChildren.GetEnumerator();
		}



		public override IpiMember this[int index] { get
			{
				// An index past the end throws ArgumentOutOfRangeException from ElementAt rather
				// than returning null as the array container does.
				return m_structureProviderClonedChildren.ElementAt(index);
			}
		}

		#endregion

		#region internal Methods

		internal override bool Contains(IpiMember value)
		{
			MSDMemberId ownMsdId = ((IpiMember) Owner).IpiMemberID;
			MSDMemberId otherMsdId = value.IpiMemberID;
			return ownMsdId.IsDirectChild(otherMsdId);
		}
		internal override int IndexOf(IpiMember valueMember)
		{
			MSDMemberId ownMSD = ((IpiMember)Owner).IpiMemberID;
			MSDMemberId otherMSD = valueMember.IpiMemberID;

			// The candidate must be exactly one id level deeper and its id text must start with
			// the owner's; its last id segment is then matched against the copy's members and the
			// position found by FindIndex, which compares with Equals.
			if (ownMSD.Depth == otherMSD.Depth - 1
				&& otherMSD.ToString().StartsWith(ownMSD.ToString()))
			{
				IpiMember ipiFoundMember = null;

				// search for the existing member
				foreach (var m in m_structureProviderClonedChildren)
				{
					if (m.IpiMemberID.IdPath[m.IpiMemberID.Depth - 1] == otherMSD.IdPath[otherMSD.Depth - 1])
					{
						ipiFoundMember = m;
						break;
					}
				}
				if (ipiFoundMember == null)
				{
					return -1;
				}
				return m_structureProviderClonedChildren.FindIndex(ipiFoundMember);
			}
			return -1;
		}


		internal override IpiMember FindByAccessPathPart(AccessPathPart app)
		{
			// find member
			IpiMember selectedAppIpiMember = null;
			foreach (IpiMember appIpiMember in m_structureProviderClonedChildren)
			{
				// Case-insensitive, culture-invariant match on the relative name; the first match
				// in order wins.
				if (appIpiMember.RelativeName.Equals(app.Name, StringComparison.InvariantCultureIgnoreCase)) // found!
				{
					selectedAppIpiMember = appIpiMember;
					break;
				}
			}
			if (selectedAppIpiMember == null)
			{
				return null; // found nothing
			}

			return IpiMember.ReassignParent(selectedAppIpiMember, Owner as IpiMember); // return aliased appIpiMember
		}

		internal override IpiMember FindByRelativeOffset(uint relOffset)
		{
			// Members are checked in order and the first hit wins: for a member at bit 16 sized
			// 32, offset 16 is a direct hit, offset 20 lies inside only if the member is
			// structured or an array, and 48 is outside.
			foreach (IpiMember appIpiMember in m_structureProviderClonedChildren)
			{
				int startOfMember = appIpiMember.RelativeBitoffset;
				int endOfMember = startOfMember + appIpiMember.CompleteBitsize;

				if ((long)relOffset == startOfMember) // direct hit
					return IpiMember.ReassignParent(appIpiMember, Owner as IpiMember); // return aliased appIpiMember

				// check for arrays/structs only
				if (appIpiMember.TypeData.IsStructured || appIpiMember.TypeData.IsArray)
				{
					if ((startOfMember < relOffset) && (endOfMember > relOffset))
					{
						// A hit inside a member returns that member as it is in the copy, without
						// ReassignParent.
						return appIpiMember;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Indices are not used; the first member with a matching id is returned.
		/// </summary>
		internal override IpiMember FindByIdAndIndices(uint id, int[] indices)
		{
			foreach (IpiMember appIpiMember in m_structureProviderClonedChildren)
			{
				if (appIpiMember.Id == id)
				{
					return IpiMember.ReassignParent(appIpiMember, Owner as IpiMember);
				}
			}
			return null; // not found
		}

		internal override IpiMemberContainerBase Clone(IpiMember newOwner)
		{
			// The clone copies the provider's Children, not the struct members an
			// ArrayOfStructMemberContainer started from.
			return new ExternalTypeMemberContainer(newOwner, m_structureProvider);
		}
		#endregion

		#region Ctor
		protected DelegatingMemberContainerBase(IpiMemberBase owner, IpiMemberBase structureProvider, IpiMemberContainerBase ipiMemberContainerBase)
			: base(owner)
		{
			m_structureProvider = structureProvider;
			m_structureProviderClonedChildren = ipiMemberContainerBase;
		}
		#endregion
	}


	internal sealed class ExternalTypeMemberContainer : DelegatingMemberContainerBase
	{
		public ExternalTypeMemberContainer(IpiMemberBase owner, IpiMemberBase structureProvider)
			: base(owner, structureProvider, structureProvider.Children.Clone((IpiMember) owner))
		{}

		private bool HidesMembers
		{
			get
			{
				// False when the provider is not an IpiMemberView; read on every call, so a change
				// on the view shows up at once.
				return (m_structureProvider as IpiMemberView)?.HidesMembers ?? false;
			}
		}

		public override int ChildrenCount { get
		{
			if (HidesMembers)
				return 0;
			return base.ChildrenCount;
		}
			}

		protected override IEnumerator<IpiMember> InternalGetEnumerator()
		{
			if (HidesMembers)
				return IpiMemberContainer.Empty;
			return base.InternalGetEnumerator();
		}
	}
}
