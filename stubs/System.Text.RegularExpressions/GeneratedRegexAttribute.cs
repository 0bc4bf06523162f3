// Stands in for the regular-expression source generator's attribute of newer .NET versions, which
// .NET Framework 4.8 lacks: it marks a partial method that returns the Regex of the given pattern.
// Here it only carries the pattern; the partial methods' bodies read it and build the Regex.
using System;

namespace System.Text.RegularExpressions
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public sealed class GeneratedRegexAttribute : Attribute
    {
        public GeneratedRegexAttribute(string pattern)
        {
            Pattern = pattern;
        }

        public string Pattern { get; }
    }
}
