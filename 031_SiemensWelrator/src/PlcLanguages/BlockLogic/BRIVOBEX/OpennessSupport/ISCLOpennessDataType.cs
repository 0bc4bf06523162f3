using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Interface for data types.
    /// </summary>
    internal interface ISCLOpennessDataType : ISCLOpennessOperand
    {
        /// <summary>
        /// Type name.
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// True, if TypeName is set.
        /// </summary>
        bool UsedDefined { get; }

        /// <summary>
        /// User defined type operand data.
        /// </summary>
        IUserTypeDataEOM UserTypeOperandData { get; }

        /// <summary>
        /// System defined type operand data.
        /// </summary>
        ISystemTypeDataEOM SystemTypeOperandData { get; }
    }
}
