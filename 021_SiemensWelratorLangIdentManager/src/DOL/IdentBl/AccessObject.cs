/*
 * Describes one step of an access path on a storage ident: its name, the ids of its index idents,
 * its type and array element type, its bit offset and size, and its dereference flags. Every
 * constructor funnels into InitAccessObject, which validates the index ids against the storage
 * ident. GetMember and GetMemberByName find the block interface member for this step. They cut the
 * storage ident's id path or navigation path down to this object's position, which is looked up by
 * reference in BaseAccessObjects and then cached. Equality and hashing compare value fields rather
 * than the storage ident, and AccessPathLookupInformation carries the trimmed path and its index
 * checks.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl {
	public sealed class AccessObject : IAccessObjectPrivate, IAccessObject, IBaseAccessObject, IEquatable<AccessObject> {
		#region Constructor

		/// <summary>
		/// Cached one-based position of this object in the storage ident's BaseAccessObjects;
		/// int.MaxValue means not yet found, so a failed search is repeated on every call.
		/// </summary>
		int m_IndexPosition = int.MaxValue;

		internal AccessObject(string name, int[] refIdIndices, IImType type, IImType arrayType, uint offset, int bitSize, ISimaticStorage simStorIdent) {
			InitAccessObject(name, refIdIndices, type, arrayType, offset, bitSize, DerefFlags.None, simStorIdent);
		}

		internal AccessObject(string name, int[] refIdIndices, IImType type, IImType arrayType, uint offset, int bitSize, DerefFlags derefFlags, ISimaticStorage simStorIdent) {
			InitAccessObject(name, refIdIndices, type, arrayType, offset, bitSize, derefFlags, simStorIdent);
		}

		/// <summary>
		/// A null index array becomes an empty one, so Length and foreach in Indices, Equals and
		/// GetHashCode need no null checks.
		/// </summary>
		void InitAccessObject(string name, int[] refIdIndices, IImType type, IImType arrayType, uint offset, int bitSize, DerefFlags derefFlags, ISimaticStorage simStorIdent) {
			Name = name;
			RefIdIndices = refIdIndices ?? new int[0];
			ImType = type;
			ArrayImType = arrayType;
			SimaticStorageIdent = simStorIdent;
			ElementBitSize = bitSize;
			RelBitOffset = offset;
			DerefFlagsValue = derefFlags;

			// A storage ident with a positive RefId may not use negative index ids; for example,
			// RefId 5 with indices {3, -1} throws, while RefId 0 with {-1} is accepted.
			if (simStorIdent != null && simStorIdent.RefId > 0 && RefIdIndices != null && RefIdIndices.Length > 0)
				foreach (var index in RefIdIndices)
				{
					if (index < 0)
					{
						throw new IdentException("This AccessObject is linked to a persistent ident. But the RefIdIndices link to a temporary ident, that can not be.");
					}
				}
		}

		/// <summary>
		/// Builds an access object with undefined types, zero offset and size, and no storage
		/// ident, so Type and ArrayType still resolve through the undefined types.
		/// </summary>
		internal AccessObject(string name, int[] refIdIndices, DerefFlags derefFlags)
        {
			InitAccessObject(name, refIdIndices, ImTypeFactory.CreateUndefType(), ImTypeFactory.CreateUndefType(), 0, 0, derefFlags, null);
		}

		#endregion

		public string Name { get; set; }

		public int[] RefIdIndices { get; set; }



		public ISplSwType Type
		{
			get { return ImType.SplSwType; }
		}

		public IImType ImType
		{
			get { return m_ImType; }

			set
			{
				// A value with the same Rid, TypeClass and name (invariant culture) counts as
				// unchanged and returns before anything is marked dirty; a null value always
				// passes this check and is assigned.
				if ((m_ImType != null) && (value != null) && (m_ImType.Rid == value.Rid) &&
				    (m_ImType.TypeClass == value.TypeClass) &&
				    string.Equals(m_ImType.Name, value.Name, StringComparison.InvariantCulture))
				    return;

				m_ImType = value;

				var sIdent = this.SimaticStorageIdent as Ident;

				// Only an Ident storage records the change, both as an extended change type and as
				// a dirty data abstraction attribute.
				if (sIdent != null)
                {
					sIdent.ExtendedChangeTypes |= ExtendedIdentChangeTypes.DataAbstraction;
					sIdent.DirtyAttributes.SetDirty(SimaticStorageAttributes.DataAbstraction);
				}
			}
		}

		IImType m_ImType;


		public ISplSwType ArrayType
		{
			get { return ArrayImType.SplSwType; }
		}

		internal IImType ArrayImType { get; set; }

		/// <summary>
		/// Converts both SPL types to ImTypes and uses no state of this instance; the new object
		/// always gets DerefFlags.None.
		/// </summary>
		public IAccessObject CreateAccessObject(string name, int[] refIdIndices, ISplSwType type, ISplSwType arrayType, uint offset, int bitSize, ISimaticStorage simStorIdent)
		{
			var imType = ImTypeFactory.CreateImTypeFromSplType(type);
			var imArrayType = ImTypeFactory.CreateImTypeFromSplType(arrayType);

			return new AccessObject(name, refIdIndices, imType, imArrayType, offset, bitSize, DerefFlags.None, simStorIdent);
		}

		internal IAccessObject CreateAccessObject(string name, int[] refIdIndices, IImType type, IImType arrayType, uint offset, int bitSize, DerefFlags derefFlags, ISimaticStorage simStorIdent)
		{
			return new AccessObject(name, refIdIndices, type, arrayType, offset, bitSize, derefFlags, simStorIdent);
		}

		public ISimaticStorage SimaticStorageIdent { get; set; }

		// The private interface names it the Welrator storage ident.
		ISimaticStorage IAccessObjectPrivate.WelratorStorageIdent => SimaticStorageIdent;

		public int ElementBitSize { get; set; }

		public uint RelBitOffset { get; set; }

		public DerefFlags DerefFlagsValue { get; set; }
		#region BlockInterface

		public IMember GetMember()
        {
			// Without an id path there is nothing to match by id, so null is returned; otherwise
			// the id path and the index array are both cut to this object's depth before lookup.
			if (SimaticStorageIdent.IdPath != null)
            {
				return BlockInterfaceHelper.GetMemberById(((SimaticStorage)SimaticStorageIdent).GetMemberRoot(), GetIdPath(), GetIndexArray());
			}

			return null;
		}

        public IMember GetMemberByName()
        {
            var rootMember = ((SimaticStorage)SimaticStorageIdent).GetMemberRoot();
			var info = GetAccessPathLookupInformation();
			// A missing member root or an empty access path yields null instead of a lookup.
			if (rootMember != null && info.AccessPath.Depth != 0)
			{
				return BlockInterfaceHelper.GetMemberByName(rootMember, info);
			}

			return null;
        }

		uint[] GetIdPath()
        {
			if (SimaticStorageIdent.IdPath == null)
				return null;

			// Copies only the prefix of the id path that reaches this object's level, leaving the
			// storage ident's own array untouched.
			var length = GetLengthOfIdPath();
			var path = new uint[length];
			Array.Copy(SimaticStorageIdent.IdPath, path, length);
			return path;
		}

		MemberIDLookupInformation GetIndexArray()
        {
			var indexArray =((SimaticStorage)SimaticStorageIdent).GetIndexArrayInternal(null);

            // With no indices at all the default lookup information is returned; when the row
            // count already equals the path length, the array is passed through unchanged.
            if (indexArray.Indices == null)
            {
				return default(MemberIDLookupInformation);
			}

			var length = GetLengthOfIdPath();

			if (indexArray.Indices.Length == length)
            {
				return indexArray;
			}

			var result = new MemberIDLookupInformation()
			{
				Indices = new int[length][],
				IndicesToCheck = indexArray.IndicesToCheck
			};

			// Keeps the first length index rows and drops index checks deeper than that length.
			Array.Copy(indexArray.Indices, result.Indices, length);
			result.RemoveDepth(length);
			return result;
		}

		AccessPathLookupInformation GetAccessPathLookupInformation()
        {
			var info = ((SimaticStorage)SimaticStorageIdent).AccessObjects2NavigationPathParts(out var invalidConstructionPath);

			// An invalid construction path gives default lookup information instead of a partial
			// path.
			if (invalidConstructionPath)
			{
				return default(AccessPathLookupInformation);
			}

			var indexPosition = GetIndexPosition();

			// When the navigation path depth differs from the number of access objects, the
			// position is shifted down by one; for example, 4 access objects, path depth 3 and
			// position 3 give SubPath(2).
			if (info.AccessPath.Depth != ((SimaticStorage)SimaticStorageIdent).AccessObjects.Length)
            {
				--indexPosition;
			}

			if (indexPosition == info.AccessPath.Depth)
            {
				return info;
			}

			info.AccessPath = info.AccessPath.SubPath(indexPosition);
			info.RemoveDepth(indexPosition);
			return info;
		}

		int GetIndexPosition()
        {
			if (m_IndexPosition == int.MaxValue)
            {
				for (int i = 0; i < SimaticStorageIdent.BaseAccessObjects.Length; ++i)
                {
					// Uses reference identity, so an equal but distinct AccessObject in the list
					// does not match; the first element yields position 1.
					if (object.ReferenceEquals(SimaticStorageIdent.BaseAccessObjects[i], this))
					{
						m_IndexPosition = i + 1;
						break;
					}
				}
			}

			return m_IndexPosition;
		}

		int GetLengthOfIdPath()
        {
			var depth = GetIndexPosition();

			//skip the check, because first entry in ComponentPath not part of idPath
			if (SimaticStorageIdent is GlobalAccess ||
				SimaticStorageIdent is DataTypeAccess ||
				SimaticStorageIdent is IStructuredTagAccess)
            {
				--depth;
			}

			int ptr = 0;
			int counter = 0;

			while (counter < depth)
			{
				// Entries below 50 or equal to uint.MaxValue are passed over without counting a
				// level, and each other entry counts one level. For IdPath {51, 3, 52, 53} at
				// depth 2, the loop stops after 52 and returns 3.
				while (SimaticStorageIdent.IdPath[ptr] < 50u || SimaticStorageIdent.IdPath[ptr] == uint.MaxValue)
				{
					ptr++;
				}

				ptr++;
				counter++;
			}

			return ptr;
		}

		public string[] Indices
		{
			get
            {
				// Results follow RefIdIndices in order, and an index id without an ident leaves a
				// null name in its slot.
				var result = new string[RefIdIndices.Length];

				for (var i = 0; i < RefIdIndices.Length; i++)
				{
					var ident = SimaticStorageIdent.IdentManager.Get(RefIdIndices[i]);

					if (ident != null)
					{
						result[i] = ident.Name;
					}
				}

				return result;
			}
		}

		static uint GetRelOffsetOfIndexedAccess(IMember member, HasIndex index, out IMember parent)
        {
			var relativeAccumulator = 0;

			// Adds the Relative offset of each array-element member while climbing to the first
			// member that is not an array element.
			while (member.MemberID.IsArrayElement)
			{
				var memoryLayout = member.MemoryLayout;

                if (memoryLayout.Member != null)
                {
					relativeAccumulator += memoryLayout.Member.Relative;
				}

                member = (IMember) member.Parent;
			}

			{
				var memoryLayout = member.MemoryLayout;

				if (memoryLayout.Member != null)
                {
					// On that member, a variable index replaces the sum with its own Relative, and
					// a fixed index adds it. An element at 16 inside an array at 64 gives 80 for
					// fixed and 64 for variable.
					if (index == HasIndex.VariableIndex)
                    {
						relativeAccumulator = memoryLayout.Member.Relative;
					}
                    else
                    {
						relativeAccumulator += memoryLayout.Member.Relative;
					}
				}
			}

			parent = member;
			return (uint)relativeAccumulator;
		}

		/// <summary>
		/// With no index the member is its own parent and its Relative offset (0 without a layout
		/// member) is returned; any value not handled gives 0.
		/// </summary>
		internal static uint GetRelOffset(IMember member, HasIndex index, out IMember parentMember)
        {
			parentMember = member;

			switch (index)
            {
				case HasIndex.None:
					{
						var memoryLayout = member.MemoryLayout;
						return memoryLayout.Member == null ? 0U : (uint)memoryLayout.Member.Relative;
					}

				case HasIndex.FixedIndex:
				case HasIndex.VariableIndex:
					return GetRelOffsetOfIndexedAccess(member, index, out parentMember);
			}

			return 0U;
		}

		internal HasIndex GetTypeOfIndex()
        {
			if (RefIdIndices.IsNullOrEmpty())
            {
				return HasIndex.None;
			}

			// Returns VariableIndex at the first index ident that is not an IConstant, so a
			// missing ident after it is never checked; if all are constants the result is
			// FixedIndex.
			foreach (var idxId in RefIdIndices)
            {
				var indexIdent = SimaticStorageIdent.IdentManager.Get(idxId);
				if (indexIdent == null)
                {
					throw new IdentManagerException("Index ident not found.");
				}

				if (IndexIdentIsNoConstant(indexIdent))
                {
					return HasIndex.VariableIndex;
				}
			}

            return HasIndex.FixedIndex;
		}

		bool IndexIdentIsNoConstant(IIdent indexIdent)
        {
			var constant = indexIdent as IConstant;
			return constant == null;
		}

		#endregion

		#region IEquatable<AccessObject>
		/// <summary>
		/// Indicates whether this instance and a specified object are equal.
		/// </summary>
		/// <param name="other">Another object to compare to.</param>
		/// <returns>
		/// true if <paramref name="other"/> and this instance represent the same value; otherwise, false.
		/// </returns>
		public bool Equals(AccessObject other)
        {
			if (other == null)
            {
				return false;
			}

			if (ReferenceEquals(this, other))
            {
				return true;
			}

			// Index ids must match in count and in order before the other fields are compared.
			var refIdIndices = RefIdIndices;
			var otherRefIdIndices = other.RefIdIndices;
			if (refIdIndices.Length != otherRefIdIndices.Length)
            {
				return false;
			}

			for (var i = 0; i < refIdIndices.Length; i++)
            {
				if (refIdIndices[i] != otherRefIdIndices[i])
                {
					return false;
				}
			}

			// Types are compared with NormalizedEquals, and neither the storage ident nor the
			// ImType instance is compared, so objects on different storages can be equal.
			return string.Equals(Name, other.Name) &&
				OperandSoftwareTypeUtilities.NormalizedEquals(Type, other.Type) &&
				OperandSoftwareTypeUtilities.NormalizedEquals(ArrayType, other.ArrayType) &&
				ElementBitSize == other.ElementBitSize &&
				RelBitOffset == other.RelBitOffset &&
				DerefFlagsValue == other.DerefFlagsValue;
		}

		#endregion IEquatable<AccessObject>

		#region overrides
		/// <summary>
		/// Indicates whether this instance and a specified object are equal.
		/// </summary>
		/// <param name="obj">Another object to compare to.</param>
		/// <returns>
		/// true if <paramref name="obj"/> and this instance are the same type and represent the same value; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
        {
			if (obj == null)
            {
				return false;
			}

			if (ReferenceEquals(this, obj))
            {
				return true;
			}

			if (obj.GetType() != GetType())
            {
				return false;
			}

			return Equals((AccessObject)obj);
		}

		/// <summary>
		/// Serves as a hash function for a particular type. 
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
        {
			unchecked
			{
				// Mixes name, each index id, both types, bit size and offset with multiplier 397,
				// wrapping on overflow. DerefFlagsValue is left out, so objects differing only in
				// flags share a hash but stay unequal.
				var hashCode = Name != null ? Name.GetHashCode() : 0;

				foreach (var item in RefIdIndices)
                {
					hashCode = (hashCode * 397) ^ item;
				}

				hashCode = (hashCode * 397) ^ Type.GetHashCode();
				hashCode = (hashCode * 397) ^ ArrayType.GetHashCode();
				hashCode = (hashCode * 397) ^ ElementBitSize;
				hashCode = (hashCode * 397) ^ (int)RelBitOffset;
				return hashCode;
			}
		}
		#endregion

		#region Operators
		public static bool operator ==(AccessObject left, AccessObject right)
        {
			// object.Equals treats two nulls as equal and one null as unequal before calling the
			// overridden Equals.
			return object.Equals(left, right);
		}

		public static bool operator !=(AccessObject left, AccessObject right)
        {
			return !object.Equals(left, right);
		}
		#endregion Operators
	}

	/// <summary>
	/// Value type: RemoveDepth and AccessPath assignments affect only the copy they are called on,
	/// which is why GetAccessPathLookupInformation works on a local before returning it.
	/// </summary>
	struct AccessPathLookupInformation
    {
		internal AccessPath AccessPath { get; set; }
		internal System.Collections.Generic.IList<Tuple<int, int>> IndicesToCheck { get; set; }

		internal void RemoveDepth(int length)
        {
			if (IndicesToCheck == null)
            {
				return;
			}

			var result = new Siemens.Automation.Basics.Collections.Generic.PEList<Tuple<int, int>>();
			foreach (var item in IndicesToCheck)
            {
				// Keeps checks whose first item is below length, and an empty result becomes null.
				// For example, {(0,1),(2,0)} with length 2 keeps only (0,1).
				if (item.Item1 < length)
                {
					result.Add(item);
				}
			}

			IndicesToCheck = result.Count > 0 ? result : null;
		}
	}
}
