/*
 * Defines the contract every member container implements: counting, indexing, adding, lookup by
 * access path part, offset or id, and cloning for a new owner. Both GetEnumerator forms go through
 * InternalGetEnumerator, so subclasses override one method. RootIpiMemberContainer serves a member
 * view and reports no children while that view hides members.
 */
using System.Collections.Generic;
using System.Collections;
using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;
using Siemens.Welrator.Lang.Common.BlockInterface;

namespace Siemens.Welrator.Lang.IPI.BL._Implementation.IpiMemberAccess
{
	/// <summary>
	/// Base-class of all Container types.
	/// </summary>
	internal abstract class IpiMemberContainerBase : IEnumerable<IpiMember>
	{
		/// <summary>
		/// Fixed at construction.
		/// </summary>
		readonly IpiMemberBase m_Owner;

		public abstract int ChildrenCount { get; }
		public abstract void AddMember(IpiMember member);
		protected abstract IEnumerator<IpiMember> InternalGetEnumerator();

		public abstract IpiMember this[int index] { get; }

		internal abstract bool Contains(IpiMember value);
		internal abstract int IndexOf(IpiMember value);
		internal abstract IpiMember FindByAccessPathPart(AccessPathPart app);
		internal abstract IpiMember FindByRelativeOffset(uint relOffset);
		internal abstract IpiMember FindByIdAndIndices(uint id, int[] indices);

		internal abstract IpiMemberContainerBase Clone(IpiMember newOwner);

		protected IpiMemberContainerBase(IpiMemberBase owner)
		{
			m_Owner = owner;
		}

		internal IpiMemberBase Owner
		{
			get { return m_Owner; }
		}


		#region IEnumerable<Member> Members

		public IEnumerator<IpiMember> GetEnumerator()
		{
			return InternalGetEnumerator();
		}

		#endregion


		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return InternalGetEnumerator();
		}

		#endregion
	}

	internal sealed class RootIpiMemberContainer : IpiMemberContainer
	{
		public RootIpiMemberContainer(IpiMemberView owner) : base(owner) { }

		private IpiMemberView CastedOwner
		{
			get { return (IpiMemberView) Owner; }
		}

		/// <summary>
		/// HidesMembers is read on each call, so the count follows the view's current state.
		/// </summary>
		public override int ChildrenCount { get
		{
			if (CastedOwner.HidesMembers)
				return 0;
			return base.ChildrenCount;
		}
			}

		protected override IEnumerator<IpiMember> InternalGetEnumerator()
		{
			// While hidden, enumeration uses IpiMemberContainer.Empty, matching the zero count.
			if (CastedOwner.HidesMembers)
				return Empty;
			return base.InternalGetEnumerator();
		}
	}

}
