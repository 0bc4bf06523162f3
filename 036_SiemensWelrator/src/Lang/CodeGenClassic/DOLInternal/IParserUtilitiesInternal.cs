using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenClassic.DOLInternal
{
    /// <summary>
    /// ParserUtilities for SPL
    /// </summary>
    public interface IParserUtilitiesInternal :
        IParserUtilities,
        IMnemonicSettingProvider

    {
        /// <summary>
        /// Returns a short simple constant string representation like: D#2008-12-12, S5T#12s340ms, LREAL#-1.7 and word#16#f1f2
        /// </summary>
        /// <param name="constValue">Value of the constant</param>
        /// <param name="constType">Data type</param>
        /// <param name="constWidth">Width</param>
        /// <param name="constFormat">
        /// The constant format is used if it is not NONE. If it is NONE the above formats will be used.
        /// If this parameter is NONE the constant string will be optimized:
        /// e.g.: 10 (int) -> 10 
        ///       10 (uint) -> B#10
        ///       10 (byte) -> B#10
        ///       </param>
        /// <returns>Short simple constant sting</returns>
        string GetSimpleConstantString(ulong constValue, TypeClass constType, OperandWidth constWidth, Format constFormat);
        /// <summary>
        /// Check for alarmtypes
        /// </summary>
        bool IsAlarmType(TypeClass type);
        /// <summary>
        /// Get the access kind of a Parameter depending on its BlockSection
        /// </summary>
        /// <param name="assignedToSection">The section the parameter belongs to</param>
        CrossRefAccessKind GetParameterAccessKind(Section assignedToSection);

        /// <summary>
        /// Checks if the string is in the form of a REAL constant.
        /// </summary>
        /// <param name="pattern">The token to be checked.</param>
        /// <returns>true if the token is REAL constant.</returns>
        bool IsRealConst(string pattern);

        /// <summary>
        /// Whether input is a reserved keyword. The PLC info is passed because the keyword set
        /// depends on the target PLC.
        /// </summary>
        bool IsKeyword(string input, VELVOTROInfo plc);
    }
}
