using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Common.Language;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.Common.BlockInterface.TypeData;
using Siemens.Welrator.PlcLanguages.BlockInterface.Browsable;
using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;
using System;
using System.Collections.Generic;
using System.Linq;
using static Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData.MSDMemberId;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    /// <summary>
    /// Some extensions methods that might be useful when using the Unified Block Interface
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Returns the underlying IMemberStructureData if the Browsable
        /// is an UnifiedBrowsable. Returns null if not.
        /// </summary>
        /// <param name="browsable">given browsable node</param>
        /// <returns>underlying IMemberStructureData or null</returns>
        public static IMemberStructureData UnpackToMSD(this IBrowsable browsable)
        {
            // Any other browsable type yields null instead of throwing.
            return (browsable as UnifiedBrowsable)?.Member;
        }

        /// <summary>
        /// Returns the underlying IMemberStructureData if the StructureItem
        /// is an IUnifiedStructureItemBase. Returns null if not.
        /// </summary>
        /// <param name="si">given structure item node</param>
        /// <returns>underlying IMemberStructureData or null</returns>
        public static IMemberStructureData UnpackToMSD(this IStructureItem si)
        {
            // Both casts are safe-casts, so a non-unified item or a non-MSD interface item yields
            // null.
            return (si as IUnifiedStructureItemBase)?.BlockInterfaceItem as IMemberStructureData;
        }

        // algorithm works roughly as follows:
        //   the index list gives the indices starting from the link to the base (with the last list first).
        //   so going through this list until reaching the root, we can at every position take the next index to
        //   use as the index of the base (the index is an index of the _parent_ node!). If it is not divided by the length of
        //   dimensions we are in structured array name field where the first name is always the array itself 
        //   (the first member has index 0!), so we don't have to apply any
        //   change. coming from the base we have to go downwards and, if the index is not the first element, set
        //   the member to the first element (leftmost index is the one that changes first).

        /// <summary>
        /// for now the behavior is undefined if you hove a field lib BO which is not a struct type.
        /// </summary>
        /// <param name="member"> UnifiedMember</param>
        /// <param name="memberIDsMappingForAos">dictionary to store response from BI for performance improvement</param>
        /// <returns> Mapped MemberId to MemberId of the firstStruct member of an AoS</returns>
        public static MSDMemberId FindMatchingMemberInFirstStructOfAoS(IMemberStructureData member, IDictionary<string, string> memberIDsMappingForAos)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }
            if (memberIDsMappingForAos == null)
            {
                throw new ArgumentNullException("memberIDsMappingForAos");
            }
            string memberIdAsString;
            // The cache key and value are the string forms of member ids; a hit skips the walk up
            // the parent chain.
            if (memberIDsMappingForAos.TryGetValue(member.MemberId.ToString(), out memberIdAsString))
            {
                return FromString(memberIdAsString);
            }

            // as for now behaviour for not blockInterface (lib bo) is unspecified
            var memberFromAcessPath = member.MemberId;
            var indices = memberFromAcessPath.Indices;
            // Without indices the member lies in no array and maps to itself; this result is not
            // cached.
            if (indices == null)
            {
                return memberFromAcessPath;
            }
            var parent = member.UnifiedParent as IMemberStructureData;
            // The loop walks from the member to the root while i runs from the last index entry
            // down to 0; i is only decremented inside the body, for struct levels and array
            // levels.
            for (var i = indices.Length - 1; 0 <= i; parent = parent.UnifiedParent as IMemberStructureData)
            {
                if (parent == null)
                {
                    // Running out of parents before all index entries are consumed returns the
                    // path built so far, uncached.
                    return memberFromAcessPath;
                }
                var parentTypeData = parent.TypeData;
                var arrayElementIndices = indices[i];
                // A struct or external-type parent with no indices consumes one entry without
                // changing the path.
                if ((arrayElementIndices == null || arrayElementIndices.Length == 0) && (parentTypeData.IsAnyStruct || parentTypeData.IsExternalType))
                {
                    i--;
                    continue;
                }
                if (parentTypeData.IsArray)
                {
                    var index = indices[i--];
                    if (index == null || parentTypeData.ArrayDimensions.Count() != index.Length)
                    {
                        // The index count must equal the array's dimension count; a mismatch
                        // yields Invalid, which is not cached.
                        return Invalid;
                    }
                    // Example: for Array[1..5] of a struct, element [3] is redirected to the
                    // member inside element [1], the first child.
                    if (!IsFirstArrayElement(parentTypeData.ArrayDimensions, index) && parent.Children.Count > 0)
                    {
                        var childMember = parent.Children[0];
                        MSDMemberId relativeMemberIdToFirstStructOfAoS;
                        // The path relative to the first child is recomputed on every array level,
                        // so nested arrays are redirected level by level.
                        memberFromAcessPath.GetRelativeMemberIDTo(childMember.MemberId, out relativeMemberIdToFirstStructOfAoS);
                        memberFromAcessPath = relativeMemberIdToFirstStructOfAoS != Invalid
                            ? childMember.MemberId.Combine(relativeMemberIdToFirstStructOfAoS)
                            : childMember.MemberId;
                    }
                }
            }

            // Only valid results are cached, and an existing key is never overwritten.
            if (!memberIDsMappingForAos.ContainsKey(member.MemberId.ToString()) && memberFromAcessPath != Invalid)
            {
                memberIDsMappingForAos.Add(member.MemberId.ToString(), memberFromAcessPath.ToString());
            }
            return memberFromAcessPath;
        }

        private static bool IsFirstArrayElement(IEnumerable<ArrayDimension> dims, int[] indices)
        {
            if (dims == null)
            {
                // Without dimensions the element is only treated as first when there are no
                // indices either.
                return (indices == null);
            }
            var dimCounter = dims.Count();

            if (indices == null || indices.Length != dimCounter)
            {
                throw new ArgumentException("Argument indices has not the same dims as the array.", "indices");
            }
            dimCounter = 0;
            foreach (var dim in dims)
            {
                // An element is first only if every index equals the lower bound of its dimension,
                // for example [0,0] for Array[0..3, 0..2].
                if (dim.LowerBound != indices[dimCounter++])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
