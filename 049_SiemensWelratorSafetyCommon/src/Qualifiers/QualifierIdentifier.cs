using System.Linq;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Common.Qualifiers
{
    /// <summary>
    /// The debugger display of values and parameters of the coded trees (their DebuggerDisplay attributes call it):
    /// a value shows its qualifier identifiers joined by dots.
    /// </summary>
    internal static class QualifierIdentifier
    {
        public static string DebugConvertDisplay(object value)
        {
            if (value is IValue qualifiedValue && qualifiedValue.Qualifier != null)
            {
                return string.Join(".", qualifiedValue.Qualifier.Select(t => t.Identifier));
            }
            return value?.ToString() ?? "null";
        }
    }
}
