/*
 * Recounts the direct lines of one interface part and compares the result with the counts the part
 * records, logging each mismatch. Each line adds to three numbers: the total, the overlay lines
 * and the lines hidden from the user. Virtual parts are compared with their own count properties
 * and are never repaired. Other parts are compared with the counter in their part data, which is
 * rewritten with the fresh counts when repair is requested. The hidden count is ignored for the
 * root part in both cases.
 */
using Siemens.Welrator.Lang.Block.Declaration;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.Model.Structures;
using System;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
    internal class CheckAndRepairMemberCounts : ICheckAndRepairMemberCounts
    {
        /// <summary>
        /// Decides which lines count as overlay members; it is required, so the constructor rejects
        /// null.
        /// </summary>
        private IMemberExtensionWrapper MemberExtensionWrapper { get; }

        internal CheckAndRepairMemberCounts(IMemberExtensionWrapper memberExtensionWrapper)
        {
            MemberExtensionWrapper = memberExtensionWrapper ?? throw new ArgumentNullException(nameof(memberExtensionWrapper));
        }

        public bool CheckAndRepair(IXmlStructuralPartBase part, IConsistencyLogger logger, bool repair)
        {
            // All counts start at zero, so an empty part yields three zeros.
            MemberCounts memberCounts = new MemberCounts();

            // Only the part's own lines are counted; child parts of nested members are not
            // entered.
            foreach (var line in part.LineCollection)
            {
                // Passed by ref because MemberCounts is a struct; without ref the increments would
                // go to a copy and be lost.
                CountTheLine(line, ref memberCounts);
            }

            return ValidateMemberCounts(part, memberCounts, logger, repair);
        }

        private void CountTheLine(ILine line, ref MemberCounts counts)
        {
            counts.TotalMemberCount++;

            if (MemberExtensionWrapper.IsOverlay(line))
            {
                counts.AtMemberCount++;
            }

            if (!line.IsUserVisible)
            {
                counts.UserHiddenCount++;
            }
        }

        private struct MemberCounts
        {
            public int TotalMemberCount;
            public int AtMemberCount;
            public int UserHiddenCount;
        }

        /// <summary>
        /// Returns true when the counts match or have been repaired. Returns false when a mismatch
        /// was found and either repair is off or the part is virtual. Each mismatch is logged with
        /// the counted value.
        /// </summary>
        private bool ValidateMemberCounts(IXmlStructuralPartBase part, MemberCounts counts, IConsistencyLogger logger, bool repair)
        {
            bool result = true;

            // Virtual parts expose their counts as properties. This branch only logs and returns
            // before any repair, so a mismatch here stays false even when repair is true.
            if (part.IsVirtual)
            {
                if (counts.TotalMemberCount != part.TotalMemberCount)
                {
                    logger.LogInvalidMemberCount(part, nameof(IInterfaceExtensionProvider.TotalMemberCount), counts.TotalMemberCount);
                    result = false;
                }
                if (counts.AtMemberCount != part.AtMemberCount)
                {
                    logger.LogInvalidMemberCount(part, nameof(IInterfaceExtensionProvider.AtMemberCount), counts.AtMemberCount);
                    result = false;
                }
                // The root part is exempt from the hidden-member comparison.
                if (!(part is IXmlPartRoot) && counts.UserHiddenCount != part.UserHiddenCount)
                {
                    logger.LogInvalidMemberCount(part, nameof(IInterfaceExtensionProvider.UserHiddenCount), counts.UserHiddenCount);
                    result = false;
                }

                return result;
            }

            InterfaceCounter partCounter = part.PartData.Counter;

            if (counts.TotalMemberCount != partCounter.MemberCount)
            {
                logger.LogInvalidMemberCount(part, nameof(IInterfaceExtensionProvider.TotalMemberCount), counts.TotalMemberCount);
                result = false;
            }
            if (counts.AtMemberCount != partCounter.AtMemberCount)
            {
                logger.LogInvalidMemberCount(part, nameof(IInterfaceExtensionProvider.AtMemberCount), counts.AtMemberCount);
                result = false;
            }
            // As in the virtual case, the root part's hidden count is neither compared nor
            // repaired.
            if (!(part is IXmlPartRoot) && counts.UserHiddenCount != partCounter.UserHiddenCount)
            {
                logger.LogInvalidMemberCount(part, nameof(IInterfaceExtensionProvider.UserHiddenCount), counts.UserHiddenCount);
                result = false;
            }

            if (result)
            {
                return true;
            }

            if (!repair)
            {
                return false;
            }

            // The total and overlay fields are both written even if only one of them mismatched,
            // and the int counts are narrowed to the counter's uint and ushort fields.
            partCounter.MemberCount = (uint)counts.TotalMemberCount;
            partCounter.AtMemberCount = (ushort)counts.AtMemberCount;
            if (!(part is IXmlPartRoot))
            {
                partCounter.UserHiddenCount = (ushort)counts.UserHiddenCount;
            }
            // Assigning the counter back stores the changes on the part.
            part.PartData.Counter = partCounter;

            // After repair the part counts as consistent, so the caller receives true.
            return true;
        }
    }
}
