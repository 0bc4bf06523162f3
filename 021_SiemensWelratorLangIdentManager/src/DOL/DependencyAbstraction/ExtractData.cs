using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.DataAbstraction;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Safety.SafetySubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction
{
    /// <summary>
    /// Static access to shared methods to extract data from different sources
    /// </summary>
    internal static class ExtractData
    {
        #region Local TempConstantData generation from IImConstant

        /// <summary>
        /// Create a TempConstantData from an initInfo
        /// </summary>
        /// <param name="display">the value of the initInfo as string</param>
        /// <param name="constValue">the initInfo provided by the parser</param>
        /// <param name="formatFlags">the format flags provided for the parser</param>
        /// <param name="pu">a wrapper on the workingContext</param>
        /// <param name="mddTagInfo">additional info for evaluating ARef variables</param>
        /// <param name="checkAbsAnyPointerFunc">Func which checks pointer/AnyPointers</param>
        /// <returns>the TempConstantData</returns>
        internal static TempConstantData FromInitInfo(
            string display
            , IInitInfo constValue
            , FormatFlags formatFlags
            , IParserUtilities pu
            , MddTagInfo mddTagInfo
            , Func<TypeClass, IInitInfo, DOLExternal.Ident.IdentStates> checkAbsAnyPointerFunc
        )
        {
            // Type, bit size and width come from the display string together with the parsed
            // value; only the type and bit size are used below, and the width is discarded.
            TypeSystem.IImType type;
            uint bitsize;
            OperandWidth width;
            IdentManagerInternalHelper.GetConstantAttributes(pu, display, constValue, out type, out bitsize, out width);
            // get value and value type
            long value;
            CoreBlob expValue;
            IdentManagerInternalHelper.GetConstantValues(constValue, out value, out expValue);

            // Types not handled in the switch keep validValue, so only pointer, any, ARef and
            // character types can produce an error state here.
            var state = DOLExternal.Ident.IdentStates.validValue;
            switch (type.TypeClass)
            {
                case TypeClass.S7Pointer:
                case TypeClass.S7Any:
                    // Pointer, Any -> verify that values correspond to abs
                    state = checkAbsAnyPointerFunc.Invoke(type.TypeClass, constValue);

                    // If no error, the state is valid.
                    if (state == 0)
                    {
                        state = DOLExternal.Ident.IdentStates.validValue;
                    }
                    break;
                case TypeClass.ARef:
                    // ARef constants are checked against the MDD tag info instead of the pointer
                    // check, with the same rule that zero becomes validValue.
                    state = IdentManagerInternalHelper.CheckARefConstant(constValue, mddTagInfo);

                    // If no error, the state is valid.
                    if (state == 0)
                    {
                        state = DOLExternal.Ident.IdentStates.validValue;
                    }
                    break;
                case TypeClass.WString:
                case TypeClass.String:
                case TypeClass.Char:
                case TypeClass.WChar:
                    // Character types are parsed again from the display text into constValue
                    // before the check, so the check runs on the string that was actually typed.
                    IdentBl.Constant.ParseCharString(constValue, display, pu);
                    state = IdentBl.Constant.CheckParsedCharString(constValue);
                    break;
            }

            // A local literal has no name, immediate scope and no safety flag; only the state
            // carries what the checks found.
            var data = IdentModelDataProvider.CreateTempIdentData(string.Empty, OperandScope.Immediate, 0, false,
                                                                  new List<int>(), state);
            var tempOperandData = IdentModelDataProvider.CreateTempOperandData(type, null, bitsize, data);

            var tempConstData = IdentModelDataProvider.CreateTempConstantData(constValue, display, false, formatFlags,
                                                                              tempOperandData);

            // This has to run after the constant data exists, because for String and WString it
            // replaces the bit size taken from the type with one derived from the parsed string.
            SetBitSizeCalculatedFromInitInfoForStringTypes(tempConstData);

            return tempConstData;
        }

        #endregion

        #region Global TempConstantData generation from IIMConstant

        /// <summary>
        /// Create a TempConstantData from an IIMConstant
        /// </summary>
        /// <param name="constant">
        /// the constant which should be converted
        /// </param>
        /// <param name="parseValueFunc">
        /// A method for parsing the value string, this is required because IIMConstant only holds the value strings.
        /// </param>
        /// <param name="safetySubsystem">
        /// the ISafetySubsystem
        /// </param>
        /// <param name="parseConstants">Access to creation of InitInfo</param>
        /// <returns>a TempConstantData</returns>
        internal static TempGlobalConstantData FromConstant(IIMConstant constant, Func<string, TypeClass, IInitInfo> parseValueFunc, ISafetySubsystem safetySubsystem, IParseConstants parseConstants)
        {
            var type = constant.TypeAndBitsize;
            var valueAsText = constant.Value;

            // The validity flags from the constant decide whether parsing is tried at all; parse
            // errors are OR-ed into these flags later.
            DOLExternal.Ident.IdentStates initError = constant.IsConstantValid();
            IInitInfo initInfo = null;

            // Parse the value only if one is given and its bit value is supported.
            if ((initError & DOLExternal.Ident.IdentStates.noValue) == 0 
                && (initError & DOLExternal.Ident.IdentStates.bitConstant02NotSupported) == 0)
            {
                initInfo = parseValueFunc.Invoke(constant.Value, type.TypeClass);
            }
            FormatFlags formatFlags = FormatFlags.Empty;
            if (initInfo != null)
            {
                long value;
                CoreBlob expValue;
                IdentManagerInternalHelper.GetConstantValues(initInfo, out value, out expValue);
                // The character string check is OR-ed into the existing flags, so an earlier error
                // is never lost.
                initError = initError | IdentBl.Constant.CheckParsedCharString(initInfo);
                if (initError != DOLExternal.Ident.IdentStates.validValue)
                {
                    // If any error bit is set, validValue is cleared so the state never claims
                    // valid and erroneous at the same time.
                    initError = initError & ~DOLExternal.Ident.IdentStates.validValue;
                }
                formatFlags = initInfo.ConstantFormatFlags;
            }
            else
            {
                // An unsupported bit constant keeps its own flag; every other case without parsed
                // data, including a parser that returns null, is reduced to noValue alone.
                if ((initError & DOLExternal.Ident.IdentStates.bitConstant02NotSupported) == 0)
                {
                    // If no values are given then state is noValue
                    initError = DOLExternal.Ident.IdentStates.noValue;
                }
                // An empty init info is created so the constant data never holds a null init info.
                initInfo = parseConstants.CreateInitInfo();
            }
            var data = IdentModelDataProvider.CreateTempIdentData(constant.Name, OperandScope.Global, 0, safetySubsystem.IsSafetyConstant(constant), null, initError);

            var tempOperandData = IdentModelDataProvider.CreateTempOperandData(type, null,
                (uint)type.BitSize, data);

            // The raw value text is stored as the display string even when parsing failed, so the
            // text the user entered is kept.
            TempConstantData tempConstData = IdentModelDataProvider.CreateTempConstantData(initInfo, valueAsText, true,
                formatFlags,
                tempOperandData);

            // finally
            return new TempGlobalConstantData(constant.StorageObject.Get(), tempConstData);
        }

        #endregion

        #region helpers

        /// <summary>
        /// For String and WString the bit size becomes 8 per character of the parsed string; for
        /// example "abc" gives 24. Other types, and strings without a parsed value, keep their bit
        /// size.
        /// </summary>
        public static void SetBitSizeCalculatedFromInitInfoForStringTypes(TempConstantData constantData)
        {
            if (constantData == null)
            {
                return;
            }

            if (constantData.SwType.TypeClass == TypeClass.String || constantData.SwType.TypeClass == TypeClass.WString)
            {
                if (constantData.InitInfoValue?.StringVal != null)
                {
                    // The product is computed as int before the cast to uint.
                    constantData.BitSize = (uint) (constantData.InitInfoValue.StringVal.Length*8);
                    return;
                }
            }

            constantData.BitSize = constantData.BitSize;
        }

        #endregion
    }
}
