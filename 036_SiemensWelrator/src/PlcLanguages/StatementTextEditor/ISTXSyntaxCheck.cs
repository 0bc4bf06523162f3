using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.StatementTextEditor {
    /// <summary>
    /// Syntax checking of statement lines, parameter assignments and expressions, on top of
    /// IBlockSyntaxCheck.
    /// </summary>
    public interface ISTXSyntaxCheck : IBlockSyntaxCheck {
        /// <summary>
        /// Check a single statement.
        /// </summary>
        /// <param name="supportIdentification">Identification of parts of an STL program.</param>
        /// <param name="uIdProvider">CUIdProvider handling and providing unique ids.</param>
        /// <param name="statLine">Statement text to check.</param>
        /// <param name="xmlDescr">Description of errors found.</param>
        /// <param name="errColumn">Column numbers at that errors were found.</param>
        /// <param name="errorMessages">Messages at the specified column number that indicate the exact position of the errors.</param>
        /// <returns>The method returns a bool value signaling if errors were found (result = false) or not (result = true).</returns>
        bool CheckStatement(int startColumn, IIdentification supportIdentification, IUIdProvider uIdProvider, string statLine, out string xmlDescr, out int[] errColumn, out LanguageEventArgs[] errorMessages, Mnemonic mnemonic);

        /// <summary>
        /// Resolves an operand by a reference id such as the one a segment carries.
        /// </summary>
        ITypeOperand GetTypeOperand(IIdentification supportIdentification, int refId);

        /// <summary>
        /// Same result contract as CheckStatement: true means no errors, with error columns and
        /// messages returned next to the XML description.
        /// </summary>
        bool CheckParaAssignment(IIdentification supportIdentification, IUIdProvider uIdProvider, int gateId, int paraPos, string actParaStr, out string xmlDescr, out int[] errColumn, out LanguageEventArgs[] errorMessages);

        /// <summary>
        /// Expression form of the same check, with the same meaning for the return value and the
        /// out parameters.
        /// </summary>
        bool CheckExpression(IIdentification supportIdentification, IUIdProvider uIdProvider, string actExprStr, out string xmlDescr, out int[] errColumn, out LanguageEventArgs[] errorMessages);

        /// <summary>
        /// checkIt reports whether the returned identifier still needs checking.
        /// </summary>
        string GetLexicalIdent(IIdentification identification, int refId, out bool checkIt);

        /// <summary>
        /// Works from XML produced by an earlier check rather than from raw statement text.
        /// </summary>
        bool ReCheckStatement(IIdentification supportIdentification, IUIdProvider uIdProvider, string xmlStatement, Mnemonic mnemonic, out string xmlDescr, out LanguageEventArgs[] errorMessages);

        bool LogErrors(IIdentification supportIdentification, string xmlStatement, Mnemonic mnemonic, out LanguageEventArgs[] messageCell);

        /// <summary>
        /// xmlDescr is ref: it carries the expression in and the refreshed description out.
        /// </summary>
        bool ReCheckExpression(IIdentification supportIdentification, IUIdProvider uIdProvider, ref string xmlDescr, out LanguageEventArgs[] errorMessages);

        /// <summary>
        /// Classifies a single token; the bool reports whether a token type was found.
        /// </summary>
        bool GetLexicalToken(string singleToken, out TokenType tokenType);

        List<ISplSwType> GetAllowedTypes(string operation, Mnemonic mnemonic);

        /// <summary>
        /// refId returns the reference id of the ident that was found.
        /// </summary>
        IIdent GetIdent(string identString, OperandScope scope, out int refId);

        /// <summary>
        /// Check if a token sequence contains uncommented keywords and return them.
        ///
        /// If a sequence contains uncommented keywords the method will return false, true otherwise.
        /// </summary>
        /// <param name="tokenSequence">The token sequence from which to retrieve the keywords.</param>
        /// <param name="token">The keywords found.</param>
        /// <param name="tokenType">The token types of the keywords found.</param>
        /// <returns>bool True: no keywords found, False: keywords found</returns>
        bool GetTokensOfUncommented(string tokenSequence, Mnemonic mnemonic, out string[] token, out TokenType[] tokenType);

        /// <summary>
        /// Check if a string contains comments and return their start positions and lengths.
        /// </summary>
        /// <param name="input">The string to be checked.</param>
        /// <param name="startpos">The start positions of the comments.</param>
        /// <param name="length">Their lengths.</param>
        /// <returns>Returns true in case of any comment-related error, false otherwise.</returns>
        bool FindComments(string input, out int[] startpos, out int[] length);

        /// <summary>
        /// Check if "something" should be surrounded by single blanks.
        ///
        /// It should be called every time room to insert new characters is made or the current statement
        /// line is prettyfied. It returns true if there should be a blank inserted between the two given
        /// items, false otherwise.
        /// </summary>
        /// <param name="firstNodeType">XmlTokenNodeType for the first item.</param>
        /// <param name="firstTokenType">TokenType for the first item.</param>
        /// <param name="secondNodeType">XmlTokenNodeType for the second item.</param>
        /// <param name="secondTokenType">TokenType for the second item.</param>
        /// <returns>bool True if a blanks are needed, false otherwise.</returns>
        bool NeedsBlanks(XmlTokenNodeType firstNodeType, TokenType firstTokenType, XmlTokenNodeType secondNodeType, TokenType secondTokenType);

        /// <summary>
        /// Display text for one AwlOperator.
        /// </summary>
        string OperatorString(AwlOperator op);

        /// <summary>
        /// Returns the input as display text in German mnemonics for the given token type.
        /// </summary>
        string DisplayStringGermanMnemonic(string tokenType, string input);
    }
}
