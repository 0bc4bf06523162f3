// Stands in for the host framework's object frame queries: a text put into a LIKE pattern of a query as itself, its
// wildcard characters (%, _) and brackets each enclosed in brackets.
using System.Text;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public static class QueryStringExtensions
    {
        public static string EscapeForLikeQuery(this string text)
        {
            if (text == null)
            {
                return null;
            }
            var escaped = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c == '%' || c == '_' || c == '[')
                {
                    escaped.Append('[').Append(c).Append(']');
                }
                else
                {
                    escaped.Append(c);
                }
            }
            return escaped.ToString();
        }
    }
}
