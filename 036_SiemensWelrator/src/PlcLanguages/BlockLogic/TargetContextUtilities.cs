using Siemens.Welrator.Lang.Model.Blocks;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Utils for <see cref="IBlockAttributeSet.TargetContext"/>.
    /// </summary>
    public static class TargetContextUtilities
    {
        /// <summary>
        /// Target context of classic blocks
        /// </summary>
        public const string TargetContextClassic = "MC7_CLASSIC";

        /// <summary>
        /// Target context of plus blocks
        /// </summary>
        public const string TargetContextPlus = "PlusCode";

        /// <summary>
        /// Target context of target independent blocks
        /// </summary>
        public const string TargetContextUndef = "";

        /// <summary>
        /// Returns true iff the given block has targetContext = classic
        /// </summary>
        /// <param name="block">The block that might have the targetContext classic</param>
        /// <returns>True iff targetContext = classic</returns>
        public static bool IsClassicTargetContext(this IBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // The comparison ignores case, and a null target context simply gives false.
            return TargetContextClassic.Equals(block.TargetContext, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Converts the given targetContext to the value of the corresponding <see cref="TargetGroup"/>
        /// </summary>
        /// <param name="targetContext">The target context</param>
        /// <returns>The corresponding <see cref="TargetGroup"/></returns>
        public static TargetGroup TargetContextToTargetGroup(string targetContext)
        {
            // A null or empty context maps to target independent; TargetGroupToTargetContext
            // returns the empty string for it, so the two methods round-trip.
            if (String.IsNullOrEmpty(targetContext))
            {
                return TargetGroup.TargetIndependend;
            }
            else if (targetContext.Equals(TargetContextPlus, StringComparison.OrdinalIgnoreCase))
            {
                return TargetGroup.Plus;
            }
            else if (targetContext.Equals(TargetContextClassic, StringComparison.OrdinalIgnoreCase))
            {
                return TargetGroup.Standard;
            }
            else
            {
                // Any other context, including values that differ only by whitespace, throws
                // instead of mapping to a default.
                throw new ArgumentOutOfRangeException(nameof(targetContext));
            }
        }

        /// <summary>
        /// Converts the given <see cref="TargetGroup"/> to the corresponding targetContext
        /// </summary>
        /// <param name="targetGroup">The target group</param>
        /// <returns>The corresponding target context</returns>
        public static string TargetGroupToTargetContext(TargetGroup targetGroup)
        {
            switch (targetGroup)
            {
                case TargetGroup.TargetIndependend:
                    return TargetContextUndef;
                case TargetGroup.Standard:
                    return TargetContextClassic;
                case TargetGroup.Plus:
                    return TargetContextPlus;
                default:
                    throw new ArgumentOutOfRangeException(nameof(targetGroup));
            }
        }
    }
}
