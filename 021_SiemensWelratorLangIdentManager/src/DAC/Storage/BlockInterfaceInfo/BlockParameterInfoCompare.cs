/*
 * Decides whether two lists of block parameter descriptions differ, and returns true at the first
 * difference it finds. The counts are checked first. Entries are then compared pairwise by index,
 * so the same parameters in a different order count as different. Each pair is compared field by
 * field through the private extension IsDifferentTo.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.BlockInterfaceInfo
{
    internal static class BlockParameterInfoCompare
    {
        internal static bool BlockParameterInfosAreDifferent(IList<IBlockParameterInfo> blockParameterInfos1, IList<IBlockParameterInfo> blockParameterInfos2)
        {
            // The count of the first list bounds the loop below. That is only valid because the
            // count check guarantees both lists have this length. Two empty lists give false.
            int numberOfParameters = blockParameterInfos1.Count;
            if (NumberOfParametersIsDifferent(numberOfParameters, blockParameterInfos2))
            {
                return true;
            }

            for (int i = 0; i < numberOfParameters; i++)
            {
                if (blockParameterInfos1[i].IsDifferentTo(blockParameterInfos2[i]))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool NumberOfParametersIsDifferent(int expectedNumberOfParameters, IList<IBlockParameterInfo> blockParameterInfos2)
        {
            var numberOfParametersDoesNotMatch = expectedNumberOfParameters != blockParameterInfos2.Count;
            return numberOfParametersDoesNotMatch;
        }

        private static bool IsDifferentTo(this IBlockParameterInfo blockParameterInfo1, IBlockParameterInfo blockParameterInfo2)
        {
            if (blockParameterInfo1.Area != blockParameterInfo2.Area)
            {
                return true;
            }

            if (blockParameterInfo1.InterfaceFlags != blockParameterInfo2.InterfaceFlags)
            {
                return true;
            }

            if (blockParameterInfo1.GenericName != blockParameterInfo2.GenericName)
            {
                return true;
            }

            // IdPath is compared through the helper rather than with !=, and a false result from
            // it counts as a difference.
            if (!IdentManagerStaticHelper.CompareArrayMembers(blockParameterInfo1.IdPath, blockParameterInfo2.IdPath))
            {
                return true;
            }

            if (blockParameterInfo1.IsRequired != blockParameterInfo2.IsRequired)
            {
                return true;
            }

            if (blockParameterInfo1.Name != blockParameterInfo2.Name)
            {
                return true;
            }

            if (blockParameterInfo1.Section != blockParameterInfo2.Section)
            {
                return true;
            }

            // Type is compared with Equals, unlike the other fields, so the type's own equality
            // decides this case.
            if (!blockParameterInfo1.Type.Equals(blockParameterInfo2.Type))
            {
                return true;
            }

            return false;
        }
    }
}
