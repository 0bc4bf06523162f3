/*
 * Builds a precompiled regular expression for `P#` pointer constants by setting the base `Regex`
 * protected fields directly, with a factory that supplies its match runner. The parameterless
 * constructor fills every field before `InitializeReferences`, and the timeout overload runs it
 * first and then replaces only the timeout.
 */
namespace Siemens.Welrator.PlcLanguages;

internal class InternationalPointer_ConstFactory58 : System.Text.RegularExpressions.RegexRunnerFactory {
    protected override System.Text.RegularExpressions.RegexRunner CreateInstance() => new InternationalPointer_ConstRunner58();
}

public class InternationalPointer_Const : System.Text.RegularExpressions.Regex {
    public InternationalPointer_Const() {
        // Accepts an optional `DB` number, an optional area and a `byte.bit` pair, or else an
        // identifier or quoted name after `P#`.
        pattern ="^P\\#(\\s*(DB\\s*(\\d(_?\\d)*)\\s*\\.)?\\s*(I|Q|M|DBX|DIX|L|P)?\\s*(?<UDec1>(\\d(_?\\d)*))\\.(?<UDec2>(\\d(_?\\d)*))|\\#?([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*|\\#?\"([^\"])*(\"|$|\\n))$";
        roptions = System.Text.RegularExpressions.RegexOptions.IgnoreCase|System.Text.RegularExpressions.RegexOptions.ExplicitCapture|System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace|System.Text.RegularExpressions.RegexOptions.CultureInvariant;
        // Minus 10000 ticks is minus one millisecond, the infinite-timeout value used by `Regex`.
        internalMatchTimeout = System.TimeSpan.FromTicks(-10000);
        factory = new InternationalPointer_ConstFactory58();
        capnames = new System.Collections.Hashtable();
        capnames.Add("0", 0);
        // `ExplicitCapture` means only the named groups capture, so they take numbers 1 and 2
        // after group 0.
        capnames.Add("UDec2", 2);
        capnames.Add("UDec1", 1);
        capslist = new string[] {
            "0",
            "UDec1",
            "UDec2"
        };
        capsize = 3;
        InitializeReferences();
    }

    public InternationalPointer_Const(System.TimeSpan matchTimeout) : this() {
        System.Text.RegularExpressions.Regex.ValidateMatchTimeout(matchTimeout);
        internalMatchTimeout = matchTimeout;
    }
}
