using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Orders the nodes of the failsafe object picker by block type, then block number, then name.
    /// A folder node carries RUBBISH_BLOCK as type and int.MaxValue as number, so folders sort
    /// among themselves by name.
    /// </summary>
    internal class FailsafeBlockComparer : IComparer<IFailsafeObjectPickerNode>
    {
        public int Compare(IFailsafeObjectPickerNode left, IFailsafeObjectPickerNode right)
        {
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }
            if (right == null)
            {
                throw new ArgumentNullException("right");
            }

            int result = left.BlockType.CompareTo(right.BlockType);
            if (result == 0)
            {
                result = left.BlockNumber.CompareTo(right.BlockNumber);
            }
            if (result == 0)
            {
                result = string.Compare(left.Name, right.Name, StringComparison.OrdinalIgnoreCase);
            }
            return result;
        }
    }
}
