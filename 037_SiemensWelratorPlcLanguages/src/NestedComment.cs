/*
 * Finds one source comment: either a "(* ... *)" block that may contain nested blocks, or a "//"
 * line comment up to and including a newline or the end of text. The Regex subclass sets up the
 * pattern, the options and the group tables, and the factory hands out the runners that perform
 * the match.
 */
using System;
using System.Collections;
using System.Resources;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages
{
  internal class NestedCommentFactory50 : RegexRunnerFactory
  {
    protected override RegexRunner CreateInstance()
    {
      return (RegexRunner) new NestedCommentRunner50();
    }
  }

  public class NestedComment : Regex
  {
    public NestedComment()
    {
      // DEPTH is a balancing group: each inner "(*" pushes an empty capture and each "*)" pops
      // one. The atomic group stops retries among the three alternatives, and (?(DEPTH)(?!))
      // rejects the block while any push remains, so "(* a (* b *) c *)" matches as one
      // CommentBlock.
      pattern = "(?<CommentBlock>\\(\\*\r\n\t\t\t\t\t\t\t\t\t\t\t(?>\r\n\t\t\t\t\t\t\t\t\t\t\t\t(?<NESTED>([^(*]|\\*(?!\\))|\\((?!\\*)|(?<!\\*)\\))+)\r\n\t\t\t\t\t\t\t\t\t\t\t\t|\r\n\t\t\t\t\t\t\t\t\t\t\t\t\\(\\* (?<DEPTH>)\r\n\t\t\t\t\t\t\t\t\t\t\t\t|\r\n\t\t\t\t\t\t\t\t\t\t\t\t\\*\\) (?<-DEPTH>)\r\n\t\t\t\t\t\t\t\t\t\t\t)*\r\n\t\t\t\t\t\t\t\t\t\t\t(?(DEPTH)(?!))\r\n\t\t\t\t\t\t\t\t\t\t\t\\*\\)) |(?<LineComment>\\/\\/.*(\\n|$))";
      roptions = RegexOptions.ExplicitCapture | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
      internalMatchTimeout = TimeSpan.FromTicks(-10000L);
      factory = (RegexRunnerFactory) new NestedCommentFactory50();
      capnames = new Hashtable();
      capnames.Add((object) "0", (object) 0);
      // With ExplicitCapture only the four named groups and group 0 get numbers, which is why
      // capsize is 5.
      capnames.Add((object) "LineComment", (object) 4);
      capnames.Add((object) "NESTED", (object) 2);
      capnames.Add((object) "DEPTH", (object) 3);
      capnames.Add((object) "CommentBlock", (object) 1);
      capslist = new string[5]
      {
        "0",
        "CommentBlock",
        "NESTED",
        "DEPTH",
        "LineComment"
      };
      capsize = 5;
      InitializeReferences();
    }

    public NestedComment(TimeSpan matchTimeout)
      : this()
    {
      // An invalid timeout throws here, before the infinite default set by this() is replaced.
      ValidateMatchTimeout(matchTimeout);
      internalMatchTimeout = matchTimeout;
    }
  }
}
