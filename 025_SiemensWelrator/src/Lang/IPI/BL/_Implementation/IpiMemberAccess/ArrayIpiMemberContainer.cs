/*
 * Presents the elements of an array member as a container whose indexer builds a new
 * IpiArrayMember on each call rather than storing elements. Flat positions and per-dimension index
 * tuples are converted row-major, with the last dimension varying fastest, and IpiArrayMember
 * reuses these static helpers for its bit offset. For an array of structs, the struct's members
 * are kept in a separate inner container that AddMember fills and that the array's elements read
 * back through their parent. Adding is otherwise refused unless Unlock is in effect, which Clone
 * relies on while copying those inner members.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;

namespace Siemens.Welrator.Lang.IPI.BL._Implementation.IpiMemberAccess
{
	internal sealed class ArrayIpiMemberContainer : IpiMemberContainerBase
	{
		/// <summary>
		/// Set only while an UnlockReadonly from Unlock is undisposed; it lets AddMember accept
		/// members even when the owner's type is not an array of structs.
		/// </summary>
		bool _unlocked;
		/// <summary>
		/// Struct members of an array of structs, created by the first AddMember, so it stays null
		/// for plain arrays and for an array of structs that has had nothing added.
		/// </summary>
		IpiMemberContainer _aosChildren;

		#region Ctor
		public ArrayIpiMemberContainer(IpiMember owner) : base(owner) { }
		#endregion

		/// <summary>
		/// Dispose the result to lock again; the state is a single flag, not a counter, so with
		/// nested Unlock calls the first Dispose already relocks.
		/// </summary>
		public IDisposable Unlock()
		{
			return new UnlockReadonly(this);
		}

		#region IpiMemberContainerBase-Implementation
		/// <summary>
		/// Walks index tuples and fetches each element through the owner's Children indexer by flat
		/// position.
		/// </summary>
		protected override IEnumerator<IpiMember> InternalGetEnumerator()
		{
			IpiMember ipiMemberbase = (IpiMember)Owner;
			return new ArrayEnumerator(ipiMemberbase);
		}

		public IpiMemberContainer StructuralChildren // The AOS is managed as container, too. We also access the children container from outside...
		{
			get { return _aosChildren; }
		}

		public int AosChildrenCount
		{
			// Reports 0 instead of failing when no struct member has been added yet.
			get { return (_aosChildren == null) ? 0 : _aosChildren.ChildrenCount; }
		}

		public override void AddMember(IpiMember member)
		{
			IpiMember aIM = (IpiMember)Owner;
			IpiTypeData myTypeData = aIM.TypeData;
			// Accepts when unlocked or when the owner's type is both an array and a struct; any
			// other owner gets NotSupportedException.
			if (_unlocked || (myTypeData.IsArray && myTypeData.IsAnyStruct))
			{
				if (_aosChildren == null)
					_aosChildren = new IpiMemberContainer(Owner);
				_aosChildren.AddMember(member);
			}
			else
				throw new NotSupportedException("cannot add a member to an array");
		}

		public override int ChildrenCount { get
		{
			int count;

			IpiMember ownerMember = (IpiMember)Owner;
			IpiTypeData myTypeData = ownerMember.TypeData;
			// An element of an array of structs reports the struct member count held by its parent
			// array's container; the explicit cast throws InvalidCastException if the parent's
			// Children is another container type.
			if (ownerMember.IsArrayElement) { // ArrayOfStructMember
				// Access to siblings container, the AOS members instance has no own container at all
				count = ((ArrayIpiMemberContainer)ownerMember.Parent.Children).AosChildrenCount;
			}
			else {
				count = 1;
				foreach (ArrayDimension ad in myTypeData.ArrayDimensions)
				{
					// Product of inclusive dimension lengths, e.g. [1..3, 0..4] gives 3 * 5 = 15;
					// with no dimensions the count stays 1.
					count = count * (ad.UpperBound - ad.LowerBound + 1);
				}
			}
			return count;
		}
			}

		public override IpiMember this[int index]
		{
			get
			{
				// Out-of-range positions yield null, not an exception: for [1..3, 0..4], index 15
				// becomes [4, 0] and fails the upper bound, and -1 becomes [1, -1] because integer
				// division truncates toward zero.
				IpiMember ownerMember = (IpiMember)Owner;
				IpiTypeData elementTypeData = ownerMember.TypeData.ElementTypeData;

				// make relative
				int[] indices = MakeRelativeIndex(ownerMember, index);
				var diList = ownerMember.TypeData.ArrayDimensions.ToList();
				if (!CheckIndicesXXX(indices, diList))
				{
					return null;
				}

				return new IpiArrayMember(ownerMember, Owner.Name, elementTypeData, indices);
			}
		}

		/// <summary>
		/// True only when indices is non-null, has exactly one entry per dimension and each entry
		/// lies within that dimension's inclusive bounds.
		/// </summary>
		static bool CheckIndicesXXX(int[] indices, IList<ArrayDimension> ownerAD)
		{
			if (indices == null) {
				return false;
			}
			int dimLength = ownerAD.Count;
			if (indices.Length != dimLength)
			{
				return false;
			}
			for (int i = 0; i < dimLength; i++)
			{
				if (indices[i] < ownerAD.ElementAt(i).LowerBound || indices[i] > ownerAD.ElementAt(i).UpperBound)
				{
					return false;
				}
			}
			return true;
		}


		[Conditional("DEBUG")]
		void TraceDebug(string methodName, string value)
		{
		}
		#endregion

		#region Static Array calculations
		/// <summary>
		/// Takes the dimensions from the element's Parent, which must be an IpiMember.
		/// </summary>
		public static uint MakeAbsoluteIndex(IpiArrayMember member)
		{
			return MakeAbsoluteIndex((IpiMember)member.Parent, member.Indices);
		}

		/// <summary>
		///     makes an absolute index out of indeces
		/// </summary>
		public static uint MakeAbsoluteIndex(IpiMember member, int[] indices)
		{
			var dimen = member.TypeData.ArrayDimensions.ToList();
			return MakeAbsoluteIndex(dimen, indices);
		}

		/// <summary>
		/// Row-major flattening with no bounds check, so callers validate first; e.g. [1..3, 0..4]
		/// with [2, 3]: first pass 0 * 3 + (2 - 1) = 1, second pass 1 * 5 + 3 = 8. No dimensions
		/// gives 0, and indices must be at least as long as the dimension list.
		/// </summary>
		public static uint MakeAbsoluteIndex(IList<ArrayDimension> arrayDimensions, int[] indices)
		{
			int[] currentIndices = indices;

			int result = 0;
			for (int i = 0; i < arrayDimensions.Count; i++)
			{
				int subDim = arrayDimensions[i].UpperBound - arrayDimensions[i].LowerBound + 1;
				result *= subDim;
				result += currentIndices[i] - arrayDimensions[i].LowerBound;
			}

			return (uint)result;
		}

		/// <summary>
		///     makes n relative index out of an absolut index
		/// </summary>
		public static int[] MakeRelativeIndex(IpiMember parent, int absoluteIndex)
		{
			// Inverse of MakeAbsoluteIndex; a single dimension only adds its lower bound, e.g.
			// [5..9] with 2 gives [7].
			var aDims = parent.TypeData.ArrayDimensions.ToList();

			var relativeIndex = new int[aDims.Count];

			if (aDims.Count == 1) {
				relativeIndex[0] = absoluteIndex + aDims[0].LowerBound;
				return relativeIndex;
			}
			// determine the dimension of subarray for the upper dimention
			int devider = 1;
			// devider becomes the element count of one slice of the first dimension, the product
			// of all other lengths; each pass then divides it by the next length, so on the final
			// pass it equals the last dimension's length and result holds the last offset.
			for (int i = 1; i < aDims.Count; i++)
			{
				int subDimSize = aDims[i].UpperBound - aDims[i].LowerBound + 1;
				devider *= subDimSize;
			}

			//determine the indices for upper dimensions
			int result = 0;
			for (int i = 1; i < aDims.Count; i++)
			{
				// Example for [1..3, 0..4] and 8: devider 5, quotient 1, remainder 3, so
				// relativeIndex[0] = 1 + 1 = 2 and the last index is 3 + 0 = 3, giving [2, 3].
				int quotient = absoluteIndex / devider;
				result = (int)(absoluteIndex % devider);
				absoluteIndex -= quotient * devider;
				relativeIndex[i - 1] = quotient + aDims[i - 1].LowerBound;
				devider /= (aDims[i].UpperBound - aDims[i].LowerBound + 1);
			}

			// compute the last index separately and assign
			relativeIndex[relativeIndex.Length - 1] = result + aDims[relativeIndex.Length - 1].LowerBound;
			return relativeIndex;
		}

		#endregion //Static Array calculations

		#region Find-Methods
		internal override bool Contains(IpiMember value)
		{
			// The exact-type comparison means subclasses of IpiArrayMember are not considered
			// members.
			if (value.GetType() != typeof(IpiArrayMember))
				return false;

			var tmp = (IpiArrayMember)value;
			return this.Contains(tmp);
		}

		internal bool Contains(IpiArrayMember member)
		{
			IpiMember arrayIMember = (IpiMember)Owner;
			MSDMemberId arrayMsdId = arrayIMember.IpiMemberID;
			MSDMemberId member2MsdId = member.IpiMemberID;

			// Membership is decided only by member ids, without enumerating elements or checking
			// indices against the bounds.
			return arrayMsdId.IsDirectChild(member2MsdId);
		}

		internal override int IndexOf(IpiMember value)
		{
			if (value.GetType() != typeof(IpiArrayMember))
				return -1;

			var tmp = (IpiArrayMember)value;

			return IndexOf(tmp);
		}

		/// <summary>
		/// Flattens the member's indices against the owner's dimensions without checking bounds or
		/// that the member belongs to this array.
		/// </summary>
		internal int IndexOf(IpiArrayMember member)
		{
			return (int)MakeAbsoluteIndex((IpiMember)Owner, member.Indices);
		}


		internal override IpiMember FindByAccessPathPart(AccessPathPart app)
		{
			IpiMemberBase ipiMemberBaseSource = Owner;
			var ipiMemberSource = ipiMemberBaseSource as IpiMember;
			// Returns null when the path part has no indices, the wrong number of indices, or any
			// index outside its bounds; otherwise it goes through the indexer and so yields a new
			// element member.
			if (app.ArrayIndices == null)
			{
				return null;
			}
			if (app.ArrayIndices.Length != ipiMemberSource.TypeData.ArrayDimensions.Count())
			{
				return null;
			}

			for (int i = 0; i < app.ArrayIndices.Length; i++)
			{
				int index = app.ArrayIndices[i];
				var arrayDim = ipiMemberSource.TypeData.ArrayDimensions.ElementAt(i);

				if (arrayDim.LowerBound > index || arrayDim.UpperBound < index)
				{
					return null;
				}
			}

			int absoluteIndex = (int)MakeAbsoluteIndex(ipiMemberSource, app.ArrayIndices);

			return this[absoluteIndex];
		}

		internal override IpiMember FindByRelativeOffset(uint relOffset)
		{
			IpiMemberBase ipiMemberBase = Owner;
			var ipiMember = ipiMemberBase as IpiMember;
			// Integer division picks the element covering the offset, e.g. relOffset 40 with
			// 16-bit elements gives index 2; positions past the end come back null from the
			// indexer.
			int absoluteIndex = (int)(relOffset / ipiMember.ElementBitsize);
			return this[absoluteIndex];
		}

		/// <summary>
		/// The id is not used; only the indices decide, and invalid indices give null.
		/// </summary>
		internal override IpiMember FindByIdAndIndices(uint id, int[] indices)
		{
			var aDims = ((IpiMember)Owner).TypeData.ArrayDimensions.ToList();
			if (CheckIndicesXXX(indices, aDims))
			{
				// maybe an array
				uint absoluteIndex = MakeAbsoluteIndex(Owner as IpiMember, indices);
				return this[(int)absoluteIndex];
			}
			return null; // no items like this
		}
		#endregion //FindByMethods

		/// <summary>
		/// The inner struct members are copied under Unlock so AddMember accepts them regardless of
		/// newOwner's type, and each copy is cloned for newOwner.
		/// </summary>
		internal override IpiMemberContainerBase Clone(IpiMember newOwner)
		{
			var ipiMemberContainer = new ArrayIpiMemberContainer(newOwner);
			if (_aosChildren == null) // empty aos member
				return ipiMemberContainer;

			// clone internal children
			using (ipiMemberContainer.Unlock())
			{
				foreach (var member in _aosChildren)
				{
					ipiMemberContainer.AddMember(member.Clone(newOwner));
				}
			}

			return ipiMemberContainer;
		}

		/// <summary>
		/// Odometer over index tuples: the first MoveNext sets every index to its lower bound,
		/// later ones increment the last index and carry into higher dimensions. For [0..1, 0..2],
		/// after (1, 2) the last index resets with a carry to (2, 0), the first index then exceeds
		/// its bound and MoveNext returns false.
		/// </summary>
		internal sealed class ArrayEnumerator : IEnumerator<IpiMember>
		{
			readonly IpiMember _parent;
			int[] _currentIndices;
			readonly List<ArrayDimension> _dims;

			public ArrayEnumerator(IpiMember parent)
			{
				_parent = parent;
				_dims = _parent.TypeData.ArrayDimensions.ToList();
				Reset();
			}

			public IpiMember Current
			{
				// Maps the current tuple back to a flat position and returns whatever the parent's
				// Children indexer yields for it.
				get
				{ return _parent.Children[(int)MakeAbsoluteIndex(_parent, _currentIndices)]; }
			}
			public void Dispose() { /* nothing to dispose */ }
			object System.Collections.IEnumerator.Current { get { return Current; } }

			public bool MoveNext()
			{
				if (_currentIndices == null) // initially create new and initialize
				{
					_currentIndices = new int[_parent.TypeData.ArrayDimensions.Count()];
					int i = 0;
					foreach (var dim in _parent.TypeData.ArrayDimensions)
						_currentIndices[i++] = dim.LowerBound;
					return true;
				}

				// count up last
				_currentIndices[_currentIndices.Length - 1]++;

				for (int i = _dims.Count - 1; i >= 0; i--)
				{
					if (_currentIndices[i] > _dims[i].UpperBound) // reached ubound for that index ?
					{
						_currentIndices[i] = _dims[i].LowerBound; // reset to lower bound ..
						if (i == 0)  // .. and exit for
							return false;
						_currentIndices[i - 1]++; // count up next upper dimension
					}
					else // does not exceed ubound -> exit for
					{
						break;
					}
				}

				return true;
			}

			/// <summary>
			/// Clearing the tuple makes the next MoveNext start again at the lower bounds; the
			/// constructor calls this to get the same initial state.
			/// </summary>
			public void Reset()
			{
				_currentIndices = null;
			}
		}

		/// <summary>
		/// Scoped unlock: construction sets the container's flag and Dispose clears it.
		/// </summary>
		sealed class UnlockReadonly : IDisposable
		{
			readonly ArrayIpiMemberContainer _aimc;

			public UnlockReadonly(ArrayIpiMemberContainer aimc)
			{
				_aimc = aimc;
				_aimc._unlocked = true;
			}

			public void Dispose()
			{
				_aimc._unlocked = false;
			}

		}
	}
}
