/*
 * Computes where a member's classic, retain and volatile areas start in absolute terms. It adds
 * the area starts of each enclosing multi-instance member up to the member view root. Calculate
 * first reads the member's own multi-FB layout. It then repeatedly asks GetNextMultiInstanceParent
 * for the next multi-instance ancestor and adds that ancestor's layout starts to three running
 * sums.
 */
using System;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface
{
    public struct AbsoluteMultiInstanceOffsets
    {
        /// <summary>
        /// The parameters default to -1. However, default(AbsoluteMultiInstanceOffsets), which
        /// Calculate returns when it cannot compute the offsets, has all three values at 0.
        /// </summary>
        internal AbsoluteMultiInstanceOffsets(int startOfClassicRealm = -1, int startOfRetainRealm = -1, int startOfVolatileRealm = -1)
        {
            this.StartOfClassicRealm = startOfClassicRealm;
            this.StartOfRetainRealm = startOfRetainRealm;
            this.StartOfVolatileRealm = startOfVolatileRealm;
        }

        public int StartOfClassicRealm { get; }
        public int StartOfRetainRealm { get; }
        public int StartOfVolatileRealm { get; }

        public static AbsoluteMultiInstanceOffsets Calculate(IMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException(nameof(member));
            }
            var memoryLayout = member.MemoryLayout;
            // Without offsets, or without a multi-FB layout on the member itself, there is nothing
            // to add up.
            if (!memoryLayout.HasOffsets || memoryLayout.MultiFB == null)
            {
                return default(AbsoluteMultiInstanceOffsets);
            }
            var multiFBLayout = memoryLayout.MultiFB;
            int startOfClassicArea = multiFBLayout.StartOfClassicArea;
            int startOfRetainArea = multiFBLayout.StartOfRetainArea;
            int startOfVolatileArea = multiFBLayout.StartOfVolatileArea;
            // Example: an own classic start of 4, a parent multi-instance start of 10 and a
            // grandparent start of 100 give 114. Retain and volatile starts are summed the same
            // way.
            for (var currentMember = GetNextMultiInstanceParent(member); currentMember != null; currentMember = GetNextMultiInstanceParent(currentMember))
            {
                multiFBLayout = currentMember.MemoryLayout.MultiFB;
                if (multiFBLayout == null)
                {
                    // A single ancestor without a multi-FB layout discards the partial sums, and
                    // the default is returned instead.
                    return default(AbsoluteMultiInstanceOffsets);
                }
                startOfClassicArea += multiFBLayout.StartOfClassicArea;
                startOfRetainArea += multiFBLayout.StartOfRetainArea;
                startOfVolatileArea += multiFBLayout.StartOfVolatileArea;
            }

            return new AbsoluteMultiInstanceOffsets(startOfClassicArea, startOfRetainArea, startOfVolatileArea);

        }

        private static IMember GetNextMultiInstanceParent(IMember member)
        {
            // When the member ID has a last index, the search starts at the grandparent and skips
            // the direct parent; otherwise it starts at the parent.
            for (var container = member.MemberID.LastIndex == null ? member.Parent : member.Parent.Parent; container != null; container = container.Parent)
            {
                // Stop recursing if reaching the memberview's root member
                if (container is IMemberView)
                {
                    return null;
                }
                var currentMember = container as IMember;
                // Containers that are not members, and members whose type is not multi-instance,
                // are passed over, and the walk continues upward.
                if (currentMember != null && currentMember.TypeData.IsMultiInstance)
                {
                    return currentMember;
                }
            }
            return null;
        }
    }
}
