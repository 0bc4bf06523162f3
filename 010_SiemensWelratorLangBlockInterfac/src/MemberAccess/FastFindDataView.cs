namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess
{
    using System;
    using System.Diagnostics;

    using Siemens.Welrator.Lang.BlockInterface.Common;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Source;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    using TypeFlags = Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types.TypeFlags;


    /// <summary>
    /// Caches the last array-element lookup so walking consecutive elements of one array skips the
    /// full path search and can step the absolute offset instead of recomputing it.
    /// </summary>
    [DebuggerDisplay ( "DataView={Declaration}" )]
    sealed internal class FastFindDataView : MemberDataView
    {                
        string      m_PrevArrayElementPrefix;
        AbsoluteOffsetInfo  m_PrevAbsoluteOffset;

        public FastFindDataView ( IDeclaration decl, ViewElements elements = ViewElements.HiddenMembers | ViewElements.OverlayMembers | ViewElements.ExternalTypes | ViewElements.AllBaseMembers | ViewElements.TheBase | ViewElements.AllSections ) : base(decl, elements)
        {
            // "$" is the "no cached prefix" marker; the fast path only fires when the id starts
            // with it, so a real member id must never start with "$".
            m_PrevArrayElementPrefix   = "$";
        }
        /// <summary>
        /// Find last member with MemeberID prefix.
        /// </summary>
        public Member Find (string memberID)
        {
            bool  arrayElement =  memberID.EndsWith ("]", StringComparison.Ordinal);

            // Fast path needs all three: the id names an array element, it shares the cached
            // prefix up to and including '[', and no ':' follows that '[' (so it is not a
            // sub-element of the element).
            if (arrayElement &&
                    memberID.StartsWith (m_PrevArrayElementPrefix, StringComparison.Ordinal) &&            // Prefix match
                    memberID.IndexOf (':', m_PrevArrayElementPrefix.Length+1) < 0)                  // no subelement
            {
                // Takes the text between the prefix and the closing ']'; for prefix "A[" and id
                // "A[2,5]" this is "2,5", giving indices {2,5}.
                int         len     = memberID.Length - m_PrevArrayElementPrefix.Length - 1;
                string[]    idx     = memberID.Substring (m_PrevArrayElementPrefix.Length, len).Split(',');
                int[]       arr     = new int[idx.Length];

                for (int i = 0 ; i < idx.Length ; i++)
                {
                    // Throws FormatException on a non-numeric index, leaving the cache untouched.
                    arr[i] = Convert.ToInt32 (idx[i]);
                }

                // Reuses the previously found element object in place, so earlier callers holding
                // that reference see it change to the new index.
                ArrayElement    member      = (ArrayElement)FoundMember;
                // Read before ReplaceLastArrayIndex so the offset step can be computed from the
                // old index.
                int[]           prevIdx     = member.MemberID.LastIndex;
                
                member.ReplaceLastArrayIndex (arr);

                //
                //      So far so good - calculate absOffset now.
                //                
                CalculateArrayElementOffset (arr, prevIdx);

                // Checks that rewriting the index really produced the requested id; a mismatch
                // means the fast path went wrong and is reported as an exception.
                if (member.MemberID.ToString() != memberID)
                {
                    throw new BlockInterfaceException (String.Format ("{0} has other memberID than expected {1}!", member, memberID));
                }
                
                return member;
            }
            else
            {
                //
                //      Reset sync info
                //                
                m_PrevAbsoluteOffset   = AbsoluteOffsetInfo.Empty;
            }

            Member      member2 = FindPrivate(new MemberID(memberID));

            if (member2 == null)
            {
                // A failed lookup clears the prefix but leaves FoundMember as it was, so the next
                // call always takes the full search.
                m_PrevArrayElementPrefix    = "$";
                return null;
            }

            FoundMember  = member2;

            if (arrayElement)
            {
                // Cuts at the last '[' so multi-dimensional or nested ids like "A[1].B[3]" cache
                // "A[1].B[" and only the innermost index is swapped later.
                int     nextIndex       = memberID.LastIndexOf ('[');

                m_PrevArrayElementPrefix    = memberID.Substring (0, nextIndex+1);
            }
            else
            {
                m_PrevArrayElementPrefix    = "$";
            }

            return member2;
        }

        /// <summary>
        /// Shifts the cached offset along the last dimension; any case it cannot handle clears or
        /// keeps the offset so GetAbsoluteOffset falls back to the callback.
        /// </summary>
        private void  CalculateArrayElementOffset (int[] idx, int[] prevIdx)
        {
            // Without a previous offset there is nothing to shift from; the offset stays empty and
            // is calculated on demand.
            if (!m_PrevAbsoluteOffset.HasOffset)
            {
                return;
            }

            ITypeDataPrivate            typeData    = FoundMember.TypeDataPrivate;
            int                         step        = (int)typeData.ElementBitSize;

            if (step == 0)
            {
                // Some anonymous types seem to be calculated with ElementBitSize of what they occupy in memory and not with the size of the elements.
                // Used to fallback on caclulating the real absolute addresses in this case, which had a noticable performance toll.
                // Currently it seems not to be an issue so we just assume ElementBitSize==0 as "Only 1 element with size=MemberBitSize"                
                return;
            }

            // The loop below compares every dimension except this last one.
            int                         last        = idx.Length-1;

            // make sure that all but last array element index have the same value

            for (int i = last;  --i >= 0; )
            {
                // A change in an outer dimension is not a simple linear step, so the offset is
                // dropped rather than guessed.
                if (prevIdx[i] != idx[i])
                {
                    m_PrevAbsoluteOffset   = AbsoluteOffsetInfo.Empty;
                    return;
                }
            }

            // Kind of strange special, type which has a non-byte alignment, but takes a byte in memory (e.g. bool)

            if (Utilities.Has (typeData.TypeFlags, TypeFlags.NonByteAligned | TypeFlags.Element))
            {
                // With both flags set, each element occupies one byte, so the step is one byte in
                // bits.
                step = 8;
            }

            int     delta   = idx[last] - prevIdx[last];
            // Example: step 16 bits, previous index 3, new index 7, gives offset + 64; a lower
            // index gives a negative delta and moves back.
            int     offset  = m_PrevAbsoluteOffset.Offset + step * delta;

                
            m_PrevAbsoluteOffset   = new AbsoluteOffsetInfo (m_PrevAbsoluteOffset.Remanence, offset);
        }

        public AbsoluteOffsetInfo GetAbsoluteOffset (Func<IMember, AbsoluteOffsetInfo> calculateAbsoluteOffset)
        {
            // With a cached offset the callback is still run and the result compared, so any drift
            // in the incremental calculation surfaces as an exception.
            if (m_PrevAbsoluteOffset.HasOffset)
            {
                AbsoluteOffsetInfo  offsetInfo  = calculateAbsoluteOffset(FoundMember);

                int                 correct     = offsetInfo.Offset;

                if (m_PrevAbsoluteOffset.Offset != correct)
                {
                    throw new BlockInterfaceException (
                        String.Format ("{0}: abs offset differs {1}  correct={2}", FoundMember, m_PrevAbsoluteOffset.Offset, correct));
                }

                return  m_PrevAbsoluteOffset;
            }
            else
            {
                // Stores the computed offset so the following array-element lookups can step from
                // it.
                return  m_PrevAbsoluteOffset = calculateAbsoluteOffset (FoundMember);
            }
        }
    }
}
