/*
 * Parses literal, identifier, path and data type text into typed values. Most parse methods return
 * the value and report success through one or more out flags, one for each part of the input. It
 * also classifies identifiers and keywords, splits input into tokens for a mnemonic, maps parser
 * literals to TypeClass, encodes bit pointers and checks init values. Through the inherited
 * mnemonic members, the current mnemonic can be passed to IsAbsoluteOperand, GetRange and
 * StringToTokenArray.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    public interface IParserUtilities : IMnemonicSettingProvider
    {
        /// <summary>
        /// A value must be returned even when parsing fails, so success0 and success1 decide
        /// whether the returned S7DateLTime can be used.
        /// </summary>
        S7DateLTime ParseDateAndLTime(String pattern, out bool success0, out bool success1);
        /// <summary>
        /// Besides success0, the out values report an encoding failure and an invalid character
        /// separately, and errorChar returns one character; ParseString below has the same shape.
        /// </summary>
        byte[] ParseWString(String pattern, out bool success0, out bool encodingFailed, out char errorChar, out bool hasInvalidChar);
        /// <summary>
        /// Returns a bool and passes the block class and two numbers through out parameters;
        /// ParseCodeblockTypeNum has the same signature.
        /// </summary>
        bool ParseBlockTypeNum(String pattern, out BlockClass BlType, out int TknNum, out ushort Num);
        bool ParseCodeblockTypeNum(String pattern, out BlockClass BlType, out int TknNum, out ushort Num);
        bool HasDoubleQuotes(string pattern);
        string TitleString(string pattern);
        /// <summary>
        /// Each Underlined method returns a count through NumberOfUnderlines. The hex and binary
        /// ones also report the TypeClass chosen for the input, and the L variants return ulong
        /// instead of uint.
        /// </summary>
        uint ParseUnderlinedHexvalue(string pattern, out bool success, out TypeClass InputType, out int NumberOfUnderlines);
        ulong ParseUnderlinedLHexvalue(string pattern, out bool success, out TypeClass InputType, out int NumberOfUnderlines);
        ushort ParseUnderlinedCountervalue(string pattern, out bool success, out int NumberOfUnderlines);
        uint ParseUnderlinedBinaryvalue(string pattern, out bool success, out TypeClass InputType, out int NumberOfUnderlines);
        ulong ParseUnderlinedLBinaryvalue(string pattern, out bool success, out TypeClass InputType, out int NumberOfUnderlines);
        Int16 ParseUnderlinedInt16value(string pattern, out bool success, out int NumberOfUnderlines);
        Int32 ParseUnderlinedDInt32value(string pattern, out bool success, out int NumberOfUnderlines);
        float ParseUnderlinedFloatvalue(string pattern, out bool success, out int NumberOfUnderlines);
        double ParseUnderlinedDoublevalue(string pattern, out bool success, out int NumberOfUnderlines);
        /// <summary>
        /// Returns the first number, passes the second through Num2, and reports three separate
        /// success flags.
        /// </summary>
        ushort ParseUnderlinedNumDotNumvalue(string pattern, out bool success0, out bool success1, out bool success2, out ushort Num2);
        /// <summary>
        /// isS5Time is set alongside the three success flags, while the parsed duration comes back
        /// as the Int32 result.
        /// </summary>
        Int32 ParseDuration(string pattern, out bool success0, out bool success1, out bool success2, out bool isS5Time);
        ushort ParseDate(string pattern, out bool success0, out bool success1, out bool success2);
        Int32 ParseTimeOfDay(string pattern, out bool success0, out bool success1);
        S7DateTime ParseDateAndTime(string pattern, out bool success0, out bool success1);
        byte[] ParseString(String pattern, out bool success0, out bool encodingFailed, out char errorChar, out bool hasInvalidChar);
        string ParseIdent(string pattern, out bool success0);
        /// <summary>
        /// Unlike the other parsers, this one reports syntaxError, so true here means failure.
        /// </summary>
        string ParseSKZ(string pattern, out bool syntaxError);
        bool ParseIdentNum(String pattern, out string Ident, out ushort Num);
        /// <summary>
        /// The path comes back as an array of segments, and absolute tells whether the parsed path
        /// is absolute.
        /// </summary>
        string[] ParsePath(string pattern, out bool success, out bool absolute);
        bool IsStep7PlusIdentOrSkz(string ident);
        bool IsStep7PlusIdent(string ident);
        bool IsKeywordInInterface(string input);
        /// <summary>
        /// Returns nothing, so any change to match expectedType has to happen on the passed
        /// initInfo object.
        /// </summary>
        void UpgradeToDestType(IInitInfo initInfo, TypeClass expectedType);
        /// <summary>
        /// The mnemonic is passed explicitly, so callers can test against a mnemonic other than
        /// CurrentMnemonic.
        /// </summary>
        bool IsAbsoluteOperand(Mnemonic currentMnemonic, string absOperandString);
        TypeClass ParserLiteral2DataType(int parserLit);
        bool ParseDataType(string input, out TokenInfo[] tokenInfos);

        /// <summary>
        /// ParseBitPointer and ParseArOffset return a uint with a success flag; GetBitPointerCoding
        /// builds a uint from range, width, byte number and bit number.
        /// </summary>
        uint ParseBitPointer(string pattern, out bool success);
        uint ParseArOffset(string pattern, out bool success);
        uint GetBitPointerCoding(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth width, ushort byteNumber, ushort bitNumber);
        /// <summary>
        /// One overload reads the range from a string under the given mnemonic; the other reads it
        /// from a single character with no mnemonic.
        /// </summary>
        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange GetRange(string input, Mnemonic mnemonic);
        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange GetRange(char input);
        bool StringToTokenArray(Mnemonic currentMnemonic, string input, out string[] tokens, out TokenType[] tokenTypes);

        /// <summary>
        /// Checks if a given string as valid initialization value for the given type.
        /// </summary>
        /// <param name="valueString">to be checked</param>
        /// <param name="expectedType">for value</param>
        /// <param name="initValue">with parsed value - valid if returned result is true</param>
        /// <returns>true if string is valid init value for the given type, otherwise false</returns>
        bool InitValue(string valueString, TypeClass expectedType, out IInitInfo initValue);

        /// <summary>
        /// Returns true, if the string is a unterminated number with base, otherwise false.
        /// </summary>
        /// <param name="valueString"></param>
        /// <returns></returns>
        bool IsNumericalConstantWithBase(string valueString);
    }
}
