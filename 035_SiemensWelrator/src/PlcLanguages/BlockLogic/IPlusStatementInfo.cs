using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Information about a plus statement
    /// </summary>
    [PublicUse]
    public interface IPlusStatementInfo
    {
        /// <summary>
        /// Returns true if this statement has an optional counter byte for multiple parameter
        /// </summary>
        bool HasMultipleParameter { get; }

        /// <summary>
        /// Returns all parameter info's
        /// </summary>
        IPlusParameterInfo[] ParameterInfos { get; }

        /// <summary>
        /// Returns the operator
        /// </summary>
        PlusOperator Operation { get; }

        /// <summary>
        /// Returns <see cref="IPlusParameterInfo"/> for given operand number (starting at 1)
        /// </summary>
        /// <param name="operandNumber">Number of operand. First operand at index 1</param>
        IPlusParameterInfo GetOperandInfo(int operandNumber);
    }
}
