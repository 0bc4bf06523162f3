using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable.FailsafeObjectComparer
{
    /// <summary>
    /// Orders names as the project tree shows them: runs of digits compare by their value ("FB2"
    /// before "FB10"), the other characters case-insensitively; null sorts first.
    /// </summary>
    public class NaturalSortOrder : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (ReferenceEquals(x, y))
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }

            int ix = 0;
            int iy = 0;
            while (ix < x.Length && iy < y.Length)
            {
                int result;
                if (char.IsDigit(x[ix]) && char.IsDigit(y[iy]))
                {
                    int startX = ix;
                    int startY = iy;
                    while (ix < x.Length && char.IsDigit(x[ix])) ix++;
                    while (iy < y.Length && char.IsDigit(y[iy])) iy++;
                    string digitsX = x.Substring(startX, ix - startX).TrimStart('0');
                    string digitsY = y.Substring(startY, iy - startY).TrimStart('0');
                    // More significant digits are the larger number; equal lengths compare digit by digit.
                    result = digitsX.Length != digitsY.Length
                        ? digitsX.Length.CompareTo(digitsY.Length)
                        : string.CompareOrdinal(digitsX, digitsY);
                }
                else
                {
                    result = char.ToUpperInvariant(x[ix]).CompareTo(char.ToUpperInvariant(y[iy]));
                    ix++;
                    iy++;
                }
                if (result != 0)
                {
                    return result;
                }
            }

            // The shorter name (a prefix of the other) comes first; names equal but for case or
            // leading zeros keep a fixed order.
            int lengthResult = (x.Length - ix).CompareTo(y.Length - iy);
            return lengthResult != 0 ? lengthResult : string.CompareOrdinal(x, y);
        }
    }
}
