/*
 * Checks whether a member view holds more than a given number of members by counting at most one
 * past the limit.
 */
using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface
{
    public static class MemberViewUtil
    {
        public static bool IsAproxTotalMemberCountHigherThan(this IMemberView view, int maxMembers)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            // Versioning checks are switched off during the enumeration, and the caller's setting
            // is restored afterwards.
            var orgVal = view.DisableVersioningChecks;
            view.DisableVersioningChecks = true;
            // Example: maxMembers 5 takes up to 6 members, and a count of 6 meets the limit, so
            // the result is true only for more than 5. int.MaxValue is kept as is because adding 1
            // would overflow.
            maxMembers = maxMembers == int.MaxValue ? int.MaxValue : maxMembers + 1; // lazy evaluation and F.C.
            var result = view.RecursiveAll().Take(maxMembers).LongCount();
            view.DisableVersioningChecks = orgVal;

            return result >= maxMembers;
        }
    }

}
