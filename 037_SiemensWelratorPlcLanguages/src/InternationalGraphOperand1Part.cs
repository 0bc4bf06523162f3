/*
 * Checks one line of operand text against one case-insensitive regular expression and exposes its
 * parts as named groups. The accepted forms are a step reference, S_ALL, a bit address, an
 * assignment, a function call or binary operation on operands, a block reference, a timer, a
 * counter, or a bare identifier. The class derives from Regex and sets the base class's protected
 * fields itself: the pattern text, the options, a runner factory that does the matching, and two
 * tables tying group names to group numbers. The parameterless constructor does this and ends with
 * InitializeReferences; the timeout constructor runs it first and then stores a checked timeout.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// International: InternationalGraphOperand1Part
    /// </summary>
    public class InternationalGraphOperand1Part : Regex
    {
        /// <summary>
        /// Fills every base-class field that the Regex machinery reads before any match can run,
        /// and ends with InitializeReferences. No argument is taken and no pattern is parsed here.
        /// The base class relies on the factory for matching and on capnames, capslist and capsize
        /// for group lookup, so those four must describe the same set of groups.
        /// </summary>
        public InternationalGraphOperand1Part()
        {
            // Each alternative at the outer level is anchored by ^ and $, so a match covers the
            // whole input (apart from one final newline that $ also accepts) or nothing. They are
            // tried in this order: "S" plus a number, S_ALL, a bit address, then the statements
            // FirstOperand = SecondOperand, FirstOperand = Function(SecondOperand) and
            // FirstOperand = SecondOperand Function ThirdOperand, then a block reference, a timer,
            // a counter and a lone identifier. Every operand slot of a statement offers the same
            // list of addresses, literals and identifiers, repeated in place for each slot.
            pattern = "^S(\\s)*(?<StepNumber>(\\d(_?\\d)*))$|^S_ALL$|^(?<InternationalRangeBit>%?([IQML]|DIX|DBX))\\s*(?<Byte>(\\d(_?\\d)*))\\.(?<Bit>(\\d(_?\\d)*)(:P)?)$|" +
            "(^(?<FirstOperand>(?<InternationalRangeByte>%?([IQML]|PI|PQ|DB|DI)B)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|'.'|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<InternationalRangeWord>%?([IQML]|PI|PQ|DB|DI)W)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|(L\\#)?[+-]?(\\d(_?\\d)*)|(?<Date>D(?:ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*)|(?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?" +
            "|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<InternationalRangeDWord>%?([IQML]|PI|PQ|DI|DB)D)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|(L\\#)?[+-]?(\\d(_?\\d)*)|(?<Date>D(?:ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*)|([+-]?(\\d(_?\\d)*)\\.(\\d(_?\\d)*)|[+-]?(\\d(_?\\d)*))([eE][+-]?(\\d(_?\\d)*))?|(?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?" +
            "|(?<Tod>T(OD|IME_OF_DAY))\\#(?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\d)*))?|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<Ident>([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*))" +
            "(\\s*)=(\\s*)(?<SecondOperand>(?<InternationalRangeByte>%?([IQML]|PI|PQ|DB|DI)B)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|'.'|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<InternationalRangeWord>%?([IQML]|PI|PQ|DB|DI)W)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|(L\\#)?[+-]?(\\d(_?\\d)*)|(?<Date>D(?:ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*)|(?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?" +
            "|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<InternationalRangeDWord>%?([IQML]|PI|PQ|DI|DB)D)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|(L\\#)?[+-]?(\\d(_?\\d)*)|(?<Date>D(?:ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*)|([+-]?(\\d(_?\\d)*)\\.(\\d(_?\\d)*)|[+-]?(\\d(_?\\d)*))([eE][+-]?(\\d(_?\\d)*))?|(?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?" +
            "|(?<Tod>T(OD|IME_OF_DAY))\\#(?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\d)*))?|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<Ident>([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*))" +
            "$)|" +
            "(^(?<FirstOperand>(?<InternationalRangeByte>%?([IQML]|PI|PQ|DB|DI)B)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|'.'|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<InternationalRangeWord>%?([IQML]|PI|PQ|DB|DI)W)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|(L\\#)?[+-]?(\\d(_?\\d)*)|(?<Date>D(?:ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*)|(?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?" +
            "|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<InternationalRangeDWord>%?([IQML]|PI|PQ|DI|DB)D)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|(L\\#)?[+-]?(\\d(_?\\d)*)|(?<Date>D(?:ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*)|([+-]?(\\d(_?\\d)*)\\.(\\d(_?\\d)*)|[+-]?(\\d(_?\\d)*))([eE][+-]?(\\d(_?\\d)*))?|(?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?" +
            "|(?<Tod>T(OD|IME_OF_DAY))\\#(?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\d)*))?|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<Ident>([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*))" +
            "(\\s*)=(\\s*)(?<Function>BCD_TO_NUM|NUM_TO_BCD|INT_TO_BCD|INT_TO_DINT|DINT_TO_REAL|ROUND|TRUNC| \r\n" +
            "                                         ABS|SQR|SQRT|LN|EXP|SIN|ASIN|COS|ACOS|TAN|ATAN|NEG|NEGI|NEGD|NEGR|NOT|SWAP|RLDA|RRDA)(\\s*)\\((\\s*)" +
            "(?<SecondOperand>(?<InternationalRangeByte>%?([IQML]|PI|PQ|DB|DI)B)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|'.'|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<InternationalRangeWord>%?([IQML]|PI|PQ|DB|DI)W)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|(L\\#)?[+-]?(\\d(_?\\d)*)|(?<Date>D(?:ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*)|(?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?" +
            "|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<InternationalRangeDWord>%?([IQML]|PI|PQ|DI|DB)D)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|(L\\#)?[+-]?(\\d(_?\\d)*)|(?<Date>D(?:ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*)|([+-]?(\\d(_?\\d)*)\\.(\\d(_?\\d)*)|[+-]?(\\d(_?\\d)*))([eE][+-]?(\\d(_?\\d)*))?|(?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?" +
            "|(?<Tod>T(OD|IME_OF_DAY))\\#(?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\d)*))?|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<Ident>([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*))" +
            "(\\s*)\\)$)|" +
            "(^(?<FirstOperand>(?<InternationalRangeByte>%?([IQML]|PI|PQ|DB|DI)B)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|'.'|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<InternationalRangeWord>%?([IQML]|PI|PQ|DB|DI)W)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|(L\\#)?[+-]?(\\d(_?\\d)*)|(?<Date>D(?:ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*)|(?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?" +
            "|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<InternationalRangeDWord>%?([IQML]|PI|PQ|DI|DB)D)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|(L\\#)?[+-]?(\\d(_?\\d)*)|(?<Date>D(?:ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*)|([+-]?(\\d(_?\\d)*)\\.(\\d(_?\\d)*)|[+-]?(\\d(_?\\d)*))([eE][+-]?(\\d(_?\\d)*))?|(?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?" +
            "|(?<Tod>T(OD|IME_OF_DAY))\\#(?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\d)*))?|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<Ident>([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*))" +
            "(\\s*)=(\\s*)(?<SecondOperand>(?<InternationalRangeByte>%?([IQML]|PI|PQ|DB|DI)B)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|'.'|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<InternationalRangeWord>%?([IQML]|PI|PQ|DB|DI)W)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|(L\\#)?[+-]?(\\d(_?\\d)*)|(?<Date>D(?:ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*)|(?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?" +
            "|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<InternationalRangeDWord>%?([IQML]|PI|PQ|DI|DB)D)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|(L\\#)?[+-]?(\\d(_?\\d)*)|(?<Date>D(?:ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*)|([+-]?(\\d(_?\\d)*)\\.(\\d(_?\\d)*)|[+-]?(\\d(_?\\d)*))([eE][+-]?(\\d(_?\\d)*))?|(?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?" +
            "|(?<Tod>T(OD|IME_OF_DAY))\\#(?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\d)*))?|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<Ident>([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*))" +
            "(\\s*)(?<Function>\\+|\\+I|\\+D|\\+R|\\-|\\-I|\\-D|\\-R|\\*|\\*I|\\*D|\\*R|\\/|\\/I|\\/D|\\/R|MOD|AND|OR|XOR|SHL|SHR|SSR|ROL|ROR)(\\s*)" +
            "(?<ThirdOperand>(?<InternationalRangeByte>%?([IQML]|PI|PQ|DB|DI)B)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|'.'|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<InternationalRangeWord>%?([IQML]|PI|PQ|DB|DI)W)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|(L\\#)?[+-]?(\\d(_?\\d)*)|(?<Date>D(?:ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*)|(?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?" +
            "|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<InternationalRangeDWord>%?([IQML]|PI|PQ|DI|DB)D)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|(L\\#)?[+-]?(\\d(_?\\d)*)|(?<Date>D(?:ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*)|([+-]?(\\d(_?\\d)*)\\.(\\d(_?\\d)*)|[+-]?(\\d(_?\\d)*))([eE][+-]?(\\d(_?\\d)*))?|(?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n" +
            "\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?" +
            "|(?<Tod>T(OD|IME_OF_DAY))\\#(?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\d)*))?|((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)|(?<Ident>([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*))" +
            "$)|" +
            "^(?<CodeBlockAbs>%?(S?FC|S?FB|OB))\\s*(?<Num>(\\d(_?\\d)*))((\\s)*,(\\s)*(?<DBBlockAbs>%?(S?D(B|I)))\\s*(?<Num>(\\d(_?\\d)*)))?$|^(?<InternationalTimer>%?T)\\s*(?<Byte>(\\d(_?\\d)*))$|^(?<InternationalCounter>%?C)\\s*(?<Byte>(\\d(_?\\d)*))$|^(?<Ident>([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*)$";
            // IgnoreCase lets "s_all", "mw10" or "t#1h" match like their upper-case forms, and
            // CultureInvariant keeps that case folding the same under every culture, including the
            // Turkish one. The pattern text is written for IgnorePatternWhitespace: the line
            // breaks, tabs and stray spaces inside it (for example around TRUNC and ABS) are
            // skipped. As a result a space in the input can only be matched through \s, and every
            // literal # is escaped, because an unescaped # would open a comment in this mode.
            roptions = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.IgnorePatternWhitespace;
            // Minus 10000 ticks is minus one millisecond, the value of Regex.InfiniteMatchTimeout.
            // An instance built by the parameterless constructor therefore never times out,
            // however long the engine backtracks through the many optional groups. The other
            // constructor overwrites this field with a checked value.
            internalMatchTimeout = TimeSpan.FromTicks(-10000);
            // The base Regex class takes the runners that actually scan the input from this
            // factory rather than from the pattern string, so pattern serves as the text ToString
            // returns. Editing pattern alone does not change what matches; the factory, the
            // pattern and the group tables below have to change together.
            factory = new InternationalGraphOperand1PartFactory64();
            // Maps each group name to its number for lookups such as Groups["Byte"] and
            // GroupNumberFromName. Unnamed groups are listed under their own number written as a
            // decimal string, for instance "24" to 24, and named groups get numbers from 566
            // upward. Hashtable.Add throws ArgumentException on a repeated key, so registering a
            // name twice makes the constructor fail, while the order of the Add calls has no
            // effect.
            capnames = new Hashtable();
            // Unnamed groups are the plain parentheses of the pattern, numbered from 1 by the
            // position of their opening parenthesis, with the named groups numbered after them.
            // Adding or removing any plain parenthesis shifts every later number, which is why the
            // runner, this table and capslist must move together.
            capnames.Add("24", 24);
            capnames.Add("34", 34);
            capnames.Add("330", 330);
            capnames.Add("14", 14);
            capnames.Add("64", 64);
            capnames.Add("74", 74);
            capnames.Add("44", 44);
            capnames.Add("54", 54);
            capnames.Add("276", 276);
            capnames.Add("501", 501);
            // SecondOperand is the right side of a plain assignment, the argument inside a call's
            // parentheses, or the left input of a binary operation, depending on which statement
            // branch matched. It is unsuccessful for the address, block, timer, counter and
            // identifier branches. For "MW10 = MW12" it captures "MW12".
            capnames.Add("SecondOperand", 598);
            capnames.Add("29", 29);
            capnames.Add("272", 272);
            capnames.Add("472", 472);
            capnames.Add("520", 520);
            capnames.Add("238", 238);
            capnames.Add("239", 239);
            capnames.Add("DBBlockAbs", 603);
            capnames.Add("506", 506);
            capnames.Add("529", 529);
            capnames.Add("230", 230);
            capnames.Add("231", 231);
            capnames.Add("232", 232);
            capnames.Add("233", 233);
            capnames.Add("234", 234);
            capnames.Add("235", 235);
            capnames.Add("63", 63);
            capnames.Add("237", 237);
            capnames.Add("373", 373);
            capnames.Add("88", 88);
            capnames.Add("98", 98);
            // InternationalRangeBit holds the area of a bit address: I, Q, M, L, DIX or DBX, each
            // with an optional %. The branch then needs a byte number, a dot and a bit number, so
            // "M10.3" gives InternationalRangeBit "M", Byte "10" and Bit "3". "M10" without a dot
            // cannot take this branch and falls through to the identifier branch, where it matches
            // as an Ident.
            capnames.Add("InternationalRangeBit", 567);
            capnames.Add("28", 28);
            capnames.Add("38", 38);
            capnames.Add("486", 486);
            capnames.Add("18", 18);
            capnames.Add("68", 68);
            capnames.Add("78", 78);
            capnames.Add("48", 48);
            capnames.Add("58", 58);
            capnames.Add("487", 487);
            capnames.Add("365", 365);
            capnames.Add("411", 411);
            capnames.Add("133", 133);
            capnames.Add("132", 132);
            capnames.Add("131", 131);
            capnames.Add("130", 130);
            capnames.Add("137", 137);
            capnames.Add("136", 136);
            capnames.Add("135", 135);
            capnames.Add("134", 134);
            capnames.Add("565", 565);
            capnames.Add("498", 498);
            capnames.Add("499", 499);
            capnames.Add("496", 496);
            capnames.Add("497", 497);
            capnames.Add("368", 368);
            capnames.Add("495", 495);
            capnames.Add("492", 492);
            capnames.Add("493", 493);
            capnames.Add("490", 490);
            capnames.Add("491", 491);
            capnames.Add("220", 220);
            capnames.Add("428", 428);
            capnames.Add("429", 429);
            capnames.Add("426", 426);
            capnames.Add("427", 427);
            capnames.Add("424", 424);
            capnames.Add("425", 425);
            capnames.Add("422", 422);
            capnames.Add("423", 423);
            // Hour, Minute, Second and the optional Millisecond come from a time-of-day literal
            // opened by TOD# or TIME_OF_DAY#, written as three colon-separated digit runs with an
            // optional fraction. In "X = TOD#8:30:0.5" they are "8", "30", "0" and "5". Digit runs
            // of any length are accepted; value limits are left to whoever reads the groups.
            capnames.Add("Hour", 593);
            capnames.Add("421", 421);
            capnames.Add("56", 56);
            capnames.Add("80", 80);
            capnames.Add("90", 90);
            capnames.Add("479", 479);
            capnames.Add("476", 476);
            capnames.Add("300", 300);
            capnames.Add("474", 474);
            capnames.Add("20", 20);
            capnames.Add("30", 30);
            capnames.Add("341", 341);
            capnames.Add("10", 10);
            capnames.Add("60", 60);
            capnames.Add("70", 70);
            capnames.Add("40", 40);
            capnames.Add("50", 50);
            capnames.Add("85", 85);
            capnames.Add("95", 95);
            capnames.Add("25", 25);
            capnames.Add("35", 35);
            capnames.Add("15", 15);
            capnames.Add("65", 65);
            capnames.Add("75", 75);
            capnames.Add("45", 45);
            capnames.Add("55", 55);
            // Num collects the block number and also the data-block number when a ", DB n" or ",
            // DI n" part follows, both under this one name. For "FB 10, DB 20",
            // Groups["Num"].Captures holds "10" then "20" and Groups["Num"].Value is "20", the
            // last capture, so the code block number has to be read from Captures[0].
            capnames.Add("Num", 602);
            // Bit is the part after the dot of a bit address and includes the optional ":P"
            // suffix. So "I1.2:P" gives Bit "2:P" while Byte stays "1", and converting Bit to a
            // number requires removing that suffix first.
            capnames.Add("Bit", 569);
            capnames.Add("376", 376);
            capnames.Add("549", 549);
            capnames.Add("544", 544);
            capnames.Add("528", 528);
            capnames.Add("480", 480);
            capnames.Add("488", 488);
            capnames.Add("438", 438);
            // Sign is the optional + or - right after the # of a duration literal (T#, TIME#, S5T#
            // or S5TIME#). The lookahead just before it requires a number followed by a unit to
            // come next, so "T#" alone, or "T#5" without a unit, is not taken as a duration.
            capnames.Add("Sign", 580);
            capnames.Add("512", 512);
            capnames.Add("363", 363);
            capnames.Add("482", 482);
            capnames.Add("13", 13);
            capnames.Add("420", 420);
            capnames.Add("Second", 595);
            // Year, Month and Day come from a D# or DATE# literal followed by three digit runs
            // joined by hyphens, with no fixed digit count. These groups can only succeed inside a
            // statement, because no outer branch accepts a bare literal.
            capnames.Add("Year", 576);
            capnames.Add("519", 519);
            capnames.Add("Millisecond", 596);
            capnames.Add("546", 546);
            capnames.Add("310", 310);
            capnames.Add("538", 538);
            capnames.Add("524", 524);
            capnames.Add("536", 536);
            capnames.Add("449", 449);
            capnames.Add("534", 534);
            capnames.Add("533", 533);
            capnames.Add("532", 532);
            capnames.Add("531", 531);
            capnames.Add("530", 530);
            capnames.Add("397", 397);
            capnames.Add("331", 331);
            capnames.Add("275", 275);
            capnames.Add("552", 552);
            capnames.Add("277", 277);
            capnames.Add("308", 308);
            capnames.Add("555", 555);
            // Function is the operator of a statement. In the call form it is a name from the
            // fixed list (BCD_TO_NUM, ROUND, SQRT, SWAP and the rest) followed by a parenthesised
            // SecondOperand. In the binary form it is a symbol such as +, -I, *D or /R, or a word
            // such as MOD, AND, SHL or ROR, between SecondOperand and ThirdOperand. In "MW10 =
            // MW12 +I MW14" the plain + is tried first but leaves " MW14" unmatched before $, so
            // the engine backtracks until Function is "+I".
            capnames.Add("Function", 599);
            capnames.Add("274", 274);
            capnames.Add("320", 320);
            capnames.Add("439", 439);
            capnames.Add("436", 436);
            capnames.Add("437", 437);
            capnames.Add("434", 434);
            capnames.Add("435", 435);
            capnames.Add("432", 432);
            capnames.Add("433", 433);
            capnames.Add("430", 430);
            capnames.Add("431", 431);
            capnames.Add("81", 81);
            capnames.Add("91", 91);
            capnames.Add("521", 521);
            capnames.Add("21", 21);
            capnames.Add("31", 31);
            capnames.Add("8", 8);
            capnames.Add("9", 9);
            capnames.Add("61", 61);
            capnames.Add("71", 71);
            capnames.Add("41", 41);
            capnames.Add("51", 51);
            capnames.Add("2", 2);
            capnames.Add("3", 3);
            // Group 0 stands for the entire match, so after a successful match Groups[0].Value is
            // the whole input, less any final newline.
            capnames.Add("0", 0);
            capnames.Add("1", 1);
            capnames.Add("6", 6);
            capnames.Add("7", 7);
            capnames.Add("4", 4);
            capnames.Add("5", 5);
            capnames.Add("DFrac", 582);
            capnames.Add("484", 484);
            capnames.Add("511", 511);
            capnames.Add("542", 542);
            capnames.Add("362", 362);
            capnames.Add("483", 483);
            capnames.Add("527", 527);
            capnames.Add("553", 553);
            capnames.Add("564", 564);
            capnames.Add("196", 196);
            capnames.Add("560", 560);
            // InternationalRangeDWord is a double-word area: I, Q, M, L, PI, PQ, DI or DB followed
            // by D, with an optional %, as in "MD4" or "%DBD8". The byte, word and double-word
            // forms share the Byte group for the number, so the area group that succeeded is what
            // tells the access width.
            capnames.Add("InternationalRangeDWord", 591);
            capnames.Add("551", 551);
            capnames.Add("563", 563);
            capnames.Add("22", 22);
            capnames.Add("334", 334);
            capnames.Add("349", 349);
            capnames.Add("348", 348);
            capnames.Add("333", 333);
            capnames.Add("335", 335);
            capnames.Add("540", 540);
            capnames.Add("513", 513);
            // MSFrac, like DFrac, HFrac, MFrac and SFrac, holds the digits after a dot within one
            // duration slot. So "T#1.5H" gives Hours "1" and HFrac "5", and the fraction digits
            // are captured as written, with no scaling.
            capnames.Add("MSFrac", 590);
            capnames.Add("340", 340);
            capnames.Add("343", 343);
            capnames.Add("342", 342);
            capnames.Add("345", 345);
            capnames.Add("344", 344);
            capnames.Add("347", 347);
            capnames.Add("346", 346);
            capnames.Add("535", 535);
            capnames.Add("302", 302);
            capnames.Add("525", 525);
            capnames.Add("273", 273);
            capnames.Add("Date", 575);
            capnames.Add("510", 510);
            capnames.Add("173", 173);
            capnames.Add("17", 17);
            capnames.Add("248", 248);
            capnames.Add("249", 249);
            capnames.Add("477", 477);
            capnames.Add("523", 523);
            capnames.Add("473", 473);
            capnames.Add("240", 240);
            capnames.Add("241", 241);
            capnames.Add("242", 242);
            capnames.Add("243", 243);
            capnames.Add("244", 244);
            capnames.Add("245", 245);
            capnames.Add("246", 246);
            capnames.Add("247", 247);
            capnames.Add("53", 53);
            capnames.Add("389", 389);
            capnames.Add("388", 388);
            capnames.Add("526", 526);
            capnames.Add("503", 503);
            capnames.Add("543", 543);
            capnames.Add("11", 11);
            capnames.Add("380", 380);
            capnames.Add("383", 383);
            capnames.Add("382", 382);
            capnames.Add("385", 385);
            capnames.Add("149", 149);
            capnames.Add("148", 148);
            capnames.Add("386", 386);
            capnames.Add("86", 86);
            capnames.Add("96", 96);
            capnames.Add("143", 143);
            capnames.Add("142", 142);
            capnames.Add("141", 141);
            capnames.Add("26", 26);
            capnames.Add("147", 147);
            capnames.Add("146", 146);
            capnames.Add("145", 145);
            capnames.Add("66", 66);
            capnames.Add("76", 76);
            capnames.Add("46", 46);
            // InternationalRangeWord is the word area, the same prefixes followed by W, as in
            // "MW10" or "PIW256". Inside an operand the byte form is tried first, but because each
            // form needs its own final letter, B or W, one address never fits both.
            capnames.Add("InternationalRangeWord", 574);
            capnames.Add("99", 99);
            capnames.Add("288", 288);
            capnames.Add("289", 289);
            capnames.Add("396", 396);
            capnames.Add("384", 384);
            capnames.Add("359", 359);
            capnames.Add("280", 280);
            capnames.Add("281", 281);
            capnames.Add("282", 282);
            capnames.Add("32", 32);
            capnames.Add("284", 284);
            capnames.Add("144", 144);
            capnames.Add("286", 286);
            capnames.Add("287", 287);
            // HexType is the optional BYTE#, B#, WORD#, W#, DWORD# or DW# prefix, and it can only
            // succeed when the 16# held by SixteenHash follows it directly.
            capnames.Add("HexType", 572);
            capnames.Add("236", 236);
            capnames.Add("309", 309);
            capnames.Add("36", 36);
            capnames.Add("189", 189);
            capnames.Add("188", 188);
            capnames.Add("305", 305);
            capnames.Add("301", 301);
            capnames.Add("16", 16);
            capnames.Add("303", 303);
            capnames.Add("183", 183);
            capnames.Add("182", 182);
            capnames.Add("181", 181);
            capnames.Add("180", 180);
            capnames.Add("187", 187);
            capnames.Add("186", 186);
            capnames.Add("185", 185);
            capnames.Add("184", 184);
            capnames.Add("351", 351);
            capnames.Add("350", 350);
            capnames.Add("353", 353);
            capnames.Add("140", 140);
            capnames.Add("355", 355);
            capnames.Add("354", 354);
            capnames.Add("357", 357);
            capnames.Add("356", 356);
            capnames.Add("208", 208);
            capnames.Add("209", 209);
            capnames.Add("138", 138);
            capnames.Add("200", 200);
            capnames.Add("201", 201);
            capnames.Add("202", 202);
            capnames.Add("203", 203);
            capnames.Add("204", 204);
            capnames.Add("205", 205);
            capnames.Add("206", 206);
            capnames.Add("207", 207);
            capnames.Add("259", 259);
            capnames.Add("89", 89);
            capnames.Add("250", 250);
            capnames.Add("251", 251);
            capnames.Add("252", 252);
            capnames.Add("253", 253);
            capnames.Add("254", 254);
            capnames.Add("255", 255);
            capnames.Add("256", 256);
            capnames.Add("257", 257);
            capnames.Add("19", 19);
            capnames.Add("69", 69);
            capnames.Add("79", 79);
            capnames.Add("109", 109);
            capnames.Add("108", 108);
            capnames.Add("82", 82);
            capnames.Add("92", 92);
            capnames.Add("103", 103);
            capnames.Add("102", 102);
            capnames.Add("101", 101);
            capnames.Add("100", 100);
            capnames.Add("107", 107);
            capnames.Add("106", 106);
            capnames.Add("105", 105);
            capnames.Add("104", 104);
            capnames.Add("72", 72);
            capnames.Add("42", 42);
            capnames.Add("52", 52);
            capnames.Add("87", 87);
            capnames.Add("SixteenHash", 573);
            capnames.Add("547", 547);
            capnames.Add("153", 153);
            capnames.Add("152", 152);
            capnames.Add("151", 151);
            capnames.Add("150", 150);
            capnames.Add("157", 157);
            capnames.Add("156", 156);
            capnames.Add("155", 155);
            capnames.Add("154", 154);
            capnames.Add("77", 77);
            capnames.Add("47", 47);
            capnames.Add("57", 57);
            capnames.Add("332", 332);
            capnames.Add("514", 514);
            capnames.Add("505", 505);
            capnames.Add("304", 304);
            capnames.Add("500", 500);
            capnames.Add("468", 468);
            capnames.Add("448", 448);
            capnames.Add("67", 67);
            capnames.Add("446", 446);
            capnames.Add("447", 447);
            // Milleseconds is the last duration slot. Tracing "X = T#500MS": the lookahead reads
            // 500, where M(?!S) refuses because S follows and the MS choice accepts. The Days,
            // Hours, Minutes and Seconds slots then each read 500 and drop out on the wrong unit
            // letter, and Milleseconds captures "500".
            capnames.Add("Milleseconds", 589);
            capnames.Add("445", 445);
            capnames.Add("442", 442);
            capnames.Add("443", 443);
            capnames.Add("440", 440);
            capnames.Add("441", 441);
            capnames.Add("97", 97);
            capnames.Add("545", 545);
            capnames.Add("319", 319);
            capnames.Add("318", 318);
            capnames.Add("537", 537);
            capnames.Add("516", 516);
            capnames.Add("311", 311);
            capnames.Add("23", 23);
            capnames.Add("313", 313);
            capnames.Add("312", 312);
            capnames.Add("315", 315);
            capnames.Add("314", 314);
            capnames.Add("317", 317);
            capnames.Add("316", 316);
            capnames.Add("327", 327);
            // Hours, like Days, Minutes and Seconds, is one optional slot in the fixed order D, H,
            // M, S, MS. Each slot is a digit run, an optional fraction, the unit letter and an
            // optional underscore. "T#1H_30M" gives Hours "1" and Minutes "30", whereas "T#30M1H"
            // fails because after the M slot the pattern has no H slot left to read "1H".
            capnames.Add("Hours", 583);
            capnames.Add("27", 27);
            // Ident accepts a name whose first character is not a digit, whitespace or ASCII
            // punctuation, so "Motor1" and "Valve_2" qualify and "1A" does not. A $ with the
            // character after it counts as one character, and a leading underscore may be followed
            // by a digit, so "_1" qualifies. Later characters may each be preceded by a single
            // underscore, so "A__B" and "A_" fail, and any number of trailing ^ marks is allowed.
            capnames.Add("Ident", 597);
            capnames.Add("218", 218);
            capnames.Add("219", 219);
            capnames.Add("412", 412);
            capnames.Add("367", 367);
            capnames.Add("489", 489);
            capnames.Add("210", 210);
            capnames.Add("211", 211);
            capnames.Add("212", 212);
            capnames.Add("213", 213);
            capnames.Add("214", 214);
            capnames.Add("215", 215);
            capnames.Add("216", 216);
            capnames.Add("217", 217);
            capnames.Add("387", 387);
            capnames.Add("481", 481);
            capnames.Add("518", 518);
            capnames.Add("352", 352);
            capnames.Add("337", 337);
            capnames.Add("12", 12);
            capnames.Add("378", 378);
            capnames.Add("119", 119);
            capnames.Add("118", 118);
            capnames.Add("83", 83);
            capnames.Add("93", 93);
            capnames.Add("507", 507);
            capnames.Add("113", 113);
            capnames.Add("112", 112);
            capnames.Add("111", 111);
            capnames.Add("110", 110);
            capnames.Add("117", 117);
            capnames.Add("116", 116);
            capnames.Add("115", 115);
            capnames.Add("114", 114);
            capnames.Add("73", 73);
            capnames.Add("43", 43);
            capnames.Add("Minute", 594);
            capnames.Add("307", 307);
            capnames.Add("559", 559);
            capnames.Add("558", 558);
            capnames.Add("557", 557);
            capnames.Add("556", 556);
            capnames.Add("49", 49);
            capnames.Add("554", 554);
            capnames.Add("375", 375);
            capnames.Add("471", 471);
            capnames.Add("504", 504);
            capnames.Add("550", 550);
            capnames.Add("478", 478);
            capnames.Add("408", 408);
            capnames.Add("409", 409);
            capnames.Add("406", 406);
            capnames.Add("407", 407);
            capnames.Add("404", 404);
            capnames.Add("405", 405);
            capnames.Add("402", 402);
            capnames.Add("403", 403);
            capnames.Add("400", 400);
            capnames.Add("401", 401);
            capnames.Add("539", 539);
            capnames.Add("33", 33);
            capnames.Add("Minutes", 585);
            capnames.Add("458", 458);
            capnames.Add("459", 459);
            capnames.Add("456", 456);
            capnames.Add("457", 457);
            capnames.Add("454", 454);
            capnames.Add("455", 455);
            capnames.Add("452", 452);
            capnames.Add("453", 453);
            capnames.Add("450", 450);
            capnames.Add("451", 451);
            capnames.Add("369", 369);
            capnames.Add("37", 37);
            capnames.Add("366", 366);
            // Tod holds the keyword TOD or TIME_OF_DAY. Because the duration alternatives come
            // earlier, "TIME_OF_DAY#" is offered to them first. There, T(?:IME)? leaves "_" or "I"
            // where a # is required and fails, so the engine moves on to this alternative.
            capnames.Add("Tod", 592);
            capnames.Add("413", 413);
            capnames.Add("361", 361);
            capnames.Add("360", 360);
            capnames.Add("SFrac", 588);
            capnames.Add("283", 283);
            capnames.Add("39", 39);
            capnames.Add("364", 364);
            capnames.Add("358", 358);
            // CodeBlockAbs is the block type of a block reference: FC, FB, SFC, SFB or OB, each
            // with an optional %. DBBlockAbs is the optional DB, DI, SDB or SDI after a comma.
            // Whitespace may sit between type and number and around the comma, as in "%FB 10 , %DI
            // 3".
            capnames.Add("CodeBlockAbs", 601);
            // Byte is shared by every address form (bit, byte, word, double word, timer and
            // counter) and is a digit run \d(_?\d)*, so single underscores may separate digits, as
            // in "1_024", but a doubled or trailing underscore breaks the match. In the byte, word
            // and double-word forms an optional ":P" is part of Byte. Each address operand in a
            // statement adds a capture, so for "MW10 = MW12 +I MW14" Groups["Byte"].Value is "14"
            // and Captures holds "10", "12" and "14" in that order.
            capnames.Add("Byte", 568);
            capnames.Add("562", 562);
            capnames.Add("494", 494);
            capnames.Add("159", 159);
            capnames.Add("62", 62);
            capnames.Add("268", 268);
            capnames.Add("269", 269);
            // StepNumber comes only from the first branch: "S", optional whitespace and a digit
            // run, as in "S 12" or "s7". Because that branch is tried before the identifier
            // branch, "S12" is reported as a step, never as an Ident, while "S_ALL" goes to its
            // own branch, which captures no group.
            capnames.Add("StepNumber", 566);
            capnames.Add("260", 260);
            capnames.Add("261", 261);
            capnames.Add("262", 262);
            capnames.Add("263", 263);
            // FirstOperand is the part before "=" in every statement form and uses the same
            // operand alternatives, in the same order, as the right side. The statement branches
            // are tried in turn, so "A = ROUND(B)" first fails the plain assignment, where
            // SecondOperand stops at "ROUND" before "(". It then matches the call branch with
            // Function "ROUND" and SecondOperand "B".
            capnames.Add("FirstOperand", 570);
            capnames.Add("265", 265);
            capnames.Add("266", 266);
            capnames.Add("267", 267);
            capnames.Add("Month", 577);
            capnames.Add("InternationalRangeByte", 571);
            capnames.Add("306", 306);
            capnames.Add("59", 59);
            capnames.Add("509", 509);
            capnames.Add("374", 374);
            capnames.Add("169", 169);
            capnames.Add("168", 168);
            capnames.Add("508", 508);
            capnames.Add("475", 475);
            capnames.Add("470", 470);
            capnames.Add("517", 517);
            capnames.Add("163", 163);
            capnames.Add("162", 162);
            capnames.Add("161", 161);
            capnames.Add("160", 160);
            capnames.Add("167", 167);
            capnames.Add("166", 166);
            capnames.Add("165", 165);
            capnames.Add("164", 164);
            capnames.Add("502", 502);
            capnames.Add("HFrac", 584);
            // InternationalCounter is the C or %C of a counter reference, with its number in Byte,
            // as in "C 3" or "%C3". Like the timer form it takes no ":P", so "C3:P" matches no
            // branch.
            capnames.Add("InternationalCounter", 605);
            capnames.Add("522", 522);
            capnames.Add("444", 444);
            capnames.Add("399", 399);
            capnames.Add("379", 379);
            capnames.Add("418", 418);
            capnames.Add("419", 419);
            capnames.Add("416", 416);
            capnames.Add("417", 417);
            capnames.Add("414", 414);
            capnames.Add("415", 415);
            capnames.Add("391", 391);
            capnames.Add("390", 390);
            capnames.Add("393", 393);
            capnames.Add("392", 392);
            capnames.Add("395", 395);
            capnames.Add("394", 394);
            capnames.Add("381", 381);
            capnames.Add("329", 329);
            capnames.Add("328", 328);
            capnames.Add("410", 410);
            capnames.Add("321", 321);
            capnames.Add("296", 296);
            capnames.Add("323", 323);
            capnames.Add("322", 322);
            capnames.Add("325", 325);
            capnames.Add("324", 324);
            capnames.Add("158", 158);
            capnames.Add("326", 326);
            capnames.Add("139", 139);
            capnames.Add("298", 298);
            capnames.Add("299", 299);
            capnames.Add("371", 371);
            capnames.Add("370", 370);
            capnames.Add("290", 290);
            capnames.Add("291", 291);
            capnames.Add("292", 292);
            capnames.Add("293", 293);
            capnames.Add("294", 294);
            capnames.Add("295", 295);
            capnames.Add("Seconds", 587);
            capnames.Add("228", 228);
            capnames.Add("229", 229);
            capnames.Add("398", 398);
            capnames.Add("338", 338);
            capnames.Add("S5Time", 579);
            capnames.Add("221", 221);
            capnames.Add("222", 222);
            capnames.Add("223", 223);
            capnames.Add("224", 224);
            capnames.Add("225", 225);
            capnames.Add("226", 226);
            capnames.Add("227", 227);
            capnames.Add("279", 279);
            capnames.Add("199", 199);
            capnames.Add("198", 198);
            capnames.Add("270", 270);
            capnames.Add("271", 271);
            capnames.Add("193", 193);
            capnames.Add("192", 192);
            capnames.Add("191", 191);
            capnames.Add("190", 190);
            capnames.Add("197", 197);
            capnames.Add("MFrac", 586);
            capnames.Add("195", 195);
            capnames.Add("194", 194);
            capnames.Add("129", 129);
            capnames.Add("128", 128);
            capnames.Add("515", 515);
            capnames.Add("123", 123);
            capnames.Add("122", 122);
            capnames.Add("121", 121);
            capnames.Add("120", 120);
            capnames.Add("127", 127);
            capnames.Add("126", 126);
            capnames.Add("125", 125);
            capnames.Add("124", 124);
            capnames.Add("179", 179);
            capnames.Add("178", 178);
            capnames.Add("485", 485);
            // Days is the first duration slot. S5T# and S5TIME# use the same slots as T#, so
            // "S5T#2D" gives S5Time "S5T" and Days "2".
            capnames.Add("Days", 581);
            capnames.Add("172", 172);
            capnames.Add("171", 171);
            capnames.Add("170", 170);
            capnames.Add("177", 177);
            capnames.Add("176", 176);
            capnames.Add("175", 175);
            capnames.Add("174", 174);
            // InternationalTimer is the T or %T of a timer reference, with its number in Byte.
            // "T5" matches here rather than as an identifier because branches are tried left to
            // right and this one comes before Ident; under IgnoreCase "t5" behaves the same.
            capnames.Add("InternationalTimer", 604);
            capnames.Add("278", 278);
            capnames.Add("377", 377);
            capnames.Add("264", 264);
            capnames.Add("285", 285);
            capnames.Add("372", 372);
            capnames.Add("548", 548);
            capnames.Add("Day", 578);
            capnames.Add("561", 561);
            capnames.Add("297", 297);
            capnames.Add("258", 258);
            capnames.Add("469", 469);
            capnames.Add("466", 466);
            capnames.Add("467", 467);
            capnames.Add("464", 464);
            capnames.Add("465", 465);
            capnames.Add("462", 462);
            capnames.Add("463", 463);
            capnames.Add("460", 460);
            capnames.Add("461", 461);
            // ThirdOperand is the right input of the binary form and succeeds only when that
            // branch matched. When it is an address, its number is the last capture of Byte.
            capnames.Add("ThirdOperand", 600);
            capnames.Add("339", 339);
            capnames.Add("84", 84);
            capnames.Add("94", 94);
            capnames.Add("541", 541);
            capnames.Add("336", 336);
            // capslist is the reverse table, indexed by group number. Entries 0 to 565 repeat the
            // number as text, and entries 566 to 605 are the names in the order their groups first
            // appear in the pattern. So capslist[568] is "Byte", just as capnames maps "Byte" to
            // 568. GroupNameFromNumber and GetGroupNames read it, so a change to either table
            // needs the same change in the other.
            capslist = new string[] {
                   "0",
                   "1",
                   "2",
                   "3",
                   "4",
                   "5",
                   "6",
                   "7",
                   "8",
                   "9",
                   "10",
                   "11",
                   "12",
                   "13",
                   "14",
                   "15",
                   "16",
                   "17",
                   "18",
                   "19",
                   "20",
                   "21",
                   "22",
                   "23",
                   "24",
                   "25",
                   "26",
                   "27",
                   "28",
                   "29",
                   "30",
                   "31",
                   "32",
                   "33",
                   "34",
                   "35",
                   "36",
                   "37",
                   "38",
                   "39",
                   "40",
                   "41",
                   "42",
                   "43",
                   "44",
                   "45",
                   "46",
                   "47",
                   "48",
                   "49",
                   "50",
                   "51",
                   "52",
                   "53",
                   "54",
                   "55",
                   "56",
                   "57",
                   "58",
                   "59",
                   "60",
                   "61",
                   "62",
                   "63",
                   "64",
                   "65",
                   "66",
                   "67",
                   "68",
                   "69",
                   "70",
                   "71",
                   "72",
                   "73",
                   "74",
                   "75",
                   "76",
                   "77",
                   "78",
                   "79",
                   "80",
                   "81",
                   "82",
                   "83",
                   "84",
                   "85",
                   "86",
                   "87",
                   "88",
                   "89",
                   "90",
                   "91",
                   "92",
                   "93",
                   "94",
                   "95",
                   "96",
                   "97",
                   "98",
                   "99",
                   "100",
                   "101",
                   "102",
                   "103",
                   "104",
                   "105",
                   "106",
                   "107",
                   "108",
                   "109",
                   "110",
                   "111",
                   "112",
                   "113",
                   "114",
                   "115",
                   "116",
                   "117",
                   "118",
                   "119",
                   "120",
                   "121",
                   "122",
                   "123",
                   "124",
                   "125",
                   "126",
                   "127",
                   "128",
                   "129",
                   "130",
                   "131",
                   "132",
                   "133",
                   "134",
                   "135",
                   "136",
                   "137",
                   "138",
                   "139",
                   "140",
                   "141",
                   "142",
                   "143",
                   "144",
                   "145",
                   "146",
                   "147",
                   "148",
                   "149",
                   "150",
                   "151",
                   "152",
                   "153",
                   "154",
                   "155",
                   "156",
                   "157",
                   "158",
                   "159",
                   "160",
                   "161",
                   "162",
                   "163",
                   "164",
                   "165",
                   "166",
                   "167",
                   "168",
                   "169",
                   "170",
                   "171",
                   "172",
                   "173",
                   "174",
                   "175",
                   "176",
                   "177",
                   "178",
                   "179",
                   "180",
                   "181",
                   "182",
                   "183",
                   "184",
                   "185",
                   "186",
                   "187",
                   "188",
                   "189",
                   "190",
                   "191",
                   "192",
                   "193",
                   "194",
                   "195",
                   "196",
                   "197",
                   "198",
                   "199",
                   "200",
                   "201",
                   "202",
                   "203",
                   "204",
                   "205",
                   "206",
                   "207",
                   "208",
                   "209",
                   "210",
                   "211",
                   "212",
                   "213",
                   "214",
                   "215",
                   "216",
                   "217",
                   "218",
                   "219",
                   "220",
                   "221",
                   "222",
                   "223",
                   "224",
                   "225",
                   "226",
                   "227",
                   "228",
                   "229",
                   "230",
                   "231",
                   "232",
                   "233",
                   "234",
                   "235",
                   "236",
                   "237",
                   "238",
                   "239",
                   "240",
                   "241",
                   "242",
                   "243",
                   "244",
                   "245",
                   "246",
                   "247",
                   "248",
                   "249",
                   "250",
                   "251",
                   "252",
                   "253",
                   "254",
                   "255",
                   "256",
                   "257",
                   "258",
                   "259",
                   "260",
                   "261",
                   "262",
                   "263",
                   "264",
                   "265",
                   "266",
                   "267",
                   "268",
                   "269",
                   "270",
                   "271",
                   "272",
                   "273",
                   "274",
                   "275",
                   "276",
                   "277",
                   "278",
                   "279",
                   "280",
                   "281",
                   "282",
                   "283",
                   "284",
                   "285",
                   "286",
                   "287",
                   "288",
                   "289",
                   "290",
                   "291",
                   "292",
                   "293",
                   "294",
                   "295",
                   "296",
                   "297",
                   "298",
                   "299",
                   "300",
                   "301",
                   "302",
                   "303",
                   "304",
                   "305",
                   "306",
                   "307",
                   "308",
                   "309",
                   "310",
                   "311",
                   "312",
                   "313",
                   "314",
                   "315",
                   "316",
                   "317",
                   "318",
                   "319",
                   "320",
                   "321",
                   "322",
                   "323",
                   "324",
                   "325",
                   "326",
                   "327",
                   "328",
                   "329",
                   "330",
                   "331",
                   "332",
                   "333",
                   "334",
                   "335",
                   "336",
                   "337",
                   "338",
                   "339",
                   "340",
                   "341",
                   "342",
                   "343",
                   "344",
                   "345",
                   "346",
                   "347",
                   "348",
                   "349",
                   "350",
                   "351",
                   "352",
                   "353",
                   "354",
                   "355",
                   "356",
                   "357",
                   "358",
                   "359",
                   "360",
                   "361",
                   "362",
                   "363",
                   "364",
                   "365",
                   "366",
                   "367",
                   "368",
                   "369",
                   "370",
                   "371",
                   "372",
                   "373",
                   "374",
                   "375",
                   "376",
                   "377",
                   "378",
                   "379",
                   "380",
                   "381",
                   "382",
                   "383",
                   "384",
                   "385",
                   "386",
                   "387",
                   "388",
                   "389",
                   "390",
                   "391",
                   "392",
                   "393",
                   "394",
                   "395",
                   "396",
                   "397",
                   "398",
                   "399",
                   "400",
                   "401",
                   "402",
                   "403",
                   "404",
                   "405",
                   "406",
                   "407",
                   "408",
                   "409",
                   "410",
                   "411",
                   "412",
                   "413",
                   "414",
                   "415",
                   "416",
                   "417",
                   "418",
                   "419",
                   "420",
                   "421",
                   "422",
                   "423",
                   "424",
                   "425",
                   "426",
                   "427",
                   "428",
                   "429",
                   "430",
                   "431",
                   "432",
                   "433",
                   "434",
                   "435",
                   "436",
                   "437",
                   "438",
                   "439",
                   "440",
                   "441",
                   "442",
                   "443",
                   "444",
                   "445",
                   "446",
                   "447",
                   "448",
                   "449",
                   "450",
                   "451",
                   "452",
                   "453",
                   "454",
                   "455",
                   "456",
                   "457",
                   "458",
                   "459",
                   "460",
                   "461",
                   "462",
                   "463",
                   "464",
                   "465",
                   "466",
                   "467",
                   "468",
                   "469",
                   "470",
                   "471",
                   "472",
                   "473",
                   "474",
                   "475",
                   "476",
                   "477",
                   "478",
                   "479",
                   "480",
                   "481",
                   "482",
                   "483",
                   "484",
                   "485",
                   "486",
                   "487",
                   "488",
                   "489",
                   "490",
                   "491",
                   "492",
                   "493",
                   "494",
                   "495",
                   "496",
                   "497",
                   "498",
                   "499",
                   "500",
                   "501",
                   "502",
                   "503",
                   "504",
                   "505",
                   "506",
                   "507",
                   "508",
                   "509",
                   "510",
                   "511",
                   "512",
                   "513",
                   "514",
                   "515",
                   "516",
                   "517",
                   "518",
                   "519",
                   "520",
                   "521",
                   "522",
                   "523",
                   "524",
                   "525",
                   "526",
                   "527",
                   "528",
                   "529",
                   "530",
                   "531",
                   "532",
                   "533",
                   "534",
                   "535",
                   "536",
                   "537",
                   "538",
                   "539",
                   "540",
                   "541",
                   "542",
                   "543",
                   "544",
                   "545",
                   "546",
                   "547",
                   "548",
                   "549",
                   "550",
                   "551",
                   "552",
                   "553",
                   "554",
                   "555",
                   "556",
                   "557",
                   "558",
                   "559",
                   "560",
                   "561",
                   "562",
                   "563",
                   "564",
                   "565",
                   "StepNumber",
                   "InternationalRangeBit",
                   "Byte",
                   "Bit",
                   "FirstOperand",
                   "InternationalRangeByte",
                   "HexType",
                   "SixteenHash",
                   "InternationalRangeWord",
                   "Date",
                   "Year",
                   "Month",
                   "Day",
                   "S5Time",
                   "Sign",
                   "Days",
                   "DFrac",
                   "Hours",
                   "HFrac",
                   "Minutes",
                   "MFrac",
                   "Seconds",
                   "SFrac",
                   "Milleseconds",
                   "MSFrac",
                   "InternationalRangeDWord",
                   "Tod",
                   "Hour",
                   "Minute",
                   "Second",
                   "Millisecond",
                   "Ident",
                   "SecondOperand",
                   "Function",
                   "ThirdOperand",
                   "CodeBlockAbs",
                   "Num",
                   "DBBlockAbs",
                   "InternationalTimer",
                   "InternationalCounter"};
            // capsize is the total number of groups, 566 unnamed plus 40 named, one more than the
            // highest number, 605. It must equal capslist.Length, since the base class sizes each
            // match's capture storage by it.
            capsize = 606;
            // Finishes the base-class setup and may run only once per instance; it comes last
            // because the fields above must already be in place when it runs.
            InitializeReferences();
        }

        /// <summary>
        /// Builds the same instance as the parameterless constructor and then replaces its infinite
        /// timeout, so a match that runs longer than matchTimeout throws
        /// RegexMatchTimeoutException.
        /// </summary>
        public InternationalGraphOperand1Part(TimeSpan matchTimeout)
            : this()
        {

            // Accepts Regex.InfiniteMatchTimeout or a positive span up to the library's limit of
            // about 24 days, and throws ArgumentOutOfRangeException otherwise.
            // TimeSpan.FromSeconds(2) passes, while TimeSpan.Zero, or a negative span other than
            // minus one millisecond, throws. The check runs after this() has done the full setup,
            // so a rejected value still costs a complete construction.
            Regex.ValidateMatchTimeout(matchTimeout);
            // Overwrites the infinite default set by this(), and the stored value then governs
            // every match made through this instance.
            internalMatchTimeout = matchTimeout;
        }
    }
}
