/*
 * Recognizes a complete DATE_AND_LTIME literal with a regular expression; a separate runner type
 * does the matching work. The Regex subclass fills the protected Regex fields with the pattern,
 * the options, the group tables and the runner factory, and each match asks the factory for a
 * runner instance.
 */
using System;
using System.Collections;
using System.Resources;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages
{
  internal class DLT_Year_Month_Day__Hour_Minute_Second_Millisecond_NanosecondFactory49 : RegexRunnerFactory
  {
    /// <summary>
    /// Returns a new runner for each match operation the Regex base requests.
    /// </summary>
    protected override RegexRunner CreateInstance()
    {
      return (RegexRunner) new DLT_Year_Month_Day__Hour_Minute_Second_Millisecond_NanosecondRunner49();
    }
  }

  /// <summary>
  /// Für die Lexikalische Analyse von Konstanten des Elementartyps "DATE_AND_LTIME" wird ein regulärer Ausdruck verwendet.
  /// </summary>
  public class DLT_Year_Month_Day__Hour_Minute_Second_Millisecond_Nanosecond : Regex
  {
    public DLT_Year_Month_Day__Hour_Minute_Second_Millisecond_Nanosecond()
    {
      // IgnorePatternWhitespace makes the embedded line breaks and tabs insignificant. Each number
      // allows single underscores between digits, so "DTL#2008-10-25-08:12:34.567" matches with
      // Year "2008" and Nanosecond "567", while a field "1__0" fails.
      pattern = "^(?<DTL>D(TL|ATE_AND_LTIME))\\#\r\n\t\t\t\t\t                    (?<Year>\\d(_?\\d)*)\\-(?<Month>\\d(_?\\d)*)\\-(?<Day>\\d(_?\\d)*)\\-\r\n\t\t\t\t\t                    (?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Nanosecond>\\d(_?\\d)*))?$";
      roptions = RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
      // Minus one millisecond is the value Regex treats as an infinite timeout; it stays unless
      // the other constructor replaces it.
      internalMatchTimeout = TimeSpan.FromTicks(-10000L);
      factory = (RegexRunnerFactory) new DLT_Year_Month_Day__Hour_Minute_Second_Millisecond_NanosecondFactory49();
      // ExplicitCapture numbers only the named groups, so the table, the list order and capsize
      // all count group 0 plus eight names.
      capnames = new Hashtable();
      capnames.Add((object) "Month", (object) 3);
      capnames.Add((object) "DTL", (object) 1);
      capnames.Add((object) "Minute", (object) 6);
      capnames.Add((object) "Year", (object) 2);
      capnames.Add((object) "Second", (object) 7);
      capnames.Add((object) "Day", (object) 4);
      capnames.Add((object) "Hour", (object) 5);
      capnames.Add((object) "Nanosecond", (object) 8);
      capnames.Add((object) "0", (object) 0);
      capslist = new string[9]
      {
        "0",
        "DTL",
        "Year",
        "Month",
        "Day",
        "Hour",
        "Minute",
        "Second",
        "Nanosecond"
      };
      capsize = 9;
      InitializeReferences();
    }

    public DLT_Year_Month_Day__Hour_Minute_Second_Millisecond_Nanosecond(TimeSpan matchTimeout)
      : this()
    {
      // ValidateMatchTimeout throws ArgumentOutOfRangeException for a value Regex does not accept,
      // so only a valid timeout reaches the field.
      ValidateMatchTimeout(matchTimeout);
      internalMatchTimeout = matchTimeout;
    }
  }
}
