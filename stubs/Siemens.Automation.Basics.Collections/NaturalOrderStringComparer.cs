// Stand-in for the host framework: Siemens.Automation.Basics.Collections class NaturalOrderStringComparer, a string
// comparer in natural order: runs of digits compare by their number ("Item2" before "Item10"), the other parts by the
// culture given; null sorts first.
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Automation.Basics.Collections
{
    public class NaturalOrderStringComparer : IComparer<string>
    {
        private readonly CompareInfo m_CompareInfo;

        public NaturalOrderStringComparer(CultureInfo cultureInfo)
        {
            m_CompareInfo = (cultureInfo ?? CultureInfo.CurrentCulture).CompareInfo;
        }

        public int Compare(string x, string y)
        {
            if (x == null || y == null)
            {
                return x == null ? (y == null ? 0 : -1) : 1;
            }
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                int result;
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int startX = i, startY = j;
                    while (i < x.Length && char.IsDigit(x[i])) { i++; }
                    while (j < y.Length && char.IsDigit(y[j])) { j++; }
                    string digitsX = x.Substring(startX, i - startX).TrimStart('0');
                    string digitsY = y.Substring(startY, j - startY).TrimStart('0');
                    result = digitsX.Length != digitsY.Length
                        ? digitsX.Length.CompareTo(digitsY.Length)
                        : string.CompareOrdinal(digitsX, digitsY);
                }
                else
                {
                    int startX = i, startY = j;
                    while (i < x.Length && !char.IsDigit(x[i])) { i++; }
                    while (j < y.Length && !char.IsDigit(y[j])) { j++; }
                    result = m_CompareInfo.Compare(x.Substring(startX, i - startX), y.Substring(startY, j - startY));
                }
                if (result != 0)
                {
                    return result;
                }
            }
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
