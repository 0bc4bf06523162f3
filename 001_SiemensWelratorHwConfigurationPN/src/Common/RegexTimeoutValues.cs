using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>How long a regular expression may run: a simple pattern 100 ms, a moderate one 500 ms (as the program's other parts give them).</summary>
    internal static class RegexTimeoutValues
    {
        public static readonly TimeSpan SimplePattern = TimeSpan.FromMilliseconds(100);
        public static readonly TimeSpan ModeratePattern = TimeSpan.FromMilliseconds(500);
    }
}
