using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG
{
    /// <summary>
    /// converter between SoftwareType and TypeClass and its string representation for serialization purposes
    /// </summary>
    public interface IFLGOperandTypeStringConverter
    {
        /// <summary>
        /// These conversions must round-trip: the string written for a type has to read back as the
        /// same type.
        /// </summary>
        string GetString(ISplSwType operandSoftwareType);
        
        string GetString(TypeClass operandType);

        /// <summary>
        /// Reverses GetString(ISplSwType).
        /// </summary>
        ISplSwType GetOperandSoftwareType(string operandTypeString);

        /// <summary>
        /// Reverses GetString(TypeClass).
        /// </summary>
        TypeClass GetOperandType(string operandTypeString);
    }
}
