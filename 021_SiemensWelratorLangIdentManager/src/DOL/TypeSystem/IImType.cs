using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem
{
    /// <summary>
    /// Contains the data which describes a datatype
    /// </summary>
    public interface IImType
    {
        /// <summary>
        /// Returns the encapsulated <see cref="ISplSwType"/>, if this object contains one.
        /// Returns null otherwise, for example for the type Block
        /// </summary>
        ISplSwType SplSwType { get; }

        /// <summary>
        /// Always returns something.
        /// </summary>
        ISplType SplType { get; }

        /// <summary>
        /// Returns the type size in bits.
        /// </summary>
        Int32 BitSize { get; }

        /// <summary>
        /// Helperfunction, implementation is in ImTypeCommon.
        /// </summary>
        Boolean IsBoolType { get; }

        /// <summary>
        /// Helperfunction, implementation is in ImTypeCommon.
        /// </summary>
        Boolean IsUndefType { get; }

        /// <summary>
        /// Helperfunction, implementation is in ImTypeCommon.
        /// </summary>
        Boolean IsReferenceType { get; }

        /// <summary>
        /// True when the described type is valid.
        /// </summary>
        Boolean IsValidType { get; }

        TypeClass TypeClass { get; }

        /// <summary>
        /// Compared separately from name and type by ImTypeCompareState.
        /// </summary>
        UInt32 Rid { get; }

        String Name { get; }

        Boolean RepresentsAnSplType { get; }

        /// <summary>
        /// Operand width of the type.
        /// </summary>
        OperandWidth Width { get; }
    }
}
