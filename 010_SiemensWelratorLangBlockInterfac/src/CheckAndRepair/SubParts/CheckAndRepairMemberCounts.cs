/*
 * Recounts the lines of one structural part and compares three numbers against the counts the part
 * stores: total lines, overlay lines and user-hidden lines. Virtual parts are compared against
 * their own count properties, and a mismatch there is only logged. Other parts are compared
 * against the counter in their part data, and that counter is overwritten when repair is on. The
 * root part is never checked for its hidden count.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Model.Structures;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.SubParts
{
	internal class CheckAndRepairMemberCounts : ICheckAndRepairMemberCounts
	{
		/// <summary>
		/// Passed by ref to CountTheLine so that each line increments the same totals instead of a
		/// copy.
		/// </summary>
		private struct MemberCounts
		{
			public int TotalMemberCount;
			public int AtMemberCount;
			public int UserHiddenCount;
		}

	    private IMemberExtensionWrapper MemberExtensionWrapper { get; }

	    internal CheckAndRepairMemberCounts(IMemberExtensionWrapper memberExtensionWrapper)
	    {
	        MemberExtensionWrapper = memberExtensionWrapper ?? throw new ArgumentNullException("memberExtensionWrapper");
        }

        public bool CheckAndRepair(IXmlStructuralPartBase part, IConsistencyLogger logger, bool repair)
		{
			var counts = new MemberCounts();
			foreach (var line in part.LineCollection)
			{
				CountTheLine(line, ref counts);
			}

			return ValidateMemberCounts(part, counts, logger, repair);
		}

		private void CountTheLine(ILine line, ref MemberCounts counts)
		{
			// Every line counts toward the total, and one line can also add to the overlay and
			// hidden counts, so a hidden overlay line adds one to all three.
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

		private bool ValidateMemberCounts(IXmlStructuralPartBase part, MemberCounts counts, IConsistencyLogger logger,
			bool repair)
		{
			bool result = true;
			if (part.IsVirtual)
			{
				if (counts.TotalMemberCount != part.TotalMemberCount)
				{
					logger.LogInvalidMemberCount(part, "TotalMemberCount", counts.TotalMemberCount);
					result = false;
				}

				if (counts.AtMemberCount != part.AtMemberCount)
				{
					logger.LogInvalidMemberCount(part, "AtMemberCount", counts.AtMemberCount);
					result = false;
				}

				// Root parts skip the hidden-count comparison, both here and in the counter branch
				// below.
				if (!(part is IXmlPartRoot) && counts.UserHiddenCount != part.UserHiddenCount)
				{
					logger.LogInvalidMemberCount(part, "UserHiddenCount", counts.UserHiddenCount);
					result = false;
				}

				return result;
			}

			// Example: a non-virtual part has three lines, one of them an overlay, and its counter
			// says MemberCount 2. This logs one TotalMemberCount mismatch. With repair the counter
			// becomes 3 and the method returns true; without repair it returns false.
			var responsible = true;
			InterfaceCounter responsibleCounter = part.PartData.Counter;
			if (counts.TotalMemberCount != responsibleCounter.MemberCount)
			{
				logger.LogInvalidMemberCount(part, "TotalMemberCount", counts.TotalMemberCount);
				responsible = false;
			}

			if (counts.AtMemberCount != responsibleCounter.AtMemberCount)
			{
				logger.LogInvalidMemberCount(part, "AtMemberCount", counts.AtMemberCount);
				responsible = false;
			}

			if (!(part is IXmlPartRoot) && counts.UserHiddenCount != responsibleCounter.UserHiddenCount)
			{
				logger.LogInvalidMemberCount(part, "UserHiddenCount", counts.UserHiddenCount);
				responsible = false;
			}

			if (responsible)
			{
				return result;
			}

			if (repair)
			{
				responsibleCounter.MemberCount = (uint)counts.TotalMemberCount;
				responsibleCounter.AtMemberCount = (ushort)counts.AtMemberCount;
				if (!(part is IXmlPartRoot))
				{
					responsibleCounter.UserHiddenCount = (ushort)counts.UserHiddenCount;
				}

				part.PartData.Counter = responsibleCounter;
			}
			else
			{
				result = false;
			}

			return result;
		}
	}
}
