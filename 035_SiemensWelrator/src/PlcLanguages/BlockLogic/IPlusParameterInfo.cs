using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Parameter information
    /// </summary>
    [PublicUse]
    public interface IPlusParameterInfo
    {
        /// <summary>
        /// Returns the parameter mode
        /// </summary>
        Mode ParamMode { get; }

        /// <summary>
        /// Returns the parameter type
        /// </summary>
        PlusParamType Type { get; }

        /// <summary>
        /// Returns the predefined type if any, otherwise <see cref="TypeClass.Undef"/>
        /// </summary>
        TypeClass PredefinedType { get; }

        /// <summary>
        /// Returns the reference type number
        /// </summary>
        int RefTypeNumber { get; }

        /// <summary>
        /// Returns the index (in interface section)
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Returns true if this parameter is a write access
        /// </summary>
        bool IsWriteAccess { get; }

        /// <summary>
        /// Returns true if this parameter is a read access
        /// </summary>
        bool IsReadAccess { get; }

        /// <summary>
        /// Returns the type class of this parameter
        /// </summary>
        /// <param name="instructionTypes">Types that were used in the instruction</param>
        TypeClass GetTypeClass(IReadOnlyList<TypeClass> instructionTypes);
    }
}
