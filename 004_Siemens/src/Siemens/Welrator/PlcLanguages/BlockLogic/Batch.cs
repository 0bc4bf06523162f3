/*
 * Turns structured block source text into project blocks through a Parser, and also offers a
 * pre-parse pass that first cuts the executable body (and, on request, the declaration sections)
 * out of every FUNCTION, FUNCTION_BLOCK and ORGANIZATION_BLOCK. The pre-parse scans the characters
 * while tracking comments and quoted text, and compares upper-cased words against a keyword table.
 * For each block it records the name, header, declarations and body in a dictionary keyed by the
 * sanitized name, then overwrites the cut text with spaces but keeps the line breaks. The blanked
 * skeleton then goes through the same ParseBuffer path as an ordinary parse. That path forwards
 * parser errors to CompileEvent, exposes an abort hook and drops undefined data blocks and deleted
 * objects from the result. Attach must run before any parse, because it supplies the working
 * context and the block service that every parse uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using Siemens.Welrator.Lang.Toolbox.DotNet.Stream;
using Siemens.Welrator.PlcLanguages.MC7plus.Internal;
using Siemens.Welrator.PlcLanguages.MC7plus.External;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.Common.ProgUnit;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Platform.Internal;
using Siemens.Automation.ObjectFrame.Meta;
using Action = System.Action;
using System.Runtime.CompilerServices;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Internal.Networks.BL.BlockDriver;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.UserInputHandling;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.UserProjectManagement.BL;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// One instance holds a single abort hook and a single namespace stack, so a second parse
    /// started on the same instance replaces the abort hook of the first and shares its namespace
    /// scopes.
    /// </summary>
    public class Batch : IBatch, IDlc, IBatchInternal, IBatchPrivate
    {
        /// <summary>
        /// Candidate words are collected up to 30 characters but are only compared while shorter
        /// than 30, so longer words never match; the minimum of 3 skips shorter words, and VAR is
        /// the shortest keyword.
        /// </summary>
        private const int KeywordMaxLen = 30;
        private const int KeywordMinLen = 3;
        /// <summary>
        /// Length of "BEGIN"; used to step back from the body start to the BEGIN keyword and by
        /// WriteBegin to read or write that keyword.
        /// </summary>
        private const int BEGIN_LEN = 5;
        /// <summary>
        /// Indexed by (int)KW in Cmp and WriteBegin, so the entry order must match the KW enum
        /// exactly. The "=" and ":" variants catch header keywords written without a space, where
        /// the scan sees e.g. "TITLE=" as one word.
        /// </summary>
        private static readonly char[][] Keywords = 
        {
            "ORGANIZATION_BLOCK".ToCharArray(),      //  0
            "END_ORGANIZATION_BLOCK".ToCharArray(),  //  1
            "FUNCTION_BLOCK".ToCharArray(),          //  2
            "END_FUNCTION_BLOCK".ToCharArray(),      //  3
            "FUNCTION".ToCharArray(),                //  4
            "END_FUNCTION".ToCharArray(),            //  5
            "DATA_BLOCK".ToCharArray(),              //  6
            "END_DATA_BLOCK".ToCharArray(),          //  7
            "TYPE".ToCharArray(),                    //  8
            "END_TYPE".ToCharArray(),                //  9
            "CONST".ToCharArray(),                   // 10
            "CONSTANT".ToCharArray(),                // 11
            "END_CONST".ToCharArray(),               // 12
            "VAR_INPUT".ToCharArray(),               // 13
            "VAR_OUTPUT".ToCharArray(),              // 14
            "VAR_IN_OUT".ToCharArray(),              // 15
            "VAR_TEMP".ToCharArray(),                // 16
            "VAR".ToCharArray(),                     // 17
            "END_VAR".ToCharArray(),                 // 18
            "LABEL".ToCharArray(),                   // 19
            "END_LABEL".ToCharArray(),               // 20
            "BEGIN".ToCharArray(),                   // 21
            "TITLE".ToCharArray(),                   // 22
            "TITLE=".ToCharArray(),                  // 23
            "NAME".ToCharArray(),                    // 24
            "NAME:".ToCharArray(),                   // 25
            "AUTHOR".ToCharArray(),                  // 26
            "AUTHOR:".ToCharArray(),                 // 27
            "FAMILY".ToCharArray(),                  // 28
            "FAMILY:".ToCharArray(),                 // 29
            "REGION".ToCharArray(),                  // 30
            "NAMESPACE".ToCharArray(),               // 31
            "END_NAMESPACE".ToCharArray(),           // 32
        };
        /// <summary>
        /// Loaded in Init during Attach and passed to every Parser.File or ParseProgram call; it
        /// stays null until Attach has run.
        /// </summary>
        private IBlockService m_BlockService;
        /// <summary>
        /// Set to a lambda that raises a fatal error on the parser currently running, and cleared
        /// when that parse leaves its using scope; BatchAbort calls it.
        /// </summary>
        private Action m_AbortRunningParser;
        public Mnemonic Mnemonic { get; set; }
        /// <summary>
        /// Holds fully qualified names, such as "A.B" for B declared inside A; PreParseBuffer
        /// clears it before each scan so scopes left over from an earlier run do not qualify new
        /// names.
        /// </summary>
        private NamespaceScopeStack NamespaceStack { get; } = new NamespaceScopeStack();

#pragma warning disable 67
        public event CompileEvent CompileEvent;
#pragma warning restore

        /// <summary>
        /// Copied into each new Parser by GetParser, but only when it is non-null.
        /// </summary>
        public IFeedbackContext FeedbackContext { get; set; }

        public Batch()
        {
        }

        private void Init()
        {
            // The service is looked up by name through the working context's DlcManager, so
            // WorkingContext must already be set, as Attach does just before calling Init.
            m_BlockService = (IBlockService)WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.BlockService");
        }

        /// <summary>
        /// Does nothing when no parse is running, because the hook is null between parses.
        /// </summary>
        public void BatchAbort()
        {
            m_AbortRunningParser?.Invoke();
        }

        /// <summary>
        /// Gives callers an empty result object of the private type, typed only by its interface.
        /// </summary>
        public static IPreParseResultBlock CreatePreParseResultBlock()
        {
            return new PreParseResultBlock();
        }

        #region Parse

        /// <summary>
        /// Runs the full parse and throws away the resulting block list.
        /// </summary>
        public bool ParseFile(string file, out int lines, out int errors, out int warnings)
        {
            return ParseFile(file, out lines, out errors, out warnings, out ICoreObject[] _);
        }

        /// <summary>
        /// Order matters here: errors are subscribed before parsing so that they reach
        /// CompileEvent, the abort hook is armed for the length of the parse, and the block list is
        /// read only after the parse has filled it. The list is then filtered of undefined data
        /// blocks and deleted objects.
        /// </summary>
        private bool ParseFile(Parser parser, string file, out int lines, out int errors, out int warnings, out ICoreObject[] blockList)
        {
            parser.SetError += Parser_SetError;
            m_AbortRunningParser = () =>
            {
                parser.RaiseFatalError();
            };
            // The disposable built from ResetAbortParserAction clears the abort hook when the
            // scope exits, including when parsing throws.
            using (OnDispose.Invoke(ResetAbortParserAction))
            {
                var ret = parser.File(file, out lines, out errors, out warnings,
                    TargetFolderBlocks, TargetFolderTypes, m_BlockService);
                parser.SetError -= Parser_SetError;
                blockList = parser.BlockList;
                DeleteUndefDataBlocksAndRemoveDeletedBlocks(ref blockList);
                return ret;
            }
        }

        /// <summary>
        /// The out values are set to zero and null before a parser exists, so a false return from a
        /// missing parser leaves them defined; GetParser(false) builds a parser for file input.
        /// </summary>
        public bool ParseFile(string file, out int lines, out int errors, out int warnings, out ICoreObject[] blockList)
        {
            lines = 0;
            errors = 0;
            warnings = 0;
            blockList = null;
            var parser = GetParser(false);
            if (parser == null)
            {
                return false;
            }
            return ParseFile(parser, file, out lines, out errors, out warnings, out blockList);
        }

        private void ResetAbortParserAction()
        {
            m_AbortRunningParser = null;
        }

        #region API

        /// <summary>
        /// Converts each core object into its business logic block; an entry that is not an IBlock
        /// becomes null, so the array keeps the same length and order as the core object list.
        /// </summary>
        public bool ParseFile(string file, out int lines, out int errors, out int warnings,
                              out IBlock[] blockList)
        {
            var ret = ParseFile(file, out lines, out errors, out warnings, out ICoreObject[] coreObjectList);
            blockList = new IBlock[coreObjectList.Length];
            for (int i = 0; i < blockList.Length; i++)
            {
                blockList[i] = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(coreObjectList[i]) as IBlock;
            }
            return ret;
        }

        #endregion

        /// <summary>
        /// Same sequence as the file variant, but it parses an in-memory character array through
        /// ParseProgram instead of reading a file.
        /// </summary>
        private bool ParseBuffer(Parser parser, char[] buf, out int lines, out int errors, out int warnings, out ICoreObject[] blockList)
        {
            parser.SetError += Parser_SetError;
            m_AbortRunningParser = () =>
            {
                parser.RaiseFatalError();
            };
            using (OnDispose.Invoke(ResetAbortParserAction))
            {
                var ret = parser.ParseProgram(buf, out lines, out errors, out warnings,
                    TargetFolderBlocks, TargetFolderTypes, m_BlockService);
                parser.SetError -= Parser_SetError;
                blockList = parser.BlockList;
                DeleteUndefDataBlocksAndRemoveDeletedBlocks(ref blockList);
                return ret;
            }
        }

        /// <summary>
        /// The string is copied into a new char array, so the caller's text is never changed;
        /// GetParser(true) builds a parser for string input.
        /// </summary>
        public bool ParseBuffer(string buf, out int lines, out int errors, out int warnings, out ICoreObject[] blockList)
        {
            lines = 0;
            errors = 0;
            warnings = 0;
            var parser = GetParser(true);
            blockList = null;
            if (parser == null)
            {
                return false;
            }
            return ParseBuffer(parser, buf.ToCharArray(), out lines, out errors, out warnings, out blockList);
        }

        /// <summary>
        /// The file is opened for reading with read sharing and is closed when the call returns.
        /// Exceptions from opening it, such as a missing file, are thrown to the caller, because
        /// PreParseStream only catches I/O errors raised while the text is read.
        /// </summary>
        public bool PreParseFile(string file, out int lines, out int errors, out int warnings,
                                out ICoreObject[] blockList, out IDictionary<string, IPreParseResultBlock> preParseResult,
                                bool blankVarSections = false)
        {
            using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return PreParseStream(fs, out lines, out errors, out warnings, out blockList, out preParseResult,
                    blankVarSections);
            }
        }

        /// <summary>
        /// Rejects a null stream with ArgumentNullException and a non-seekable stream with
        /// ArgumentException before any out value is set.
        /// </summary>
        public bool PreParseStream(Stream content, out int lines, out int errors, out int warnings,
                                   out ICoreObject[] blockList, out IDictionary<string, IPreParseResultBlock> preParseResult,
                                   bool blankVarSections = false)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }
            // Seeking is required because encoding detection reads up to five bytes, and the
            // stream must then be rewound to read the text from the start.
            if (!content.CanSeek)
            {
                throw new ArgumentException($"Stream must be seekable", nameof(content));
            }
            blockList = null;
            lines = 0;
            errors = 0;
            warnings = 0;
            // Created before reading, so the false returns for I/O or access errors still hand
            // back an empty dictionary, with a null block list and zero counts.
            preParseResult = new Dictionary<string, IPreParseResultBlock>();
            char[] s;
            try
            {
                // StreamReader detects byte order marks by default, so after the rewind a detected
                // BOM is not read as text.
                var encoding = GetFileEncoding(content, WorkingContext);
                content.Seek(0, SeekOrigin.Begin);
                // Disposing this StreamReader also closes the caller's stream, so the stream
                // cannot be used after this call.
                using (StreamReader sr = new StreamReader(content, encoding))
                {
                    s = sr.ReadToEnd().ToCharArray();
                }
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }

            return PreParseBuffer(s, out lines, out errors, out warnings, out blockList, out preParseResult, blankVarSections);
        }

        /// <summary>
        /// A null string becomes a null array, which the char[] overload rejects with
        /// ArgumentNullException; otherwise the blanking works on a fresh copy of the text.
        /// </summary>
        public bool PreParseBuffer(string buf, out int lines, out int errors, out int warnings,
                                out ICoreObject[] blockList, out IDictionary<string, IPreParseResultBlock> preParseResult,
                                bool blankVarSections = false)
        {
            return PreParseBuffer(buf?.ToCharArray(), out lines, out errors, out warnings, out blockList, out preParseResult, blankVarSections);
        }

        /// <summary>
        /// Same as the full overload without var-section blanking; the pre-parse dictionary is
        /// discarded.
        /// </summary>
        public bool PreParseBuffer(string buf, out int lines, out int errors, out int warnings, out ICoreObject[] blockList)
        {
            return PreParseBuffer(buf?.ToCharArray(), out lines, out errors, out warnings, out blockList, out _);
        }

        /// <summary>
        /// The blanking writes into buf itself: tabs become spaces and cut regions become spaces. A
        /// caller that passes its own array gets it back modified.
        /// </summary>
        public bool PreParseBuffer(char[] buf, out int lines, out int errors, out int warnings,
                                    out ICoreObject[] blockList, out IDictionary<string, IPreParseResultBlock> preParseResult,
                                    bool blankVarSections = false)
        {
            if (buf == null)
            {
                throw new ArgumentNullException(nameof(buf));
            }
            blockList = null;
            lines = 0;
            errors = 0;
            warnings = 0;
            preParseResult = new Dictionary<string, IPreParseResultBlock>();

            //Dummy, to be able to parse with actual ParseBuffer afterwards
            var s = buf;

            var parser = GetParser(true);
            // The parser receives the same dictionary that the blanking fills, so entries can be
            // flagged during the later parse and checked afterwards.
            parser.PreParseResult = preParseResult;
            // Cleared before the scan, because the stack is an instance member that keeps its
            // scopes between calls.
            NamespaceStack.Clear();
            m_AbortRunningParser = () =>
            {
                parser.RaiseFatalError();
            };

            using (OnDispose.Invoke(ResetAbortParserAction))
            {
                // When the scan ends inside a comment, quote, string or unfinished block, the
                // error has already been logged. errors is then forced to 1, lines and warnings
                // stay 0, blockList stays null, and the skeleton is never parsed.
                BlankBodiesAndVarSections(parser, ref s, preParseResult, blankVarSections, out bool unexpectedEof);
                if (unexpectedEof)
                {
                    errors = 1;
                    return false;
                }
                char[] input = s != null && s.Length != 0 ? s : Array.Empty<char>();
                //Call actual ParseBuffer
                parser.ProgrammingLanguage = ProgrammingLanguage.BRIVOBEX;
                // The inner ParseBuffer installs its own abort hook and clears it on exit. After
                // it, the result also turns false if any pre-parse entry is flagged with an
                // interface parser error.
                var ret = ParseBuffer(parser, input, out lines, out errors, out warnings, out blockList);
                //Fail if any block has an interface parser error
                ret = ret && preParseResult.All(a => !a.Value.IsInterfaceParserError);
                return ret;
            }
        }

        /// <summary>
        /// Passed as the block destination to every parse, and also decides whether pre-parsed
        /// block names get a namespace prefix.
        /// </summary>
        public ICoreObject TargetFolderBlocks { get; set; }

        /// <summary>
        /// Passed to the parser as the destination folder for types.
        /// </summary>
        public ICoreObject TargetFolderTypes { get; set; }

        /// <summary>
        /// Returns true only when a block folder is set, its target supports units, a containing
        /// unit is found, and that unit is not the default unit; every other case returns false.
        /// </summary>
        private bool IsNamespacesSupportedForBlocks()
        {
            // FTS_BLDGR_8
            if (TargetFolderBlocks == null)
                return false;
            var targetInfo = IecplUtilitiesFacade.Instance.GetTargetInfo(TargetFolderBlocks);
            if (targetInfo.SupportsUnits)
            {
                var unit = targetInfo.UnitManager?.GetContainingUnit(TargetFolderBlocks);
                if (unit == null)
                    return false;
                return !unit.IsDefaultUnit;
            }
            return false;
        }

        /// <summary>
        /// Qualifies the new scope with the enclosing one: opening B while "A" is open pushes
        /// "A.B", and opening C then pushes "A.B.C".
        /// </summary>
        private void StartOfNamespace(string name)
        {
            string ns = NamespaceStack.TryGetNamespace(out string outerNamespace) ? 
                outerNamespace + "." + name :
                name;
            NamespaceStack.OpenScope(ns);
        }

        /// <summary>
        /// Closes the innermost scope opened by StartOfNamespace.
        /// </summary>
        private void EndOfNamespace()
        {
            NamespaceStack.CloseScope();
        }
        #endregion

        /// <summary>
        /// Always constructs a new Parser, so each parse starts without earlier state; the context
        /// values are copied only when they are non-null.
        /// </summary>
        private Parser GetParser(bool stringInput)
        {
            var parser = new Parser(Mnemonic, stringInput);
            if (FeedbackContext != null)
            {
                parser.FeedbackContext = FeedbackContext;
            }
            if (WorkingContext != null)
            {
                parser.WorkingContext = WorkingContext;
            }
            return parser;
        }

        /// <summary>
        /// Forwards parser errors to CompileEvent subscribers; it does nothing if there are none.
        /// </summary>
        private void Parser_SetError(LanguageEventArgs e)
        {
            CompileEvent?.Invoke(e);
        }

        /// <summary>
        /// Makes one forward pass over s and keeps start positions for the var section, label
        /// section and body. When a block's END keyword is reached, it captures and blanks those
        /// ranges, stores the result under the block's name and resets for the next block. Keywords
        /// only count outside comments, single-quoted text and double-quoted text. At the end, an
        /// open comment, open quoted text or a block still waiting for its END keyword is logged as
        /// an error and reported through unexpectedEndOfFile.
        /// </summary>
        private void BlankBodiesAndVarSections(Parser parser, ref char[] s, IDictionary<string, IPreParseResultBlock> preParseResult, bool blankVarSections, out bool unexpectedEndOfFile)
        {
            // Each counter only rises from zero, so comments of one kind do not nest: in "(* a (*
            // b *)" the first "*)" ends the comment.
            int commentBracesCount = 0;         // (* *)  Comment braces count
            int commentBracesCount2 = 0;        // (/* */ Comment braces count2
            bool lineCommentStarted = false;    // // Line comment indicator
            // Set by BEGIN and cleared by resetParams; while set, declaration, label, block-start
            // and namespace keywords are ignored until the block's END keyword.
            bool isBegin = false;
            bool hasError = false;
            // While set, every keyword on the rest of the line is ignored: in "TITLE = Function
            // test" the word FUNCTION does not start a block.
            bool isNextHeader = false;          // TITLE, NAME, AUTHOR, FAMILY, REGION
            // Both quote flags are cleared at a line feed, so neither kind of quoted text runs
            // past the end of a line.
            bool quoteStarted = false;
            bool stringStarted = false;

            //Prepare keyword scanning
            const int blankLenMax = KeywordMaxLen;
            // One slot longer than the maximum candidate length, so the '\0' terminator written
            // before a probe always fits.
            var blankCand = new char[blankLenMax + 1];
            // Current length of the upper-cased candidate word in blankCand.
            int cpL = 0;

            // The markers hold -1 until the matching keyword has been seen in the current block;
            // lastBlockEnd is where the current block's header text starts.
            int blankBeginBody = -1;
            int blankBeginLabel = -1;
            int blankBeginVarSection = -1;
            int blankEndVarSection = -1;
            int lastBlockEnd = 0;

            unexpectedEndOfFile = false;

            //req to cope with function types param lists
            Func<int, PreParseResultBlock> resetParams = delegate(int blockEnd)
            {
                isBegin = false;
                blankBeginBody = -1;
                blankBeginLabel = -1;
                blankBeginVarSection = -1;
                blankEndVarSection = -1;
                lastBlockEnd = blockEnd;
                return new PreParseResultBlock();
            };

            // Evaluated once per scan, so a change to TargetFolderBlocks during the scan has no
            // effect.
            bool namespacesSupported = IsNamespacesSupportedForBlocks();

            // The first block's header starts at position 0.
            PreParseResultBlock actPreParseResultBlock = resetParams(0);

            for (int i = 0; i < s.Length; i++)
            {
                //Replace tabs 
                if (s[i] == '\t') s[i] = ' ';

                // A line feed ends a header line and also ends any single-quoted text left open.
                if (s[i] == '\n')
                {
                    isNextHeader = false;
                    quoteStarted = false;
                }

                // The condition reduces to the previous character being a line feed, so a //
                // comment ends on the first character of the next line.
                if (i >= 2 && (s[i - 2] == '\r' && s[i - 1] == '\n' || s[i - 1] == '\n'))
                    lineCommentStarted = false;

                //Check for comments and strings
                if (!lineCommentStarted && !quoteStarted && !stringStarted &&
                    (commentBracesCount > 0 && i >= 2 && s[i - 2] == '*' && s[i - 1] == ')'))
                {
                    // The closing "*)" is recognized one character late, so the ')' still counts
                    // as comment text; resetting cpL keeps comment text from joining the next
                    // word.
                    commentBracesCount--;
                    if (commentBracesCount == 0) cpL = 0;
                }

                if (!quoteStarted && !stringStarted &&
                    (commentBracesCount2 > 0 && i >= 3 && s[i - 3] == '*' && s[i - 2] == '/' && s[i - 1] == ')'))
                {
                    commentBracesCount2--;
                    if (commentBracesCount2 == 0) cpL = 0;
                }

                // A // sequence starts a line comment only outside (* *) comments and quoted text.
                if (!quoteStarted && !stringStarted &&
                    (commentBracesCount == 0 && s[i] == '/' && i + 1 < s.Length && s[i + 1] == '/'))
                    lineCommentStarted = true;

                // "(*" opens a comment only when no comment of either kind is open, which keeps
                // the counter at a maximum of 1.
                if (!quoteStarted && !stringStarted && !lineCommentStarted &&
                    (commentBracesCount == 0 && commentBracesCount2 == 0 && s[i] == '(' && i + 1 < s.Length && s[i + 1] == '*'))
                    commentBracesCount++;

                if (!quoteStarted && !stringStarted && !lineCommentStarted &&
                    (commentBracesCount2 == 0 && s[i] == '(' && i + 1 < s.Length && s[i + 1] == '/' && i + 2 < s.Length && s[i + 2] == '*'))
                    commentBracesCount2++;

                if (!lineCommentStarted && commentBracesCount == 0 && commentBracesCount2 == 0)
                {
                    // A quote preceded by an odd number of '$' characters is escaped and does not
                    // toggle; "$$'" still toggles because its two dollars cancel out.
                    if (!stringStarted && s[i] == '\'' && !IsEscaped(s, i))
                        quoteStarted = !quoteStarted;

                    if (!quoteStarted)
                    {
                        // An unclosed double-quoted string ends at the line feed, so it never
                        // hides keywords on later lines.
                        if (stringStarted && s[i] == '\n')
                        {
                            stringStarted = false;
                        }
                        else if (s[i] == '"')
                        {
                            stringStarted = !stringStarted;
                        }
                    }
                }

                // The eof flag lets the last word of the buffer be probed, and it also guards the
                // s[i + 1] lookups in nextWord.
                bool eof = (i == (s.Length - 1));               // eof                              "|"
                bool nextLComment = (s.Length > i + 2 && s[i + 1] == '/' && s[i + 2] == '/') ? true : false;    //comment follows                  "//"
                bool nextRComment = (s.Length > i + 2 && s[i + 1] == '(' && s[i + 2] == '*') ? true : false;    //comment follows                  "(*"
                // IsNext ends a word when a quoted name follows directly: in FUNCTION_BLOCK"Motor"
                // the scan stops on the K, so FUNCTION_BLOCK is probed.
                bool nextQuote = IsNext(s, i + 1, '"');                                                         // word followed by first quote     "\""
                bool nextXQuote = IsNext(s, i + 1, '\'');                                                       // hex word followed by first quote "\'"

                // next word found - read string, not in comment, not escaped
                bool nextWord = (!quoteStarted && !stringStarted && !lineCommentStarted &&
                                 commentBracesCount == 0 && !eof &&
                                 (s[i + 1] == /* " " */ ' ' || s[i + 1] == /* ; */ ';' || s[i + 1] == /* \r\n */ '\r' ||
                                  s[i + 1] == /* \n */ '\n' || s[i + 1] == /* EndOfTheString */ '\0' ||
                                  s[i + 1] == /* \t */ '\t'));

                //Read cand if there is something to read, swallow white chars at the beginning of the word
                if (s[i] == ' ' || s[i] == ';' || s[i] == '\r' || s[i] == '\n' || s[i] == '\0' || s[i] == '\t')
                {
                    // A separator discards the current candidate, so leading whitespace never
                    // becomes part of a word.
                    cpL = 0;
                }
                else
                {
                    // Upper-casing makes keyword matching case-insensitive; characters after the
                    // 30th are dropped, and the too-long word is never probed.
                    if (cpL < KeywordMaxLen)
                         blankCand[cpL++] = char.ToUpperInvariant(s[i]);
                }

                // A probe happens only at the end of a word of a usable length and outside every
                // comment and quoted text; cpL is reset after every probe.
                if (cpL >= KeywordMinLen && cpL < KeywordMaxLen
                    && !stringStarted && !quoteStarted && !lineCommentStarted && commentBracesCount == 0 && commentBracesCount2 == 0
                    // look only at the end of a word
                    && (eof || nextWord || nextQuote || nextXQuote || nextRComment || nextLComment))
                {
                    //Prepare to probe blankCand 
                    blankCand[cpL] = '\0';
                    // kwLen receives the length of the matched keyword, which is used to step back
                    // to the keyword's first character.
                    int kwLen;

                    // Each Cmp needs an exact match, so "TITLE=" matches TITLE1 but "TITLES"
                    // matches nothing.
                    if (Cmp(blankCand, KW.TITLE, out kwLen) || Cmp(blankCand, KW.TITLE1, out kwLen) ||
                       Cmp(blankCand, KW.FAMILY, out kwLen) || Cmp(blankCand, KW.FAMILY1, out kwLen) ||
                       Cmp(blankCand, KW.NAME, out kwLen) || Cmp(blankCand, KW.NAME1, out kwLen) ||
                       Cmp(blankCand, KW.REGION, out kwLen))
                    {
                        isNextHeader = true;
                    }

                    if (!isNextHeader)
                    {
                        // When a code block ends, its optional declarations and header are
                        // captured, its body is cut, and the result is stored. END_DATA_BLOCK and
                        // END_TYPE take the separate branch below, which stores nothing.
                        if (Cmp(blankCand, KW.END_FUNCTION, out kwLen) || /* END_... */
                            Cmp(blankCand, KW.END_FUNCTION_BLOCK, out kwLen) ||
                            Cmp(blankCand, KW.END_ORGANIZATION_BLOCK, out kwLen))
                        {
                            // With no var section the start is -1, and the backwards walk then
                            // returns an empty string.
                            var blanks = BlanksBeforeVarsection(s, blankBeginVarSection);
                            // The var sections are captured and blanked only when both their start
                            // and their end are known; the leading spaces keep the indentation of
                            // the first section.
                            if (blankVarSections && blankBeginVarSection != -1 && blankEndVarSection != -1)
                            {
                                actPreParseResultBlock.VarSections =
                                    blanks + Blank(s, blankBeginVarSection, blankEndVarSection, true, false);
                            }

                            if (blankVarSections)
                            {
                                // If the var section starts at 120 after four spaces, the header
                                // ends at 116. With no var section, blanks is empty, blockBegin is
                                // -1, and the header ends where BEGIN starts (blankBeginBody minus
                                // 5). With neither, the result stays negative and no header is
                                // stored.
                                var blockBegin = blankBeginVarSection - blanks.Length;
                                if (blockBegin < 0)
                                    blockBegin = blankBeginBody - BEGIN_LEN;
                                if (blockBegin >= 0)
                                {
                                    // The header runs from the end of the previous block, or from
                                    // after a NAMESPACE name or END_NAMESPACE, up to the block's
                                    // declarations.
                                    actPreParseResultBlock.Header = GetContent(s, lastBlockEnd, blockBegin);
                                    // The namespace line is added to the header whenever a scope
                                    // is open, even where namespace support is off and the block
                                    // name stays unqualified.
                                    if (NamespaceStack.TryGetNamespace(out string ns))
                                        actPreParseResultBlock.Header = $"NAMESPACE {ns}\n" + actPreParseResultBlock.Header;
                                }
                            }

                            // Nothing is stored for a block without a parsed name or without a
                            // known body start, but the state is reset either way.
                            if (actPreParseResultBlock.Name != null)
                            {
                                if (blankBeginBody != -1)
                                {
                                    // The body ends just before the END keyword: for "BEGIN\r\n  x
                                    // := 1;\r\nEND_FUNCTION", i is on the final N, and i + 1 - 12
                                    // is the E.
                                    actPreParseResultBlock.Body = Blank(s, blankBeginBody, i + 1 - kwLen, true, true);
                                    string id = StringSanitizer.Sanitize(actPreParseResultBlock.Name, RuleSet.PLCOpenXML);
                                    // The dictionary indexer replaces an earlier entry with the
                                    // same sanitized name, so the last such block wins.
                                    preParseResult[id] = actPreParseResultBlock;
                                }
                            }
                            actPreParseResultBlock = resetParams(i + 1);
                        }
                        else if (Cmp(blankCand, KW.END_DATA_BLOCK) || /* END_DATA_BLOCK, END_TYPE */
                                Cmp(blankCand, KW.END_TYPE))
                        {
                            // Data blocks and types are neither blanked nor recorded; the reset
                            // only moves the next header's start past them.
                            actPreParseResultBlock = resetParams(i + 1);
                        }
                        else if (Cmp(blankCand, KW.BEGIN, out kwLen))
                        {
                            // The body starts right after BEGIN, and the var sections end where
                            // BEGIN starts, so BEGIN itself stays in the skeleton.
                            blankBeginBody = i + 1; // after BEGIN
                            blankEndVarSection = blankBeginBody - kwLen;
                            isBegin = true;
                        }
                        else if (!isBegin)
                        {
                            // The label section is blanked without capturing its text, whatever
                            // blankVarSections says; the body and the var sections then continue
                            // after END_LABEL.
                            if (Cmp(blankCand, KW.END_LABEL, out kwLen))
                            {
                                if (blankBeginLabel != -1)
                                {
                                    Blank(s, blankBeginLabel, i + 1, false, false);
                                }
                                blankBeginBody = i + 1; // after END_LABEL
                                blankEndVarSection = i + 1;
                            }
                            else if (Cmp(blankCand, KW.END_VAR) || Cmp(blankCand, KW.END_CONST))
                            {
                                // Every later END_VAR or END_CONST moves both positions again, so
                                // the var range reaches to the last declaration section.
                                blankBeginBody = i + 1; // after END_VAR
                                blankEndVarSection = i + 1;
                            }
                            else if (Cmp(blankCand, KW.LABEL, out kwLen))
                            {
                                // LABEL starts a var range too, but only when no declaration
                                // section has started one yet.
                                blankBeginLabel = i + 1 - kwLen; // including LABEL
                                if (blankBeginVarSection == -1)
                                {
                                    blankBeginVarSection = blankBeginLabel;
                                }
                            }
                            else
                            {
                                // Only the first declaration keyword of a block fixes the var
                                // range start; later sections fall inside the range already begun.
                                if (blankBeginVarSection == -1 &&
                                    (Cmp(blankCand, KW.VAR_INPUT, out kwLen) ||  /* VAR_INPUT, VAR_OUTPUT, VAR_IN_OUT, VAR_TEMP, VAR, CONST, CONST */
                                    Cmp(blankCand, KW.VAR_OUTPUT, out kwLen) ||
                                    Cmp(blankCand, KW.VAR_IN_OUT, out kwLen) ||
                                    Cmp(blankCand, KW.VAR_TEMP, out kwLen) ||
                                    Cmp(blankCand, KW.VAR, out kwLen) ||
                                    Cmp(blankCand, KW.CONST, out kwLen) ||
                                    Cmp(blankCand, KW.CONST1, out kwLen)))
                                {
                                    blankBeginVarSection = i + 1 - kwLen; // including VAR
                                }
                                else if (Cmp(blankCand, KW.FUNCTION) || /* FUNCTION, FUNCTION_BLOCK, ORGANIZATION_BLOCK */
                                    Cmp(blankCand, KW.FUNCTION_BLOCK) || Cmp(blankCand, KW.ORGANIZATION_BLOCK))
                                {
                                    // Reads the name after the keyword; a missing name gives null,
                                    // and a null name stops the block from being stored.
                                    var bn = BlockName(s, i + 1);
                                    var blockName = bn == null ? null : StringSanitizer.Sanitize(bn, RuleSet.PLCOpenXML);
                                    // The block name gets the innermost namespace as a
                                    // dot-separated prefix only when the target supports
                                    // namespaces.
                                    actPreParseResultBlock.Name = namespacesSupported && NamespaceStack.TryGetNamespace(out string ns)
                                        ? String.Join(".", ns, blockName)
                                        : blockName;
                                }
                                else if (Cmp(blankCand, KW.NAMESPACE))
                                {
                                    // The declared name is read even where namespaces are
                                    // unsupported; an empty name throws InvalidOperationException,
                                    // which PreParseBuffer does not catch.
                                    var name = EvaluateDeclaredNamespace(s, i + 1, out int end);
                                    // The next header starts right after the namespace name, so
                                    // the NAMESPACE line does not become part of it.
                                    resetParams(end);

                                    StartOfNamespace(name);
                                }
                                else if (Cmp(blankCand, KW.END_NAMESPACE))
                                {
                                    // The next header starts after END_NAMESPACE, and the
                                    // innermost scope is closed.
                                    resetParams(i + 1);
                                    EndOfNamespace();
                                }
                            }
                        }
                    }
                    // Reset after every probe, whether or not a keyword matched, so each word is
                    // compared only once.
                    cpL = 0;
                }
            }

            // A non-null Name here means a block was opened but its END keyword never came.
            if ((commentBracesCount != 0 || commentBracesCount2 != 0) || quoteStarted || stringStarted || actPreParseResultBlock.Name != null)
            {
                // Subscribed only for these log calls, so the errors reach CompileEvent just like
                // errors from a real parse.
                parser.SetError += Parser_SetError;
                if (quoteStarted)
                {
                    parser.ErrorObject.LogError("FeedbackBlocklogic", "BL_PARSE_1136");
                }
                else if (stringStarted)
                {
                    parser.ErrorObject.LogError("FeedbackBlocklogic", "BL_PARSE_1137");
                }
                else if (commentBracesCount != 0)
                {
                    parser.ErrorObject.LogError("FeedbackBlocklogic", "BL_PARSE_1064", null, "(*");
                    parser.ErrorObject.LogError("FeedbackBlocklogic", "BL_PARSE_1126");
                }
                else if (commentBracesCount2 != 0)
                {
                    parser.ErrorObject.LogError("FeedbackBlocklogic", "BL_PARSE_1064", null, "(/*");
                    parser.ErrorObject.LogError("FeedbackBlocklogic", "BL_PARSE_1126");
                }
                else
                {
                    parser.ErrorObject.LogError("FeedbackBlocklogic", "BL_PARSE_1126");
                }
                parser.SetError -= Parser_SetError;
                // PreParseBuffer turns this flag into a false result with one error, without
                // parsing.
                unexpectedEndOfFile = true;
            }
        }

        /// <summary>
        /// Counts the consecutive '$' characters just before position i; an odd count means
        /// escaped, and position 0 can never be escaped.
        /// </summary>
        private static bool IsEscaped(char[] s, int i)
        {
            int esc = 0;    // count escape chars
            while (--i >= 0)
            {
                if (s[i] != '$')
                {
                    break;
                }
                esc++;
            }
            return ((esc % 2) == 1);
        }

        /// <summary>
        /// Returns the first index at or after current whose character is not in toBeSkipped, or
        /// s.Length when there is none.
        /// </summary>
        private static int Skip(char[] s, int current, char[] toBeSkipped)
        {
            while (current < s.Length && toBeSkipped.Contains(s[current]))
                ++current;
            return current;
        }

        /// <summary>
        /// Captures the text first, because the loop then destroys it. Every character except CR
        /// and LF becomes a space, so the skeleton keeps the same line numbering as the original. A
        /// negative start blanks nothing.
        /// </summary>
        private static string Blank(char[] s, int start, int end, bool makeContent, bool isBody)
        {
            string retContent = null;
            if (makeContent)
            {
                if (isBody)
                {
                    retContent = GetContentBody(s, start, end);
                }
                else
                {
                    retContent = GetContent(s, start, end);
                }
            }
            for (int i = start; i < end && i >= 0; i++)
            {
                if (s[i] != '\n' && s[i] != '\r')
                {
                    s[i] = ' ';
                }
            }
            // For a captured body, a BEGIN keyword is written back at the start of the blanked
            // range when none precedes it, so the skeleton still has a body marker.
            if (isBody && makeContent)
            {
                WriteBegin(s, start, end);
            }
            return retContent;
        }

        /// <summary>
        /// If a corresponding varsection will be thrown away, all blanks between
        /// varsection begin and last content of body have to be determined.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="start"></param>
        private static string BlanksBeforeVarsection(char[] s, int start)
        {
            // Walks back from start over spaces only; tabs before that point were already turned
            // into spaces by the scan.
            StringBuilder sb = new StringBuilder();
            for (int i = start - 1; i >= 0; i--)
            {
                if (s[i] != ' ')
                {
                    break;
                }
                sb.Append(' ');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Get content of body, omit leading blanks and tabs and leave one \n or \r\n at the end.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        private static string GetContentBody(char[] s, int start, int end)
        {
            // For "   \r\n  x := 1;\r\n" the spaces and the first CRLF are skipped and the
            // trailing CRLF is removed, giving "  x := 1;". A lone trailing CR gets an LF added.
            int newStart = Skip(s, start, new[] { ' ', '\t' });
            if ((newStart + 2 < end) && s[newStart] == '\r' && s[newStart + 1] == '\n')
            {
                newStart = newStart + 2;
            }
            // The range must satisfy newStart <= end; the Skip can pass end only if the whole
            // range is spaces or tabs.
            char[] tmp = new char[end - newStart];
            for (int i = newStart; i < end; i++)
            {
                tmp[i - newStart] = s[i];
            }
            string retContent = new string(tmp);
            if (retContent.EndsWith("\r\n"))
            {
                retContent = retContent.Substring(0, retContent.Length - 2);
            }
            if (retContent.EndsWith("\r"))
            {
                retContent += "\n";
            }
            return retContent;
        }

        /// <summary>
        /// Copies s[start, end) into a string; it requires 0 &lt;= start &lt;= end &lt;= s.Length.
        /// </summary>
        private static string GetContent(char[] s, int start, int end)
        {
            char[] tmp = new char[end - start];
            for (int i = start; i < end; i++)
            {
                tmp[i - start] = s[i];
            }
            string retContent = new string(tmp);
            return retContent;
        }


        /// <summary>
        /// Only acts when the five characters before start fit in the array and the blanked range
        /// holds more than six characters, enough for a space plus BEGIN.
        /// </summary>
        private static void WriteBegin(char[] s, int start, int end)
        {
            if (start > BEGIN_LEN && end - start > BEGIN_LEN + 1)
            {
                //possibly found BEGIN
                char[] cand = new char[BEGIN_LEN];
                for (int i = 0; i < BEGIN_LEN; i++)
                {
                    cand[i] = Char.ToUpperInvariant(s[start - BEGIN_LEN + i]);
                }
                // If those five characters, upper-cased, are already BEGIN, nothing is written;
                // otherwise a space and then "BEGIN" fill positions start to start + 5.
                if (!Cmp(cand, KW.BEGIN))
                {
                    //Not yet there, replace leading blank by BEGIN instead of lose it
                    s[start] = ' ';
                    for (int i = 0; i < BEGIN_LEN; i++)
                    {
                        s[start + 1 + i] = Keywords[(int)KW.BEGIN][i];
                    }
                }
            }
        }

        /// <summary>
        /// True when s[i] is c, the next character is not c, and another c follows before the line
        /// ends; for c = '"', an empty "" pair therefore gives false.
        /// </summary>
        private static bool IsNext(char[] s, int i, char c)
        {
            if ((i + 1) < s.Length && s[i] == c && s[i + 1] != c)
            {
                i += 2;
                while (i < s.Length)
                {
                    if (s[i] == c) return true;     // word followed by "
                    if (s[i] == '\r' || s[i] == '\n' || s[i] == '\0') break;
                    i++;
                }
            }
            return false;
        }

        /// <summary>
        /// Skips whitespace, (* *) comments and // comments, then reads either a quoted name up to
        /// its closing quote or an unquoted name up to whitespace, '/', '(' or ':'. It returns null
        /// when no name starts or when the scan ends inside a comment. A quoted name with no
        /// closing quote runs to the end of the buffer.
        /// </summary>
        public static string BlockName(char[] s, int start)
        {
            string retContent = null;
            bool lComment = false;
            int rComment = 0;
            int begin = -1;
            int end = -1;

            bool withquote = false;
            for (int i = start; i < s.Length; i++)
            {
                // Comment tracking only runs before the name begins; once begin is set, only the
                // terminator is searched for.
                if (begin == -1)
                {
                    if (i > 0)
                    {
                        if (!lComment)
                        {
                            if (s[i - 1] == '(' && s[i] == '*')
                            {
                                rComment++;
                            }
                            if (rComment == 0 && s[i - 1] == '/' && s[i] == '/')
                            {
                                lComment = true;
                            }
                        }
                        if (!lComment && rComment > 0 && s[i - 1] == '*' && s[i] == ')')
                        {
                            rComment--;
                        }
                    }
                    if (rComment == 0 && lComment)
                    {
                        if (s[i] == '\n' || s[i] == '\r') lComment = false;
                    }
                    if (rComment == 0 && !lComment &&
                            s[i] != '\n' && s[i] != '\r' &&
                            s[i] != ' ' && s[i] != '\t' &&
                            s[i] != '/' && s[i] != ')' && s[i] != '(')
                    {
                        // An opening quote is excluded from the name, and the closing quote sets
                        // end.
                        if (s[i] == '"' && i + 1 < s.Length)

                        {
                            begin = i + 1;
                            withquote = true;
                        }
                        else
                        {
                            begin = i;
                        }
                    }
                }
                else
                {
                    if (withquote)
                    {
                        if (s[i] == '"')
                        {
                            end = i;
                        }
                    }
                    else
                    if (s[i] == '\n' || s[i] == '\r' ||
                        s[i] == ' ' || s[i] == '\t' ||
                        s[i] == '/' || s[i] == '(' ||
                        s[i] == ':')
                    {
                        end = i;
                    }
                }
                if (end != -1) break;
            }

            // A name still unterminated at the end of the buffer takes everything up to s.Length.
            if (begin != -1 && rComment == 0 && !lComment)
            {
                if (end == -1) end = s.Length;
                char[] tmp = new char[end - begin];
                for (int i = begin; i < end; i++)
                {
                    tmp[i - begin] = s[i];
                }
                retContent = new string(tmp).Trim();
            }

            if (retContent == null)
            {
                return null;
            }

            retContent = retContent.Replace("\t", "");

            // A bare block type is joined with a following integer: for "FUNCTION_BLOCK FB 10",
            // the first word is "FB", the next word "10" parses, and the name becomes "FB10". A
            // non-numeric next word leaves "FB".
            if (retContent == "FB" || retContent == "FC" || retContent == "OB")
            {
                string valueAfter = BlockName(s, end);
                if (Int32.TryParse(valueAfter, out var intValueAfter))
                    retContent += intValueAfter.ToString();
            }
            return retContent;

        }

        /// <summary>
        /// Skips whitespace and comments like BlockName, skips an opening quote, and reads up to
        /// whitespace, '/', '(', ':' or the end of the buffer. end receives the position where the
        /// name stops, which becomes the next header's start.
        /// </summary>
        private static string EvaluateDeclaredNamespace(char[] s, int start, out int end)
        {
            string name = null;
            bool lComment = false;
            int rComment = 0;
            int begin = -1;
            end = -1;
            for (int i = start; i < s.Length; i++)
            {
                if (begin == -1)
                {
                    if (i > 0)
                    {
                        if (!lComment)
                        {
                            if (s[i - 1] == '(' && s[i] == '*')
                            {
                                rComment++;
                            }
                            if (rComment == 0 && s[i - 1] == '/' && s[i] == '/')
                            {
                                lComment = true;
                            }
                        }
                        if (!lComment && rComment > 0 && s[i - 1] == '*' && s[i] == ')')
                        {
                            rComment--;
                        }
                    }
                    if (rComment == 0 && lComment)
                    {
                        if (s[i] == '\n' || s[i] == '\r') lComment = false;
                    }
                    if (rComment == 0 && !lComment &&
                            s[i] != '\n' && s[i] != '\r' &&
                            s[i] != ' ' && s[i] != '\t' &&
                            s[i] != '/' && s[i] != ')' && s[i] != '(')
                    {
                        if (s[i] == '"' && i + 1 < s.Length)
                        {
                            begin = i + 1;
                        }
                        else
                        {
                            begin = i;
                        }
                    }
                }
                else
                {
                    if (s[i] == '\n' || s[i] == '\r' ||
                        s[i] == ' ' || s[i] == '\t' ||
                        s[i] == '/' || s[i] == '(' ||
                        s[i] == ':')
                    {
                        end = i;
                    }
                }
                if (end != -1) break;
            }

            if (begin != -1 && rComment == 0 && !lComment)
            {
                if (end == -1) 
                    end = s.Length;

                char[] tmp = new char[end - begin];
                for (int i = begin; i < end; i++)
                {
                    tmp[i - begin] = s[i];
                }

                name = new string(tmp).Trim();
            }

            // A missing or blank name throws instead of returning null, so the scan aborts with an
            // exception.
            if (String.IsNullOrWhiteSpace(name))
                throw new InvalidOperationException("No namespace parsed after declaration");
            return name;
        }

        /// <summary>
        /// Compares a '\0'-terminated candidate with one keyword and needs the whole of both to
        /// match: "VAR\0" matches VAR with kwL 3, but fails VAR_INPUT because the keyword is
        /// longer. kwL stays 0 on any mismatch.
        /// </summary>
        private static bool Cmp(char[] s, KW kw, out int kwL)
        {
            int i = 0;
            int ikw = (int)kw;
            kwL = 0;

            //Compare as long as chars are equal and s is not the EndOfTheString
            while (i < s.Length && s[i] != '\0')
            {
                if (i >= Keywords[ikw].Length || Keywords[ikw][i] != s[i])
                {
                    return false;
                }
                i++;
            }

            //First of the two words EndOfTheString
            if (Keywords[ikw].Length != i)
            {
                return false;
            }

            //Okay, both words are identical
            kwL = i;
            return true;
        }

        /// <summary>
        /// Same comparison as the overload above, for callers that do not need the matched length.
        /// </summary>
        private static bool Cmp(char[] s, KW kw)
        {
            int i = 0;
            int ikw = (int)kw;

            //Compare as long as chars are equal and s is not the EndOfTheString
            while (i < s.Length && s[i] != '\0')
            {
                if (i >= Keywords[ikw].Length || Keywords[ikw][i] != s[i])
                {
                    return false;
                }
                i++;
            }

            //First of the two words EndOfTheString
            if (Keywords[ikw].Length != i)
            {
                return false;
            }

            //Okay, both words are identical
            return true;
        }

        /// <summary>
        /// Removes blocklogics from the list if they are in datablocks and have undefined type.
        /// Deleted blocks are removed from the list as well (if no other reference exists)
        /// </summary>
        /// <param name="blockList"></param>
        private static void DeleteUndefDataBlocksAndRemoveDeletedBlocks(ref ICoreObject[] blockList)
        {
            // A null list stays null and is not replaced.
            if (blockList == null)
                return;

            var newBlockList = new List<ICoreObject>();

            foreach (var itemObj in blockList)
            {
                if (itemObj == null)
                    continue;
                // Each non-null entry is mapped to its business logic block; null entries are
                // dropped from the new list.
                var item = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(itemObj) as IBlock;
                //delete undef datablocks
                if (item != null && item is IDataBlock &&
                    ((IDataBlock)item).DatablockType.Type == DatablockType.Undef)
                {
                    // Data blocks with an undefined type are deleted from the project, not just
                    // left out of the list.
                    itemObj.Delete();
                    continue;
                }

                // Objects already marked deleted are dropped; the others keep their order.
                if (itemObj.IsDeleted == false)
                {
                    newBlockList.Add(itemObj);
                }
            }

            blockList = newBlockList.ToArray();
        }

        /// <summary>
        /// Set only by Attach; encoding detection and block service loading both depend on it.
        /// </summary>
        public IWorkingContext WorkingContext { get; private set; }
        public void PostAttach()
        {
        }

        /// <summary>
        /// Stores the context and loads the block service, and always reports success.
        /// </summary>
        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            Init();
            return true;
        }

        /// <summary>
        /// Returns null; this component cannot be cloned into another context.
        /// </summary>
        public IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
        }

        /// <summary>
        /// Always allows unloading, and ClassName is always null.
        /// </summary>
        public PreDetachResults CanUnload => PreDetachResults.OK;
        public string ClassName => null;

        /// <summary>
        /// A byte order mark decides the encoding first. Without one, the ANSI code page of the
        /// primary project's language is used, or the system default when there is no project
        /// context. The stream position is left after the bytes read, so the caller must rewind.
        /// </summary>
        private static System.Text.Encoding GetFileEncoding(Stream fileStream, IWorkingContext workingContext)
        {
            byte[] bom = new byte[5];
            fileStream.Read(bom, 0, 5);

            // Calculate correct encoding in two steps:
            // 1. byte order mark
            if (bom[0] == 0xef && bom[1] == 0xbb && bom[2] == 0xbf)
                return System.Text.Encoding.UTF8;

            // The four-byte checks come before the two-byte ones, because a sequence that matches
            // the first UTF32 pattern also starts with the bytes that the Unicode check tests.
            if (!(bom[3] != 0x00 || bom[2] != 0x00 || bom[1] != 0xfe || bom[0] != 0xff) ||
                !(bom[0] != 0x00 || bom[1] != 0x00 || bom[2] != 0xfe || bom[3] != 0xff))
                return System.Text.Encoding.UTF32;

            if (!(bom[0] != 0xfe || bom[1] != 0xff) ||
                !(bom[1] != 0xfe || bom[0] != 0xff))
                return System.Text.Encoding.Unicode;

            if (bom[0] == 0x2b && bom[1] == 0x2f && bom[2] == 0x76)
                return System.Text.Encoding.UTF7;

            // 2. ANSI encoding code of current Stl project if available
            Siemens.Automation.UserProjectManagement.BL.PrimaryProject.IPrimaryProjectManager manager = workingContext.DlcResolver.Get<Siemens.Automation.UserProjectManagement.BL.PrimaryProject.IPrimaryProjectManager>();
            var corePeristence = (ICorePersistence)manager.PrimaryProject.WorkingContext.GetService("Siemens.Automation.ObjectFrame.CorePersistence");
            // Without a persistence service or project context, Encoding.Default is returned.
            if (corePeristence?.ProjectContext == null)
                return System.Text.Encoding.Default;
            // The project's language supplies the ANSI code page, which is resolved through
            // Encoding.GetEncoding.
            var ansi = CommentUtilities.CurrentProjectLanguage(corePeristence.ProjectContext).TextInfo.ANSICodePage;
            var encoding = System.Text.Encoding.GetEncoding(ansi);

            return encoding;

        }

        //---------------------------------
        // local class
        private sealed class PreParseResultBlock : IPreParseResultBlock
        {
            /// <summary>
            /// Name is the sanitized block name, with the namespace prefix only where the target
            /// supports namespaces; it is also the dictionary key under which the entry is stored.
            /// </summary>
            public string Name
            {
                get;
                set;
            }

            /// <summary>
            /// Text from the previous block end up to the declarations, with a NAMESPACE line added
            /// inside a scope; it is set only when var sections are blanked.
            /// </summary>
            public string Header
            {
                get;
                set;
            }

            /// <summary>
            /// Captured declaration text, with its leading indentation; null unless var sections
            /// were blanked and both ends were found.
            /// </summary>
            public string VarSections
            {
                get;
                set;
            }

            /// <summary>
            /// Body text between BEGIN (or the last END_VAR or END_LABEL) and the END keyword, as
            /// trimmed by GetContentBody.
            /// </summary>
            public string Body
            {
                get;
                set;
            }

            /// <summary>
            /// Never set in this class; PreParseBuffer reads it after the parse and fails if any
            /// entry has it set.
            /// </summary>
            public bool IsInterfaceParserError
            {
                get;
                set;
            }
        }

        //---------------------------------
        // local enum
        private enum KW
        {
            /// <summary>
            /// Each member's value is its index into Keywords, so members and array entries must
            /// stay in the same order.
            /// </summary>
            ORGANIZATION_BLOCK,
            END_ORGANIZATION_BLOCK,
            FUNCTION_BLOCK,
            END_FUNCTION_BLOCK,
            FUNCTION,
            END_FUNCTION,
            DATA_BLOCK,
            END_DATA_BLOCK,
            TYPE,
            END_TYPE,
            CONST,
            /// <summary>
            /// The variants named with a 1 match the second spelling in Keywords: CONSTANT here,
            /// and the "=" or ":" forms for the header keywords.
            /// </summary>
            CONST1,
            END_CONST,
            VAR_INPUT,
            VAR_OUTPUT,
            VAR_IN_OUT,
            VAR_TEMP,
            VAR,
            END_VAR,
            LABEL,
            END_LABEL,
            BEGIN,
            TITLE,
            TITLE1,
            NAME,
            NAME1,
            AUTHOR,
            AUTHOR1,
            FAMILY,
            FAMILY1,
            REGION,
            NAMESPACE,
            END_NAMESPACE,
        }
    }
}
