// Stands in for the DevExpress control library (no registry serves it): the calculator editor's number
// text: the digits of a typed text in the form the calculator shows (one leading minus, one decimal
// separator, no needless leading zeros).
using System.Globalization;
using System.Text;
namespace DevExpress.XtraEditors.Controls
{
    public static class CalcDecorator
    {
        public static string GetRightStrDigit(string text)
        {
            string separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            StringBuilder result = new StringBuilder();
            bool negative = false, hasSeparator = false;
            for (int i = 0; i < (text ?? "").Length; i++)
            {
                char c = text[i];
                if (c == '-' && result.Length == 0 && !negative) negative = true;
                else if (char.IsDigit(c)) result.Append(c);
                else if (!hasSeparator && string.CompareOrdinal(text, i, separator, 0, separator.Length) == 0)
                {
                    if (result.Length == 0) result.Append('0');
                    result.Append(separator);
                    hasSeparator = true;
                    i += separator.Length - 1;
                }
            }
            while (result.Length > 1 && result[0] == '0' && char.IsDigit(result[1])) result.Remove(0, 1);
            return (negative ? "-" : "") + result;
        }
    }
}
