/*
 * Maps operand type strings to TypeClass or ISplSwType and back to strings; a TypeClass also maps
 * to an ISplSwType, either alone or with a number and name.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler {
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    public interface IOperandTypeStringConverter {
        TypeClass GetOperandType(string operandTypeString);

        ISplSwType GetOperandSoftwareType(string operandTypeString);

        ISplSwType GetOperandSoftwareType(TypeClass typeClass);

        ISplSwType GetSplType(TypeClass type, uint number, string name);

        string GetString(TypeClass operandType);

        string GetString(ISplSwType type);
    }
}
