/*
 * Matches the whole input, anchored at both ends and ignoring case, against an identifier pattern;
 * the matching itself is done by the EscapedIdentRunner37 that the factory creates.
 */
using System;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages
{
    internal class EscapedIdentFactory37 : RegexRunnerFactory {
        protected override RegexRunner CreateInstance() {
            return new EscapedIdentRunner37();
        }
    }

    public class EscapedIdent : Regex {
        public EscapedIdent() {
            // There are two top-level alternatives: an optional '#' then a name, or "_." then a
            // name. Within a name, a '$' takes the next character with it, and a run of '^' may
            // end it.
            this.pattern = "^(\\#?([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*|_\\.([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*)$";
            this.roptions = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
            this.internalMatchTimeout = TimeSpan.FromTicks(-10000);
            this.factory = new EscapedIdentFactory37();
            // Seven numbered groups plus group 0 give capsize 8.
            this.capsize = 8;
            InitializeReferences();
        }

        public EscapedIdent(TimeSpan matchTimeout) : this() {
            ValidateMatchTimeout(matchTimeout);
            internalMatchTimeout = matchTimeout;
        }
    }
}
