/*
 * Gives the block-logic code parsing helpers that check arguments, then pass them on, and keeps
 * the mnemonic those helpers use. Each explicit IParserUtilities and IParserUtilitiesInternal
 * member throws ArgumentNullException on a null string where it checks one, then forwards to a
 * same-named member of this class or to a static member of Parser. Several forwards, and the
 * operand parse, read CurrentMnemonic at call time, so the result follows the mnemonic that is
 * active then. That value lives in one field: it starts as Undefined, InitializeCurrentMnemonic
 * fills it from the settings service and keeps it in step with later changes, and two setters can
 * overwrite it directly.
 */
using System;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic {
    /// <summary>ParserUtilities</summary>
    public sealed partial class ParserUtilities : DlcBase, IParserUtilitiesInternal, IParserUtilities, IMnemonicSettingProvider, IOperandSupport {

        /// <summary>
        /// Settings key for the mnemonic. The same constant is used to subscribe, read and write,
        /// so those three always address the same setting.
        /// </summary>
        private const string s_SettingMnemonic = "General/Application/Mnemonic";

        /// <summary>
        /// Only this interface path rejects null; the public static overload below passes its input
        /// straight to the parser.
        /// </summary>
        bool IParserUtilities.IsKeywordInInterface(string input) {
            if (input == null)
                throw new ArgumentNullException(nameof(input));
            return IsKeywordInInterface(input);
        }

        /// <summary>Whether the text is a keyword of an STL statement or declaration (the parser knows them).</summary>
        public static bool IsKeywordInInterface(string input) {
            return Parser.IsKeywordInInterface(input);
        }

        /// <summary>
        /// Only initInfo is checked; expectedType is forwarded unchanged.
        /// </summary>
        void IParserUtilities.UpgradeToDestType(Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo initInfo, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType) {
            if (initInfo == null)
                throw new ArgumentNullException(nameof(initInfo));
            UpgradeToDestType(initInfo, expectedType);
        }

        bool IParserUtilities.IsStep7PlusIdentOrSkz(string ident) {
            if (ident == null)
                throw new ArgumentNullException(nameof(ident));
            return IsStep7PlusIdentOrSkz(ident);
        }

        /// <summary>
        /// The parsed offset is returned, and success reports whether the pattern was accepted.
        /// </summary>
        uint IParserUtilities.ParseArOffset(string pattern, out bool success) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseArOffset(pattern, out success);
        }

        /// <summary>
        /// Unlike the other forwards, this one also passes CurrentMnemonic, so the same text can
        /// give a different pointer value once the mnemonic setting changes.
        /// </summary>
        uint IParserUtilities.ParseBitPointer(string pattern, out bool success) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseBitPointer(pattern, out success, CurrentMnemonic);
        }

        /// <summary>
        /// The block class, token number and block number all come back through out parameters; the
        /// bool result reports whether parsing succeeded.
        /// </summary>
        bool IParserUtilities.ParseBlockTypeNum(string pattern, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass BlType, out int TknNum, out ushort Num) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseBlockTypeNum(pattern, out BlType, out TknNum, out Num);
        }

        bool IParserUtilities.ParseCodeblockTypeNum(string pattern, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass BlType, out int TknNum, out ushort Num) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseCodeblockTypeNum(pattern, out BlType, out TknNum, out Num);
        }

        /// <summary>
        /// The three success flags from the class method are passed back unchanged, without being
        /// merged into one result.
        /// </summary>
        ushort IParserUtilities.ParseDate(string pattern, out bool success0, out bool success1, out bool success2) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseDate(pattern, out success0, out success1, out success2);
        }

        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.S7DateTime IParserUtilities.ParseDateAndTime(string pattern, out bool success0, out bool success1) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseDateAndTime(pattern, out success0, out success1);
        }

        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.S7DateLTime IParserUtilities.ParseDateAndLTime(string pattern, out bool success0, out bool success1) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseDateAndLTime(pattern, out success0, out success1);
        }

        int IParserUtilities.ParseDuration(string pattern, out bool success0, out bool success1, out bool success2, out bool isS5Time) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseDuration(pattern, out success0, out success1, out success2, out isS5Time);
        }

        /// <summary>
        /// Unlike its neighbours, this forward has no null check, so a null pattern goes straight
        /// to the four-argument overload; that overload's last argument is always null here.
        /// </summary>
        bool IParserUtilities.ParseIdentNum(string pattern, out string Ident, out ushort Num) {
            return ParseIdentNum(pattern, out Ident, out Num, null);
        }

        string IParserUtilities.ParseIdent(string pattern, out bool success0) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseIdent(pattern, out success0);
        }

        string[] IParserUtilities.ParsePath(string pattern, out bool success, out bool absolute) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParsePath(pattern, out success, out absolute);
        }

        string IParserUtilities.ParseSKZ(string pattern, out bool syntaxError) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseSKZ(pattern, out syntaxError);
        }

        /// <summary>
        /// All four outputs, including the invalid-character flag and errorChar, come straight from
        /// the class method.
        /// </summary>
        byte[] IParserUtilities.ParseString(string pattern, out bool success0, out bool encodingFailed, out char errorChar, out bool m_HasInvalidChar) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseString(pattern, out success0, out encodingFailed, out errorChar, out m_HasInvalidChar);
        }

        byte[] IParserUtilities.ParseWString(string pattern, out bool success0, out bool encodingFailed, out char errorChar, out bool m_HasInvalidChar) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseWString(pattern, out success0, out encodingFailed, out errorChar, out m_HasInvalidChar);
        }

        int IParserUtilities.ParseTimeOfDay(string pattern, out bool success0, out bool success1) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseTimeOfDay(pattern, out success0, out success1);
        }

        /// <summary>
        /// The 32-bit variant casts the shared binary parser's result to uint, while the ulong
        /// variant below returns it uncast. If that result is a 64-bit value, the default unchecked
        /// conversion keeps only its low 32 bits; for example, 0x1_0000_0001 becomes 1.
        /// </summary>
        uint IParserUtilities.ParseUnderlinedBinaryvalue(string pattern, out bool success, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass InputType, out int NumberOfUnderlines) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return (uint)ParseUnderlinedBinaryvalue(pattern, out success, out InputType, out NumberOfUnderlines);
        }

        /// <summary>
        /// Uses the same ParseUnderlinedBinaryvalue as the uint variant, so both accept the same
        /// input and set the same out values; only the return width differs.
        /// </summary>
        ulong IParserUtilities.ParseUnderlinedLBinaryvalue(string pattern, out bool success, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass InputType, out int NumberOfUnderlines) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseUnderlinedBinaryvalue(pattern, out success, out InputType, out NumberOfUnderlines);
        }

        ushort IParserUtilities.ParseUnderlinedCountervalue(string pattern, out bool success, out int NumberOfUnderlines) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseUnderlinedCountervalue(pattern, out success, out NumberOfUnderlines);
        }

        int IParserUtilities.ParseUnderlinedDInt32value(string pattern, out bool success, out int NumberOfUnderlines) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseUnderlinedDInt32value(pattern, out success, out NumberOfUnderlines);
        }

        float IParserUtilities.ParseUnderlinedFloatvalue(string pattern, out bool success, out int NumberOfUnderlines) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseUnderlinedFloatvalue(pattern, out success, out NumberOfUnderlines);
        }

        double IParserUtilities.ParseUnderlinedDoublevalue(string pattern, out bool success, out int NumberOfUnderlines) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseUnderlinedDoublevalue(pattern, out success, out NumberOfUnderlines);
        }

        /// <summary>
        /// The same cast applies as in the binary case: the hex result is narrowed to uint here but
        /// returned as ulong by the L variant below.
        /// </summary>
        uint IParserUtilities.ParseUnderlinedHexvalue(string pattern, out bool success, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass InputType, out int NumberOfUnderlines) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return (uint)ParseUnderlinedHexvalue(pattern, out success, out InputType, out NumberOfUnderlines);
        }

        ulong IParserUtilities.ParseUnderlinedLHexvalue(string pattern, out bool success, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass InputType, out int NumberOfUnderlines) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseUnderlinedHexvalue(pattern, out success, out InputType, out NumberOfUnderlines);
        }

        short IParserUtilities.ParseUnderlinedInt16value(string pattern, out bool success, out int NumberOfUnderlines) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseUnderlinedInt16value(pattern, out success, out NumberOfUnderlines);
        }

        /// <summary>
        /// Num2 and the three success flags are filled by the class method and handed back
        /// unchanged.
        /// </summary>
        ushort IParserUtilities.ParseUnderlinedNumDotNumvalue(string pattern, out bool success0, out bool success1, out bool success2, out ushort Num2) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseUnderlinedNumDotNumvalue(pattern, out success0, out success1, out success2, out Num2);
        }

        /// <summary>
        /// There is no guard because the argument is an int; the mapping from parser literal to
        /// type is done entirely by the class method.
        /// </summary>
        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass IParserUtilities.ParserLiteral2DataType(int parserLit) {
            return ParserLiteral2DataType(parserLit);
        }

        bool IParserUtilities.ParseDataType(string pattern, out Siemens.Welrator.PlcLanguages.PLInterface.TokenInfo[] tokenInfos) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return ParseDataType(pattern, out tokenInfos);
        }

        /// <summary>
        /// The mnemonic comes from the caller, not from CurrentMnemonic, so text can be split into
        /// tokens under another mnemonic without changing the stored setting. Only input is
        /// checked.
        /// </summary>
        bool IParserUtilities.StringToTokenArray(Siemens.Automation.DomainModel.Mnemonic currentMnemonic, string input, out string[] tokens, out Siemens.Welrator.PlcLanguages.PLInterface.TokenType[] tokenTypes) {
            if (input == null)
                throw new ArgumentNullException(nameof(input));
            return StringToTokenArray(currentMnemonic, input, out tokens, out tokenTypes);
        }

        string IParserUtilities.TitleString(string pattern) {
            if (pattern == null)
                throw new ArgumentNullException(nameof(pattern));
            return TitleString(pattern);
        }

        /// <summary>
        /// valueString is not null-checked here; it is passed as-is.
        /// </summary>
        bool IParserUtilities.IsNumericalConstantWithBase(string valueString) {
            return IsNumericalConstantWithBase(valueString);
        }

        /// <summary>
        /// Picks the mnemonic-dependent string utilities for the mnemonic active at call time, so
        /// the same constant can be formatted differently after the setting changes.
        /// </summary>
        string IParserUtilitiesInternal.GetSimpleConstantString(ulong constValue, TypeClass constType, OperandWidth constWidth, Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format constFormat) {
            return StringUtilities.GetMnemonicDependentUtilities(CurrentMnemonic).GetSimpleConstantString(constValue, constType, constWidth, constFormat);
        }

        bool IParserUtilitiesInternal.IsAlarmType(TypeClass type) {
            return IsAlarmType(type);
        }

        CrossRefAccessKind IParserUtilitiesInternal.GetParameterAccessKind(Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section section) {
            return GetParameterAccessKind(section);
        }

        bool IParserUtilitiesInternal.IsRealConst(string pattern) {
            return IsRealConst(pattern);
        }

        /// <summary>
        /// Only input is checked; plc is passed to the parser as given, together with the current
        /// mnemonic.
        /// </summary>
        bool IParserUtilitiesInternal.IsKeyword(string input, VELVOTROInfo plc) {
            if (input == null)
                throw new ArgumentNullException(nameof(input));
            // delegating to the generated method "bool IsKeyword(string input, Siemens.Automation.DomainModel.Mnemonic currentMnemonic, VELVOTROInfo velvotro)" in Parser.cs
            return Parser.IsKeyword(input, CurrentMnemonic, plc);
        }

        /// <summary>
        /// Each call builds a fresh Parser for the current mnemonic, so no parser state carries
        /// over between calls. The ident manager is set in the initializer before Operand runs.
        /// ident, errColumns and the success flag all come from Operand.
        /// </summary>
        bool IOperandSupport.Parse(IIdentManager identManager, string name, out IIdent ident, out int[] errColumns, CrossRefLocation? xrefLoc) {
            Parser aParser = new Parser(CurrentMnemonic,true) { IdentManager = identManager };
            bool success = aParser.Operand(name, out ident, out errColumns, xrefLoc);
            return success;
        }

        #region CurrentMnemonic

        /// <summary>
        /// The handler is registered before the first read, so a change made right after start-up
        /// is not missed. The handler is then invoked once with null arguments to load the stored
        /// value; it never reads sender or e, so the nulls do no harm. Until this method runs,
        /// CurrentMnemonic stays Undefined.
        /// </summary>
        private void InitializeCurrentMnemonic() {
            ISettingsService settingsService = GetCommonService<ISettingsService>();
            settingsService.AddSettingChangedEventHandler(s_SettingMnemonic, OnMnemonicSettingChanged);
            OnMnemonicSettingChanged(null, null);
        }

        /// <summary>
        /// Every call re-reads the stored int and casts it to Mnemonic without any range check, so
        /// the field mirrors whatever integer the setting holds.
        /// </summary>
        private void OnMnemonicSettingChanged(object sender, SettingChangedEventArgs e) {
            ISettingsService settingsService = GetCommonService<ISettingsService>();
            m_CurrentMnemonic = (Mnemonic)settingsService.GetValue<int>(s_SettingMnemonic);
        }

        /// <summary>
        /// Returns the field as it stands: Undefined before initialisation, otherwise the last
        /// value written by the settings handler or by either setter.
        /// </summary>
        public Mnemonic CurrentMnemonic {
            get {
                return m_CurrentMnemonic;
            }
        }

        /// <summary>
        /// Only the field changes; the setting is not written. The next settings-changed event
        /// therefore replaces this value with the stored one.
        /// </summary>
        public void SetCurrentMnemonicTemporarily(Mnemonic mnemonic) {
            m_CurrentMnemonic = mnemonic;
        }

        /// <summary>
        /// Undefined is the value the property reports until InitializeCurrentMnemonic or a setter
        /// runs.
        /// </summary>
        private Mnemonic m_CurrentMnemonic = Mnemonic.Undefined;

        /// <summary>
        /// The field is updated first, so CurrentMnemonic already shows the new mnemonic before the
        /// settings round-trip completes; the handler then reads back the same value.
        /// </summary>
        void IMnemonicSettingProvider.ChangeMnemonicUserSetting(Mnemonic mnemonic) {
            SetCurrentMnemonicTemporarily(mnemonic);
            ISettingsService settingsService = GetCommonService<ISettingsService>();
            // set the new value in the settings, this will fire a SettingChanged event
            // which will update the parser with the new value (through OnMnemonicSettingChanged)
            settingsService.SetValue<int>(s_SettingMnemonic, (int)mnemonic);
        }
        #endregion

    } // End ParserUtilities

} // End Namespace
