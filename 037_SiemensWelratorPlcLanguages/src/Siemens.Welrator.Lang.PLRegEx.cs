/*
 * Two Regex subclasses with fixed patterns: one captures the eight numbers of a build label by
 * name, the other matches line breaks; each takes an optional match timeout, else none.
 */
namespace Siemens.Welrator.PlcLanguages {
using System;
using System.Text.RegularExpressions;
public class VersionAssDescr: System.Text.RegularExpressions.Regex {
    private const string VersionPattern = "BuildLabel:\\s*(?<def>\\d+)_(?<ver1>\\d+)\\.(?<ver2>\\d+)\\.(?<ver3>\\d+)" +
        "\\.(?<ver4>\\d+)_(?<ver5>\\d+)\\.(?<ver6>\\d+)\\.(?<ver7>\\d+)";
    private const RegexOptions VersionOptions = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
    public VersionAssDescr() : base(VersionPattern, VersionOptions, System.Text.RegularExpressions.Regex.InfiniteMatchTimeout) {
    }
    public VersionAssDescr(System.TimeSpan matchTimeout) : base(VersionPattern, VersionOptions, matchTimeout) {
    }
}
public class NewLine: System.Text.RegularExpressions.Regex {
    /// <summary>
    /// Matches "\n" and "\r\n" but not a lone "\r".
    /// </summary>
    private const string NewLinePattern = "\\r*\\n";
    private const RegexOptions NewLineOptions = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
    public NewLine() : base(NewLinePattern, NewLineOptions, System.Text.RegularExpressions.Regex.InfiniteMatchTimeout) {
    }
    public NewLine(System.TimeSpan matchTimeout) : base(NewLinePattern, NewLineOptions, matchTimeout) {
    }
}
}
