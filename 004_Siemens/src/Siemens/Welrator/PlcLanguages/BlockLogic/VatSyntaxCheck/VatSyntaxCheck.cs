/*
 * Turns text typed into observe and modify tables into operand idents and typed constants by
 * normalizing the text and handing it to one of two language-specific parsers. ParseAddress trims
 * the input, picks the mnemonic language through CheckUserInput and retries a failed parse as
 * double-quoted text. ParseValue maps the display format to an expected type, adds a format
 * prefix, then tries BCD, radix numbers and block, timer or counter numbers before the general
 * parser, and finally a quoted-text parse. Parser errors and logged feedback collect in one shared
 * message list that callers read through ErrorMessageCell or ErrorMessageCellArray and reset with
 * ClearErrorMessages. Attach has to run first so the working context, VAT service and parser
 * utilities are available.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.VatSyntaxCheck
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.SettingsService;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.PLInternal;
    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
    using Siemens.Welrator.Lang.UserInputHandling;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Exceptions;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using Siemens.Welrator.PlcLanguages.VatService;

    /// <summary>The block logic dlc object to implement VAT syntax check services.</summary>
    public class VatSyntaxCheck : IDlc, IVatSyntaxCheck, IDisposable, IVatInputString
    {
        /// <summary>
        /// One parser per mnemonic language, both created in the constructor and reused by every
        /// call; ParseInput guards each use with Lock and Unlock and resets the per-call properties
        /// afterwards.
        /// </summary>
        private readonly Parser m_GermanParser;
        private readonly Parser m_InternationalParser;
        /// <summary>
        /// Set by Attach and also by Clone; CurrentMnemonic falls back to it when no VAT service is
        /// loaded, and LoadParserUtilities needs it to fetch the parser utilities.
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>Ident manager instance</summary>
        private IIdentManager m_IdentManager;

        /// <summary>
        /// Extra characters tolerated by the single-line sanitizer check in ParseInput, filled once
        /// by the static constructor with the C0 controls, DEL with the C1 controls, and one more
        /// code point.
        /// </summary>
        private static readonly ushort[] m_additionalAllowedCharactersForSingleLineRule;

        /// <summary>
        /// Loaded by LoadVatService during Attach; when present it is the source of the current
        /// mnemonic and the publisher of the mnemonic change event.
        /// </summary>
        private IVatService m_VatService;

        /// <summary>
        /// Not cleared at the start of a parse, so messages pile up across calls until
        /// ClearErrorMessages or a text fallback resets them. Entries can be null, because results
        /// of feedback logging are added even when no feedback context is set.
        /// </summary>
        private List<IMessageCell> m_Messages = new List<IMessageCell>();

        /// <summary>
        /// Fetched through LoadParserUtilities; stays null while no working context is attached.
        /// </summary>
        private IParserUtilities m_ParserUtilities;

        /// <summary>
        /// Handed to the parser for the duration of each parse and used for every message this
        /// class logs itself; null means no feedback messages are produced.
        /// </summary>
        private IFeedbackContext m_FeedbackContext = null;

        /// <summary>
        /// When true, SetFormat reformats inputs that already carry a STRING#, CHAR#, WCHAR# or
        /// WSTRING# prefix, and AddFormatToTextInput rebuilds them instead of returning them
        /// unchanged.
        /// </summary>
        private bool m_IsDebuggingTool = false;

        /// <summary>Gets the <see cref="IParserUtilities" /> instance.</summary>
        /// <value>The <see cref="IParserUtilities" /> instance.</value>
        public IParserUtilities ParserUtilities
        {
            get
            {
                // Attach normally loads the utilities; this retry covers an access before a
                // working context was attached and still yields null in that case.
                if (this.m_ParserUtilities == null)
                {
                    this.LoadParserUtilities();
                }

                return this.m_ParserUtilities;
            }
        }

        /// <summary>
        /// Requires Attach to have set a working context whenever no VAT service could be loaded,
        /// because the fallback branch reads from it.
        /// </summary>
        private Mnemonic CurrentMnemonic
        {
            get
            {
                if (m_VatService != null)
                {
                    return m_VatService.CurrentMnemonic;
                }

                return m_WorkingContext.GetCurrentMnemonic();
            }
        }

        static VatSyntaxCheck()
        {
            List<ushort> items = new List<ushort>();
            // C0 control range, both ends inclusive.
            for (ushort c = 0x0000; c <= 0x001F; c++)
                items.Add(c);

            // DEL and the C1 control range, both ends inclusive.
            for (ushort c = 0x007F; c <= 0x009f; c++)
                items.Add(c);

            items.Add(0x200C); // ZERO WIDTH NON-JOINER

            m_additionalAllowedCharactersForSingleLineRule = items.ToArray();
        }

        /// <summary>Initializes a new instance of the <see cref="VatSyntaxCheck" /> class.</summary>
        public VatSyntaxCheck()
        {
            this.m_IsDebuggingTool = false;
            // Both parsers exist from construction on, so GetParser has a parser for every
            // mnemonic value.
            this.m_GermanParser = new Parser(Mnemonic.German, true);
            this.m_InternationalParser = new Parser(Mnemonic.International, true);
        }

        #region IDlc

        /// <inheritdoc/>
        bool IDlc.Attach(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // Order matters: the VAT service and the parser utilities are both fetched through the
            // working context, so it has to be stored first.
            m_WorkingContext = workingContext;
            LoadVatService();
            LoadParserUtilities();

            return true;
        }

        /// <inheritdoc/>
        string IDlc.ClassName => GetType().Name;

        /// <inheritdoc/>
        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // The context is stored on this instance as well; the new instance gets only the
            // context through Attach, not the feedback context, ident manager, debugging flag or
            // collected messages.
            m_WorkingContext = workingContext;
            IDlc newInstance = new VatSyntaxCheck();
            newInstance.Attach(workingContext);

            return newInstance;
        }

        /// <inheritdoc/>
        void IDlc.Detach()
        {
        }

        /// <inheritdoc/>
        void IDlc.PostAttach()
        {
        }

        /// <inheritdoc/>
        void IDlc.PreDetach()
        {
        }

        /// <inheritdoc/>
        PreDetachResults IDlc.CanUnload
        {
            get
            {
                // Unloading is reported as possible in every state.
                return PreDetachResults.Success;
            }
        }

        /// <inheritdoc/>
        IWorkingContext IDlc.WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }

        #endregion

        /// <summary>
        /// Set the feedback context used for getting feedback messages
        /// </summary>
        public IFeedbackContext FeedbackContext
        {
            get { return this.m_FeedbackContext; }
            set { this.m_FeedbackContext = value; }
        }

        /// <summary>
        /// Set the ident manager to be used
        /// </summary>
        public IIdentManagerExternal IdentManager
        {
            get { return this.m_IdentManager; }
            // The value is kept only when it also implements IIdentManager; any other object
            // leaves the field null.
            set { this.m_IdentManager = value as IIdentManager; }
        }

        /// <summary>
        /// Returns an array of reference to error messages if available
        /// </summary>
        public IMessageCell[] ErrorMessageCellArray
        {
            // A copy of the list, so later parses do not change an array already handed out.
            get { return this.m_Messages.ToArray(); }
        }

        /// <summary>
        /// Returns a reference to last error message if available
        /// </summary>
        public IMessageCell ErrorMessageCell
        {
            // Most recent message, or null when the list is empty; ParseValue also uses this to
            // decide whether to add its own generic parse error.
            get { return this.m_Messages.LastOrDefault(); }
        }

        /// <summary>
        /// Parse the input string.
        /// If the output ident is not set or set to null check the error message.
        /// </summary>
        /// <param name="input">String of operand</param>
        /// <param name="ident">Ident of parsed operand</param>
        /// <param name="xrefLoc">CrossRef location of this ident, for deletion</param>
        /// <returns>True if success</returns>
        public bool ParseAddress(
            string input,
            out IIdent ident,
            CrossRefLocation? xrefLoc)
        {
            // Delegates with createTag set to false.
            return this.ParseAddress(input, out ident, xrefLoc, false);
        }

        /// <summary>
        /// Parse the input string.
        /// If the output ident is not set or set to null check the error message.
        /// </summary>
        /// <param name="input">String of operand</param>
        /// <param name="ident">Ident of parsed operand</param>
        /// <param name="xrefLoc">CrossRef location of this ident, for deletion</param>
        /// <param name="createTag">Flag whether Tag name is parsed or not.</param>
        /// <returns>True if success</returns>
        public bool ParseAddress(
            string input,
            out IIdent ident,
            CrossRefLocation? xrefLoc,
            bool createTag)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // Blanks at both ends are dropped before the language and keyword checks, so those
            // checks see the bare text.
            input = input.Trim();

            Mnemonic inputMnemonic;
            // Chooses which of the two parsers runs and may wrap a keyword in double quotes.
            input = CheckUserInput(input, out inputMnemonic);

            // Address parsing leaves the expected type open as Unknown.
            bool parsed = this.ParseInput(input, out ident, xrefLoc, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Unknown, inputMnemonic, createTag);
            if (ident == null)
            {
                // If the parser fails treat the input string as text.
                m_Messages.Clear();

                // Messages from the first attempt are discarded, so after a retry the list holds
                // only errors of the text attempt.
                string inputAsText = input;

                // Only a missing quote is added: Motor becomes "Motor", and "Motor becomes "Motor"
                // with just the closing quote appended.
                if (!inputAsText.StartsWith("\""))
                {
                    inputAsText = "\"" + input;
                }

                if (!inputAsText.EndsWith("\""))
                {
                    inputAsText += "\"";
                }

                // The retry keeps the same language and createTag setting, and its result replaces
                // that of the first attempt.
                parsed = this.ParseInput(
                    inputAsText,
                    out ident,
                    xrefLoc,
                    Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Unknown,
                    inputMnemonic,
                    createTag);
            }

            // ParseInput resets ident to null whenever it fails, so a failed call never hands back
            // a half-registered ident.
            return parsed;
        }

        /// <summary>
        /// Parse the input string and create a constant matching the given format.
        /// If the output constant is null check the error message
        /// </summary>
        /// <param name="input">String of operand</param>
        /// <param name="format">Format the input should be parsed with</param>
        /// <param name="constant">Constant of parsed operand</param>
        /// <param name="xrefLoc">CrossRef location of this ident, for deletion</param>
        /// <returns>True if success</returns>
        public bool ParseValue(
            string input,
            Format format,
            out IConstant constant,
            CrossRefLocation? xrefLoc)
        {
            // With Unknown as expected type, the radix and BCD parsers pick a type from the size
            // of the value.
            return this.ParseValue(input, format, TypeClass.Unknown, out constant, xrefLoc);
        }

        /// <summary>
        /// Parse the input string and create a constant matching the given format and expected type.
        /// The parser tries to find a matching type for the given constant, if it doesn't match the fallback
        /// to expected type is the first possible type (convertable). If the output constant is null
        /// check the error message
        /// </summary>
        /// <param name="input">String of operand</param>
        /// <param name="format">Format the input should be parsed with</param>
        /// <param name="expectedType">Type the constant should match to</param>
        /// <param name="constant">Constant of parsed operand</param>
        /// <param name="xrefLoc">CrossRef location of this ident, for deletion</param>
        /// <returns>True if success</returns>
        public bool ParseValue(
            string input,
            Format format,
            TypeClass expectedType,
            out IConstant constant,
            CrossRefLocation? xrefLoc)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // Keeps the untrimmed original for the final text fallback.
            string userInput = input;

            // Text formats keep blanks at both ends since they are part of the value; every other
            // format is trimmed.
            if ((format != Format.Char)
                && (format != Format.Character)
                && (format != Format.String)
                && (format != Format.Wchar)
                && (format != Format.Wstring)
                && (format != Format.WideString))
            {
                input = input.Trim();
            }

            IIdent ident = null;
            // Starts as the caller's expected type; text formats override it in the switch below.
            TypeClass opType = expectedType;

            switch (format)
            {
                case Format.DecUnsigned:
                    // A minus sign rejects unsigned decimal input unless a single quote is
                    // present, e.g. -5 fails here with a range message while '-5' moves on to the
                    // quoted-literal path.
                    if (input.Contains("-") && (!input.Contains("'")))
                    {
                        constant = null;
                        // The message is null when no feedback context is set, and that null is
                        // still appended to the list.
                        IMessageCell message = this.FeedbackContext?.Log(
                                                        "FeedbackBlocklogic",
                                                        "BL_DEBUG_VALUE_RANGE",
                                                        DisplayStrategy.Dialog);

                        this.m_Messages.Add(message);
                        return false;
                    }

                    break;
                case Format.Char:
                    opType = TypeClass.Char;
                    break;
                case Format.Character:
                case Format.String:
                    opType = TypeClass.String;
                    break;
                case Format.Wchar:
                    opType = TypeClass.Wchar;
                    break;
                case Format.Wstring:
                case Format.WideString:
                    opType = TypeClass.Wstring;
                    break;
                case Format.AnyPointer:
                    break;
                case Format.Float:
                    break;
                case Format.HwObject:
                    break;
                default:
                    break;
            }

            // Accept 1 and 0 as boolean values
            if (format == Format.Bool)
            {
                // Lowercasing leaves digits alone; only exactly 1 and 0 are mapped, so 01 stays as
                // it is.
                if (input.ToLower(CultureInfo.InvariantCulture).Equals("1"))
                {
                    input = "true";
                }
                else if (input.ToLower(CultureInfo.InvariantCulture).Equals("0"))
                {
                    input = "false";
                }
            }

            bool parsed = false;
            // Single-quoted input is taken as a literal unless a wide text type is expected; any
            // non-text type is replaced by Char, e.g. 'A' with expected type Int is parsed as
            // Char.
            if (input.StartsWith("'") && input.EndsWith("'")
                && (opType != TypeClass.Wchar) && (opType != TypeClass.Wstring))
            {
                switch (opType)
                {
                    case TypeClass.Char:
                    case TypeClass.String:
                        break;
                    default:
                        opType = TypeClass.Char;
                        break;
                }

                // Quoted literals skip the numeric parsers and go straight to the general parser
                // in the current language.
                parsed = this.ParseInput(input, out ident, xrefLoc, opType, this.CurrentMnemonic, false);
            }
            else
            {
                // Adds a format prefix so the parsers below see typed syntax, e.g. 1F with
                // Format.Hex and no expected type becomes 16#1F.
                input = this.SetFormat(input, format, opType);

                // Order is significant: BCD, then radix numbers, then block, timer and counter
                // numbers, then the general parser; the first success wins, and each specific
                // parser returns false when its pattern does not match.
                if (this.ParseBCD(input, expectedType, out ident, xrefLoc))
                {
                    parsed = true;
                }
                else if (this.ParseRadix(input, expectedType, out ident, xrefLoc))
                {
                    parsed = true;
                }
                else if (this.ParseNumber(input, expectedType, out ident, xrefLoc))
                {
                    parsed = true;
                }
                else if (this.ParseInput(input, out ident, xrefLoc, opType, this.CurrentMnemonic, false))
                {
                    parsed = true;
                }
                else
                {
                    parsed = false;
                }
            }

            if (!parsed && ident == null)
            {
                // If the parser fails treat the input string as text.
                IMessageCell[] oldMessages = this.m_Messages.ToArray();
                // The current messages are saved so the errors of the non-text attempt can be
                // restored if the text attempt fails too.
                this.m_Messages.Clear();

                IIdent textIdent = null;
                // Quotes are added only when neither end has one, e.g. Motor becomes "Motor" while
                // "Motor is passed on unchanged.
                if (!userInput.StartsWith("\"") && !userInput.EndsWith("\""))
                {
                    userInput = "\"" + userInput + "\"";
                }

                bool parsedAsText = this.ParseInput(userInput, out textIdent, xrefLoc, opType, this.CurrentMnemonic, false);
                if (parsedAsText)
                {
                    ident = textIdent;
                    parsed = parsedAsText;
                }
                else
                {
                    if (textIdent != null && xrefLoc != null)
                    {
                        this.IdentManager.DeleteLocation(xrefLoc.Value, textIdent.RefId);
                    }

                    // The text attempt's errors are dropped and the earlier ones restored, so the
                    // caller sees why the value itself was rejected.
                    m_Messages = new List<IMessageCell>(oldMessages);
                }
            }

            // Only constants are returned; any other kind of ident yields null here and is handled
            // as a failure below.
            constant = ident as IConstant;
            // A constant linked to a tag is replaced by a plain constant with the same display
            // string, value and format flags; the tagged constant's reference is removed at the
            // given location or, without a location, entirely.
            if (constant != null && constant.TagRef != null)
            {
                IConstant newConstant = IdentManager.IdentFactory.CreateConstant(xrefLoc, constant.AbsDispString, constant.ConstantValue, constant.FormatFlags);
                if (xrefLoc.HasValue)
                {
                    IdentManager.DeleteLocation(xrefLoc.Value, constant.RefId);
                }
                else
                {
                    IdentManager.DeleteReference(constant.RefId);
                }

                constant = newConstant;
            }

            // Failure path: makes sure at least one message exists, releases any ident that was
            // created but is not a usable constant, and returns false with a null constant.
            if (!parsed || constant == null)
            {
                // A generic parse-value message is added only when nothing was recorded; it is
                // null without a feedback context, and that null is still appended.
                if (this.ErrorMessageCell == null)
                {
                    IMessageCell parseValueMessage = null;

                    if (m_FeedbackContext != null)
                    {
                        var values = new object[] { input };
                        MessageCellParameters parameters = new MessageCellParameters(null, null, true, values);
                        parseValueMessage = m_FeedbackContext.Log("FeedbackBlocklogic", "BL_VATSYNTAX_PARSEVALUE", Siemens.Automation.CommonServices.DisplayStrategy.Dialog, parameters);
                    }

                    this.m_Messages.Add(parseValueMessage);
                }

                // Covers idents that parsed but are not constants, e.g. an operand address, whose
                // cross-reference would otherwise remain.
                if (ident != null && xrefLoc != null)
                {
                    this.IdentManager.DeleteLocation(xrefLoc.Value, ident.RefId);
                }

                constant = null;
                parsed = false;
            }

            return parsed;
        }

        /// <summary>
        /// Clear the error messages previously issued
        /// </summary>
        public void ClearErrorMessages()
        {
            this.m_Messages.Clear();
        }

        /// <summary>
        /// Gets the string representation of the given ident in use in the current language
        /// </summary>
        /// <param name="ident">Input ident</param>
        /// <returns>String which gets displayed in the GUI edit box</returns>
        public string GetSymbolStringForIdent(IIdent ident)
        {
            if (ident == null)
            {
                return string.Empty;
            }

            // The lexical utilities are chosen by the current mnemonic, so the text follows the
            // language setting at the time of the call.
            return StringUtilities.GetMnemonicDependentUtilities(this.CurrentMnemonic).GetLexicalIdentString(ident);
        }

        /// <summary>
        /// Verification if the operand can be use in the observe/modify tables
        /// </summary>
        /// <param name="ident">The operand</param>
        /// <returns>true if the operand can be observe</returns>
        public bool IsObservableOperand(IIdent ident)
        {
            if (ident == null)
            {
                return false;
            }

            // Operands marked as syntax errors or data type errors are excluded; false is passed
            // through unchanged to the data type check.
            if (VatValidationHelper.IsSyntaxErrorOperand(ident) || VatValidationHelper.IsDataTypeErrorOperand(ident, false))
            {
                return false;
            }

            return true;
        }

        /// <summary>Formats the input operand according to the descirbed format and the data type of the input operand.</summary>
        /// <param name="input">Input operand</param>
        /// <param name="format">Format to be used for formatting the input.</param>
        /// <param name="opType">The type which is expected for input operand.</param>
        /// <returns>The formatted input as string</returns>
        string IVatInputString.SetFormatPrefix(string input, Format format, TypeClass opType)
        {
            // Null stays null and an empty string yields an empty string, before any format
            // handling.
            if (input == null)
            {
                return input;
            }

            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            // Unlike ParseValue, Wstring maps to Wchar and Character to Char here; the resulting
            // type only decides which branch below adds the prefix.
            switch (format)
            {
                case Format.Character:
                case Format.Char:
                    opType = TypeClass.Char;
                    break;
                case Format.Wchar:
                case Format.Wstring:
                    opType = TypeClass.Wchar;
                    break;
                case Format.String:
                    opType = TypeClass.String;
                    break;
                case Format.WideString:
                    opType = TypeClass.Wstring;
                    break;
                case Format.AnyPointer:
                    break;
                case Format.Float:
                    break;
                case Format.HwObject:
                    break;
                case Format.DecUnsigned:
                    break;
                default:
                    break;
            }

            // Single-quoted input with a non-text expected type is handled as Char.
            if ((input.StartsWith("'") && input.EndsWith("'"))
                && (opType != TypeClass.Char) && (opType != TypeClass.String)
                && (opType != TypeClass.Wchar) && (opType != TypeClass.Wstring))
            {
                opType = TypeClass.Char;
            }

            if (format == Format.Bool)
            {
                if (input.ToLower(CultureInfo.InvariantCulture).Equals("1"))
                {
                    input = "true";
                }
                else if (input.ToLower(CultureInfo.InvariantCulture).Equals("0"))
                {
                    input = "false";
                }
            }
            else
            {
                // Text types are prefixed only when not single-quoted; other types only when no #
                // appears, e.g. 12 with Format.Hex becomes 16#12 while 16#12 is returned as it is.
                if ((opType == TypeClass.Char) || (opType == TypeClass.Wchar)
                    || (opType == TypeClass.String) || (opType == TypeClass.Wstring))
                {
                    // Parse Char( Char('ABC') )
                    if (!(input.StartsWith("'") && input.EndsWith("'")))
                    {
                        input = this.SetFormat(input, format, opType);
                    }
                }
                else if (!input.Contains("#"))
                {
                    input = this.SetFormat(input, format, opType);
                }
            }

            return input;
        }

        /// <summary>
        /// Null or empty text is never an absolute operand; otherwise both languages are tried,
        /// current language first, so the answer does not depend on the language setting.
        /// </summary>
        bool IVatInputString.RepresentsAbsoluteOperand(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            // The input may be an absolute operand in either language (I100, Q3.4 or E100, A3.4).
            Mnemonic mn = this.CurrentMnemonic;
            Mnemonic secondMnemonic = (mn == Mnemonic.German)
                                      ? Mnemonic.International
                                      : Mnemonic.German;

            if (this.ParserUtilities.IsAbsoluteOperand(mn, input)
                || this.ParserUtilities.IsAbsoluteOperand(secondMnemonic, input))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Exposes the static pattern check through the interface.
        /// </summary>
        bool IVatInputString.IsAFloatingPointNumber(string input)
        {
            return IsAFloatingPointNumber(input);
        }

        /// <inheritdoc/>
        void IVatInputString.SetIsDebuggingTool(bool isDebuggingTool)
        {
            this.m_IsDebuggingTool = isDebuggingTool;
        }

        #region IDisposable Members

        /// <summary>
        /// Unsubscribes from the VAT service and drops every service reference; the two parsers
        /// themselves stay with the instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool cleanManagedResources)
        {
            // The flag is not consulted, so managed references are released in both cases; the
            // event is removed before m_VatService is cleared because afterwards the unsubscribe
            // would find no service.
            this.SignOutMnemonicChangedEvent();
            this.m_FeedbackContext = null;
            this.m_IdentManager = null;
            this.m_Messages.Clear();
            this.m_ParserUtilities = null;
            this.m_VatService = null;
            this.m_WorkingContext = null;
        }
        #endregion

        /// <summary>
        /// Parse the input string and apppend information to output parameters
        /// </summary>
        /// <param name="input">String of operand</param>
        /// <param name="ident">Ident of parsed operand</param>
        /// <param name="xrefLoc">CrossRef location of this ident, for deletion</param>
        /// <param name="opType">Type the constant should match to</param>
        /// <param name="inputMnemonic">Language the input is parsed in</param>
        /// <param name="createTag">Flag whether Tag name is parsed or not.</param>
        /// <returns>True if success</returns>
        private bool ParseInput(
            string input,
            out IIdent ident,
            CrossRefLocation? xrefLoc,
            TypeClass opType,
            Mnemonic inputMnemonic,
            bool createTag)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            bool parsed = false;
            ident = null;

            // German input uses the German parser; every other value, including Unknown, uses the
            // international one.
            Parser parser = this.GetParser(inputMnemonic);

            if (parser == null)
            {
                throw new BlockLogicException("Parser not available!");
            }

            // Both parsers are shared across calls, so their properties are set per call here and
            // reset in the finally block.
            parser.FeedbackContext = this.m_FeedbackContext;

            // Parser errors reach m_Messages only through this subscription. The finally block,
            // or the branch for a lock not taken, removes it, so a later call never reports into
            // this instance twice.
            parser.SetError += this.OnParserError;

            parser.WorkingContext = this.m_WorkingContext;
            // Lock guards the shared parser; when it is not obtained the call fails without adding
            // any message.
            if (parser.Lock())
            {
                parser.IdentManager = (IIdentManager)this.IdentManager;

                try
                {
                    // Parsing runs only when the sanitizer check returns -1; any other result
                    // leaves parsed false with no message added.
                    if (StringSanitizer.Check(input, RuleSet.SingleLine, m_additionalAllowedCharactersForSingleLineRule) == -1)
                    {
                        int[] numbers;
                        // The numbers output is not used further.
                        parsed = parser.Operand(input, out ident, out numbers, xrefLoc, opType, createTag);
                    }
                }
                catch (CoreException e)
                {
                    // Each handler records one feedback message, clears the ident and rethrows, so
                    // the exception still reaches the caller while the finally block releases the
                    // parser.
                    ident = null;
                    this.HandleException(e);
                    parsed = false;
                    throw;
                }
                catch (NotSupportedException e)
                {
                    ident = null;
                    this.HandleException(e);
                    parsed = false;
                    throw;
                }
                catch (ArgumentNullException exc)
                {
                    ident = null;
                    this.HandleException(exc);
                    parsed = false;
                    throw;
                }
                catch (Exception e)
                {
                    ident = null;
                    this.HandleException(e);
                    parsed = false;
                    throw;
                }
                finally
                {
                    // Undoes the setup so the shared parser keeps no ident manager, error handler
                    // or feedback context between calls.
                    parser.IdentManager = null;
                    parser.Unlock();
                    parser.SetError -= this.OnParserError;
                    parser.FeedbackContext = null;
                }
            }
            else
            {
                parsed = false;
                parser.SetError -= this.OnParserError;
            }

            // A failed parse can still have produced an ident; its cross-reference at the given
            // location is removed and the ident discarded, so callers see null on every failure.
            if (!parsed && ident != null)
            {
                if (xrefLoc != null && xrefLoc.HasValue)
                {
                    this.IdentManager.DeleteLocation(xrefLoc.Value, ident.RefId);
                }

                ident = null;
            }

            return parsed;
        }

        private Parser GetParser(Mnemonic inputMnemonic)
        {
            if (inputMnemonic == Mnemonic.German)
            {
                return this.m_GermanParser;
            }

            return this.m_InternationalParser;
        }

        /// <summary>
        /// Parse a bcd formated input (BCD#-23_0)
        /// </summary>
        /// <param name="input">The input BCD-formated string</param>
        /// <param name="expectedType">Expected data type</param>
        /// <param name="ident">The created ident</param>
        /// <param name="xrefLoc">CrossRef location of this ident, for deletion</param>
        /// <returns>True if successful</returns>
        private bool ParseBCD(
            string input,
            TypeClass expectedType,
            out IIdent ident,
            CrossRefLocation? xrefLoc)
        {
            bool result = false;
            ident = null;

            // Accepts BCD# with an optional sign and digits with underscores, case-insensitive,
            // e.g. bcd#-12_3; anything else returns false untouched.
            Regex reBCD = new Regex(@"^BCD#(?<sign>(\+|\-)?)(?<number>[\d_]+)\s*$", RegexOptions.IgnoreCase);
            Match match = reBCD.Match(input);
            if (match.Success)
            {
                string number = match.Groups["number"].Value;
                // Underscores only separate digits.
                number = number.Replace("_", string.Empty);

                // Widen the bit size until the number plus one sign tetrade fits.
                // A negative sign is stored as a leading "8" tetrade.
                int bitSize = (int)expectedType.TypeToBitsize();
                // A type without a bit size starts at 8 bits.
                if (bitSize == 0)
                {
                    bitSize = 8;
                }

                // Example: 123 needs (3 + 1) * 4 = 16 bits, so 8 doubles to 16; a 16-digit number
                // needs 68 bits but the loop stops at 64.
                while (((number.Length + 1) * 4) > bitSize && bitSize < 64)
                {
                    bitSize *= 2;
                }

                // After widening, the expected type is replaced by the unordered type for the new
                // width.
                if (bitSize != (int)expectedType.TypeToBitsize())
                {
                    expectedType = ((uint)bitSize).BitsizeToWidth().WidthToUnorderedType();
                }

                string sign = match.Groups["sign"].Value;
                // Example for -123 at 16 bits: the pad length is 16 / 4 - 1 = 3, 123 already has
                // three digits, and 8123 is the text parsed next; -5 at 32 bits becomes 80000005.
                if ((sign != null) && (sign == "-"))
                {
                    int paddLength = bitSize / 4 - 1;
                    if (paddLength > 0)
                    {
                        number = number.PadLeft(paddLength, '0');
                    }

                    number = "8" + number;
                }

                // The BCD digits are read as hexadecimal so each decimal digit fills one nibble,
                // while the original input stays the display string.
                result = this.ParseRadix(input, number, 16, Format.Bcd, expectedType, out ident, xrefLoc);
            }

            return result;
        }

        /// <summary>
        /// Parse a variation of a number with radix (2#0101, B#16#1F, ...)
        /// </summary>
        /// <param name="input">The input number string</param>
        /// <param name="expectedType">Expected data type</param>
        /// <param name="ident">The created ident</param>
        /// <param name="xrefLoc">CrossRef location of this ident, for deletion</param>
        /// <returns>True if successful</returns>
        private bool ParseRadix(
            string input,
            TypeClass expectedType,
            out IIdent ident,
            CrossRefLocation? xrefLoc)
        {
            bool result = false;
            ident = null;

            Format format;

            // Optional B#, W#, DW# or LW# prefix, then radix 2, 8 or 16 and the digits, e.g.
            // DW#16#FF_FF or 2#0101.
            Regex reRadix = new Regex(@"^(?<prefix>(B|W|DW|LW)#)?(?<radix>(2|8|16))#(?<number>[0-9A-F_]+)\s*$", RegexOptions.IgnoreCase);
            Match match = reRadix.Match(input);
            if (match.Success)
            {
                // The radix group matches only 2, 8 or 16, so int.Parse always gets a valid number
                // here.
                int radix = int.Parse(match.Groups["radix"].Value);
                switch (radix)
                {
                    case 2: format = Format.Bin; break;
                    case 8: format = Format.Oct; break;
                    case 16: format = Format.Hex; break;
                    default: format = Format.None; break;
                }

                TypeClass prefixType = TypeClass.Unknown;

                // An absent prefix gives an empty group and therefore Unknown.
                switch (match.Groups["prefix"].Value.ToLower(CultureInfo.InvariantCulture))
                {
                    case "lw#": prefixType = TypeClass.LWord; break;
                    case "dw#": prefixType = TypeClass.DWord; break;
                    case "w#": prefixType = TypeClass.Word; break;
                    case "b#": prefixType = TypeClass.Byte; break;
                    default: prefixType = TypeClass.Unknown; break;
                }

                string number = match.Groups["number"].Value;
                number = number.Replace("_", string.Empty);

                // A hexadecimal input without a type prefix gets the prefix of the expected type.
                if ((prefixType == TypeClass.Unknown)
                    && (expectedType == TypeClass.Byte)
                    && format == Format.Hex)
                {
                    input = "B#16#" + number;
                }
                else if ((prefixType == TypeClass.Unknown)
                         && (expectedType == TypeClass.Word)
                         && (format == Format.Hex))
                {
                    input = "W#16#" + number;
                }
                else if ((prefixType == TypeClass.Unknown)
                         && (expectedType == TypeClass.DWord)
                         && (format == Format.Hex))
                {
                    input = "DW#16#" + number;
                }
                else if ((prefixType == TypeClass.Unknown)
                         && (expectedType == TypeClass.LWord)
                         && (format == Format.Hex))
                {
                    input = "LW#16#" + number;
                }

                // Without a prefix, an expected type that IdentInfo reports as unordered becomes
                // the type used for the constant.
                if ((prefixType == TypeClass.Unknown)
                    && IdentInfo.IsUnorderedType(expectedType))
                {
                    prefixType = expectedType;
                }

                // Digits invalid for the radix, such as 2#102, pass the pattern but fail
                // conversion in the overload below, which then returns false.
                result = this.ParseRadix(input, number, radix, format, prefixType, out ident, xrefLoc);
            }

            return result;
        }

        /// <summary>
        /// Parse a block, timer or counter number (FB12, DB3, T5, C7, ...)
        /// </summary>
        /// <param name="input">The input number string</param>
        /// <param name="expectedType">Expected data type</param>
        /// <param name="ident">The created ident</param>
        /// <param name="xrefLoc">CrossRef location of this ident, for deletion</param>
        /// <returns>True if successful</returns>
        private bool ParseNumber(
            string input,
            TypeClass expectedType,
            out IIdent ident,
            CrossRefLocation? xrefLoc)
        {
            bool result = false;
            ident = null;

            // Optional %, a block, timer or counter letter group, optional blanks and digits with
            // underscores, e.g. FB 12 or %DB3.
            Regex reNumber = new Regex(@"^[%]{0,1}(?<type>(SFC|SFB|SDB|FC|FB|DB|T|C))\s*(?<number>[\d_]+)\s*$", RegexOptions.IgnoreCase);
            Match match = reNumber.Match(input);
            if (match.Success)
            {
                string type = match.Groups["type"].Value.ToLower(CultureInfo.InvariantCulture);
                // The letters have to agree with the expected type, with DB accepted for both
                // BlockDb and DbAny; otherwise the method returns false even though the pattern
                // matched.
                if ((expectedType == TypeClass.BlockSfb && type == "sfb")
                    || (expectedType == TypeClass.BlockSfc && type == "sfc")
                    || (expectedType == TypeClass.BlockFb && type == "fb")
                    || (expectedType == TypeClass.BlockFc && type == "fc")
                    || (expectedType == TypeClass.BlockSdb && type == "sdb")
                    || (expectedType == TypeClass.BlockDb && type == "db")
                    || (expectedType == TypeClass.Timer && type == "t")
                    || (expectedType == TypeClass.Counter && type == "c")
                    || (expectedType == TypeClass.DbAny && type == "db"))
                {
                    string number = match.Groups["number"].Value;
                    number = number.Replace("_", string.Empty);

                    // The letters are dropped and only the digits, e.g. 12 from FB12, go to the
                    // general parser with Word as the type.
                    result = this.ParseInput(number, out ident, xrefLoc, TypeClass.Word, this.CurrentMnemonic, false);
                }
            }

            return result;
        }

        /// <summary>
        /// Converts the digits with the given radix and creates a constant whose display is the
        /// original text and whose type is widened to fit the value.
        /// </summary>
        private bool ParseRadix(
            string display,
            string inputValue,
            int radix,
            Format format,
            TypeClass opType,
            out IIdent ident,
            CrossRefLocation? xrefLoc)
        {
            if (display == null)
            {
                throw new ArgumentNullException("display");
            }

            if (inputValue == null)
            {
                throw new ArgumentNullException("inputValue");
            }

            ident = null;

            // Parse the input number using the given radix.
            ulong number = 0;
            try
            {
                // Digits invalid for the radix or values above 64 bits end in false without a
                // message.
                number = Convert.ToUInt64(inputValue, radix);
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }

            // guess type if necessary
            switch (opType)
            {
                // Word and Int widen with the value: above 0xFFFF Int becomes DInt and Word
                // becomes DWord, above 0xFFFFFFFF both become LWord; e.g. 16#12345 as Int gives
                // DInt.
                case TypeClass.Word:
                case TypeClass.Int:
                    if (number > 0xffffffff)
                    {
                        opType = TypeClass.LWord;
                    }
                    else if (number > 0xffff)
                    {
                        if ((opType == TypeClass.Int) || (opType == TypeClass.DInt))
                        {
                            opType = TypeClass.DInt;
                        }
                        else
                        {
                            opType = TypeClass.DWord;
                        }
                    }

                    break;
                // Double-word types can only widen to LWord.
                case TypeClass.DWord:
                case TypeClass.DInt:
                    if (number > 0xffffffff)
                    {
                        opType = TypeClass.LWord;
                    }

                    break;
                case TypeClass.LWord:
                    break;
                // Any other type, Byte and Unknown included, is replaced by the smallest of Byte,
                // Word, DWord and LWord that holds the value, so B#16#1FF gives Word.
                default:
                    opType = TypeClass.Byte;

                    if (number > 0xffffffff)
                    {
                        opType = TypeClass.LWord;
                    }
                    else if (number > 0xffff)
                    {
                        opType = TypeClass.DWord;
                    }
                    else if (number > 0xff)
                    {
                        opType = TypeClass.Word;
                    }

                    break;
            }

            // create info
            IInitInfo info = this.IdentManager.CreateInitInfo();
            info.Value64 = number;
            info.DataType = opType;
            info.ConstantFormat = format;

            // create ident
            ident = this.IdentManager.IdentFactory.CreateConstant(xrefLoc, display, info, FormatFlags.None);

            if (ident == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Decides whether the input needs a format prefix and adds the one matching the display
        /// format; double-quoted names, DbAny operands and already prefixed input pass through.
        /// </summary>
        private string SetFormat(string input, Format format, TypeClass opType)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            bool performCorrection = false;

            // Double-quoted input is a symbolic name and is never prefixed.
            if (input.StartsWith("\"") && input.EndsWith("\""))
            {
                return input;
            }
            else if (opType == TypeClass.DbAny)
            {
                return input;
            }
            else if (this.m_IsDebuggingTool && this.InputContainsStringTypePrefix(input))
            {
                performCorrection = true;
            }
            else if (((opType == TypeClass.Char) || (opType == TypeClass.Wchar)) &&
                       (!(input.StartsWith("'") && input.EndsWith("'")) && !InputContainsFormatPrefix(input)))
            {
                performCorrection = true;
            }
            else if (((opType == TypeClass.String) || (opType == TypeClass.Wstring)) &&
                       (!(input.StartsWith("'") && input.EndsWith("'")) && !InputContainsFormatPrefix(input)))
            {
                performCorrection = true;
            }
            else if (!InputContainsFormatPrefix(input) && !IsAFloatingPointNumber(input))
            {
                performCorrection = true;
            }

            // Remove wchar#-prefix if found.
            if (format == Format.Wstring && input.ToLowerInvariant().StartsWith("wchar#"))
            {
                input = input.Remove(0, 6);
                performCorrection = true;
            }

            if (!performCorrection)
            {
                return input;
            }

            // Each format maps to its literal prefix; formats not listed return the input
            // unchanged.
            switch (format)
            {
                case Format.Real:
                    input = this.SetFormatReal(input);
                    break;
                case Format.Bin:
                    input = "2#" + input;
                    break;
                case Format.Dec:
                case Format.DecUnsigned:
                    input = "10#" + input;
                    break;
                case Format.Pointer:
                case Format.AnyPointer:
                    input = "P#" + input;
                    break;
                case Format.Character:
                case Format.String:
                case Format.Char:
                case Format.Wchar:
                case Format.Wstring:
                case Format.WideString:
                    input = this.AddFormatToTextInput(format, input);
                    break;
                case Format.Bytes:
                    input = "B#(" + input + ")";
                    break;
                case Format.Hex:
                    input = "16#" + input;
                    break;
                case Format.Counter:
                    input = "C#" + input;
                    break;
                case Format.Time:
                    input = this.SetFormatTime(input, opType);
                    break;
                case Format.Date:
                    input = "D#" + input;
                    break;
                case Format.TimeOfDay:
                    // Long time of day gets LTOD#, e.g. 10:00 expected as LTimeOfDay becomes
                    // LTOD#10:00; every other type gets TOD#.
                    if (opType == TypeClass.LTimeOfDay)
                    {
                        input = "LTOD#" + input;
                    }
                    else
                    {
                        input = "TOD#" + input;
                    }

                    break;
                case Format.S5Time:
                    input = "S5T#" + input;
                    break;
                case Format.Oct:
                    input = "8#" + input;
                    break;
                case Format.Bcd:
                    input = "BCD#" + input;
                    break;
                case Format.DateTime:
                    // DTL gets DTL#, the listed 64-bit types get LDT#, and every other type DT#.
                    if (opType == TypeClass.Dtl)
                    {
                        input = "DTL#" + input;
                    }
                    else if ((opType == TypeClass.LWord) || (opType == TypeClass.LReal)
                             || (opType == TypeClass.ULInt) || (opType == TypeClass.LInt)
                             || (opType == TypeClass.LDateAndTime) || (opType == TypeClass.LTimeOfDay)
                             || (opType == TypeClass.LTime))
                    {
                        input = "LDT#" + input;
                    }
                    else
                    {
                        input = "DT#" + input;
                    }

                    break;
                case Format.HwObject:
                    input = "X#(" + input + ")";
                    break;
                default:
                    return input;
            }

            return input;
        }

        private string AddFormatToTextInput(Format format, string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            if ((format != Format.Char) && (format != Format.Character)
                 && (format != Format.String) && (format != Format.Wchar)
                 && (format != Format.Wstring) && (format != Format.WideString))
            {
                throw new ArgumentException("The format " + format.ToString() + " is not supported.", "format");
            }

            // Outside the debugging tool an already prefixed text is kept; inside it the text is
            // rebuilt with its own prefix and any missing quotes.
            if (!this.m_IsDebuggingTool && this.InputContainsStringTypePrefix(input))
            {
                return input;
            }

            string symbolicInput = input;
            string parsedPrefix = null;

            // Separate user input got get an eventual already contained type prefix from the input, so that
            // the prefix does not get handled as text input and gets doubled.
            Regex regExFormat = new Regex(@"^(?<prefix>(STRING|CHAR|WCHAR|WSTRING)#)?(?<text>(.*))", RegexOptions.IgnoreCase);
            Match matchFormat = regExFormat.Match(input);
            if (matchFormat.Success)
            {
                parsedPrefix = matchFormat.Groups["prefix"].Value;
                symbolicInput = matchFormat.Groups["text"].Value;
            }

            // Get the correct string format prefix if no prefix was set at the text input.
            if (string.IsNullOrEmpty(parsedPrefix))
            {
                // Only Wchar, Wstring and WideString get a default prefix; e.g. ABC with
                // Format.String becomes 'ABC' and with Format.Wchar becomes wchar#'ABC'.
                if (format == Format.Wchar)
                {
                    parsedPrefix = "wchar#";
                }
                else if (format == Format.Wstring || format == Format.WideString)
                {
                    parsedPrefix = "wstring#";
                }
            }

            StringBuilder formatStringBuilder = new StringBuilder();

            if (!string.IsNullOrEmpty(parsedPrefix))
            {
                formatStringBuilder.Append(parsedPrefix);
            }

            // Quotes are added per side, so 'ABC becomes 'ABC' and ABC' becomes 'ABC'.
            if (!symbolicInput.StartsWith("'", StringComparison.InvariantCultureIgnoreCase))
            {
                // Prepend '
                formatStringBuilder.Append("'");
            }

            formatStringBuilder.Append(symbolicInput);

            if (!symbolicInput.EndsWith("'", StringComparison.InvariantCultureIgnoreCase))
            {
                // Append '
                formatStringBuilder.Append("'");
            }

            return formatStringBuilder.ToString();
        }

        private string SetFormatReal(string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // Whole numbers get .0 appended, e.g. -3 becomes -3.0.
            Regex reRegex = new Regex(@"^[-+]?\d+$");

            if (reRegex.IsMatch(input))
            {
                input += ".0";
            }
            else
            {
                // Mantissa with exponent but no point gets .0 inserted, e.g. 2e5 becomes 2.0e5; a
                // bare exponent such as e3 becomes .0e3 because the number group is optional.
                // Other text is returned unchanged.
                reRegex = new Regex(@"^(?<number>([-+]?\d+))?(?<exponent>[eE][-+]?\d+)$");
                Match match = reRegex.Match(input);
                if (match.Success)
                {
                    string number = match.Groups["number"].Value;
                    string exponent = match.Groups["exponent"].Value;
                    input = number + ".0" + exponent;
                }
            }

            return input;
        }

        internal static bool IsAFloatingPointNumber(string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // A point followed by at least one digit is required; the part before it and the
            // exponent are optional, e.g. .5 and -1.5e3 match while 15 and 1e3 do not.
            Regex reRegex = new Regex(@"^([-+]?\d+)?\.\d+([eE][-+]?\d+)?$");
            Match match = reRegex.Match(input);
            if (match.Success)
            {
                return true;
            }

            return false;
        }

        private string SetFormatTime(string input, TypeClass opType)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // Text made only of digits and signs counts as milliseconds, e.g. 500 becomes T#500ms;
            // text with units such as 2s is only prefixed.
            Regex reRegex = new Regex(@"^([\d+-]+)\s*$");

            if (reRegex.IsMatch(input))
            {
                input += "ms";
            }

            // LTime and LTimeOfDay use the LT# prefix, every other type T#.
            if (opType == TypeClass.LTime || opType == TypeClass.LTimeOfDay)
            {
                return "LT#" + input;
            }

            return "T#" + input;
        }

        private void LoadVatService()
        {
            // Loads at most once per instance and subscribes right away, matching the unsubscribe
            // in Dispose.
            if ((m_VatService == null) && (m_WorkingContext != null))
            {
                m_VatService = m_WorkingContext.DlcManager.Load("PlcLanguages.VatService") as IVatService;
                SignInMnemonicChangedEvent();
            }
        }

        private void SignInMnemonicChangedEvent()
        {
            if (m_VatService != null)
            {
                m_VatService.MnemonicChangedEventBussinessLogic += OnMnemonicChangedEventHandler;
            }
        }

        private void SignOutMnemonicChangedEvent()
        {
            if (m_VatService != null)
            {
                m_VatService.MnemonicChangedEventBussinessLogic -= OnMnemonicChangedEventHandler;
            }
        }

        /// <summary>
        /// The current mnemonic is read on demand through CurrentMnemonic, so no state is updated
        /// here.
        /// </summary>
        private void OnMnemonicChangedEventHandler(object sender, SettingChangedEventArgs e)
        {
        }

        /// <summary>
        /// Subscribed in ParseInput only while a parse runs, so each error the parser raises lands
        /// in the shared list.
        /// </summary>
        private void OnParserError(LanguageEventArgs e)
        {
            this.m_Messages.Add(e.Message);
        }

        /// <summary>
        /// Checks if the input is an absolut operand - if yes its parsed in the corresponding language, otherwise the current language is used.
        /// Checks if the input can be interpreted as a keyword
        /// </summary>
        /// <param name="input">The operand as string which should be parsed.</param>
        /// <param name="inputMnemonic">Used as an output parameter to report in which language the input is parsed</param>
        /// <returns>checked input </returns>
        private string CheckUserInput(string input, out Mnemonic inputMnemonic)
        {
            if (this.CurrentMnemonic == Mnemonic.Unknown)
            {
                // This case can happen if the SymbolServices encounter an issue while initializing.
                inputMnemonic = Mnemonic.Unknown;
                return input;
            }

            // The current language is checked first, so text that is an absolute operand in both
            // languages is parsed in the current one.
            Mnemonic mn = this.CurrentMnemonic;
            Mnemonic secondMnemonic = (mn == Mnemonic.German)
                                      ? Mnemonic.International
                                      : Mnemonic.German;

            if (this.ParserUtilities.IsAbsoluteOperand(mn, input))
            {
                inputMnemonic = mn;
                return input;
            }
            else if (this.ParserUtilities.IsAbsoluteOperand(secondMnemonic, input))
            {
                inputMnemonic = secondMnemonic;
                return input;
            }

            // Wrap an input, which can be a keyword into "...". This will ensure that an input
            // consisting of keyword will be interpreted as text.
            ITargetInfoContainer targetContainer = IecplUtilities.GetTargetInfo(this.IdentManager.ExternalContext.ContextObject);
            // Keywords are checked against both languages and the target of the ident manager's
            // context object, so the ident manager has to be set before ParseAddress runs.
            if (Parser.IsKeyword(input, mn, targetContainer) || Parser.IsKeyword(input, secondMnemonic, targetContainer))
            {
                if (!input.StartsWith("\""))
                {
                    input = "\"" + input;
                }

                if (!input.EndsWith("\""))
                {
                    input = input + "\"";
                }
            }

            // Otherwise the input is parsed in the current language.
            inputMnemonic = mn;

            return input;
        }

        private void LoadParserUtilities()
        {
            if (this.m_ParserUtilities == null)
            {
                // Fetched from the common services of the working context; without a context the
                // field stays null and the next access retries.
                this.m_ParserUtilities = this.m_WorkingContext == null
                    ? null
                    : ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IParserUtilities>(this.m_WorkingContext);
            }
        }

        /// <summary>
        /// Records one logged feedback message for any caught exception, whatever its type; nothing
        /// is recorded without a feedback context.
        /// </summary>
        private void HandleException(System.Exception e)
        {
            if (this.m_FeedbackContext == null)
            {
                return;
            }

            IMessageCell message = this.m_FeedbackContext.Log(
                                            "FeedbackBlocklogic",
                                            "BL_INVALID_VERSION_STRING",
                                            DisplayStrategy.Dialog);

            this.m_Messages.Add(message);
        }

        private static bool InputContainsFormatPrefix(string input)
        {
            // B# Byte
            // W# Word
            // DW# Double word
            // LW# Long word
            // 10# Decimal
            // T#, TIME# Time
            // LT#, LTIME# Long time
            // S5T#, S5TIME# S5 time
            // D#, DATE# Date
            // DT#, DATE_AND_TIME# Date and time
            // LDT# Date and long time
            // DTL# Date and long time
            // TOD#, TIME_OF_DAY# Time of day
            // LTOD#, LTIME_OF_DAY# Long time of day
            // BCD# BCD
            // C# Counter
            // L# Integer
            // P# Pointer
            // X# ANY/HWOBJECT
            // 2# Binary
            // 16# Hexadecimal
            // 8# Octal
            // LREAL Long real
            // REAL Real
            Regex reRegex = new Regex(@"^((B|W|DW|LW)#)?(2|8|16)#.+", RegexOptions.IgnoreCase);
            // The first pattern covers radix literals with an optional width prefix, e.g.
            // DW#16#FF.
            Match match = reRegex.Match(input);
            if (match.Success)
            {
                return true;
            }

            // Case-insensitive and at least one character must follow #, so T# alone counts as
            // unprefixed while t#5s counts as prefixed.
            reRegex = new Regex(@"^(10|T|LT|TIME|LTIME|S5T|S5TIME|D|DATE|DT|LDT|" +
                @"DATE_AND_TIME|DTL|TOD|LTOD|LTIME_OF_DAY|TIME_OF_DAY|" +
                @"BCD|C|L|P|X|" +
                @"B|LREAL|REAL|LINT|DINT|INT|SINT|ULINT|IDINT|UINT|USINT|LWORD|DWORD|WORD|BYTE|BOOL|LW|DW|W|B|" +
                @"STRING|CHAR|WCHAR|WSTRING)#.+",
                RegexOptions.IgnoreCase);
            match = reRegex.Match(input);
            if (match.Success)
            {
                return true;
            }

            return false;
        }

        private bool InputContainsStringTypePrefix(string input)
        {
            // Only the four text-type prefixes count, case-insensitive, and text must follow the
            // #.
            Regex reRegex = new Regex(@"^(STRING|CHAR|WCHAR|WSTRING)#.+", RegexOptions.IgnoreCase);
            Match match = reRegex.Match(input);
            if (match.Success)
            {
                return true;
            }

            return false;
        }
    }
}
