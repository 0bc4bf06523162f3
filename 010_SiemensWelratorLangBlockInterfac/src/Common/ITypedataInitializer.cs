using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using _TypeDataImpl = Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
    /// <summary>
    /// Sets the fields of a type data instance while it is being built.
    /// </summary>
    internal interface ITypeDataInitializer
    {
        void AssignKind(TypeDataKind kind);

        /// <summary>
        /// Returns the RID as stored, without later interpretation.
        /// </summary>
        RId2 GetRawRid();

        /// <summary>
        /// Assign replaces all type flags; SetTypeFlag adds a single flag.
        /// </summary>
        void AssignTypeFlags(TypeFlags kind);

        void SetTypeFlag(TypeFlags flagToSet);

        void AssignContext(MemberContext context);

        void AssignIsArray(bool isArray);

        /// <summary>
        /// Boundary lets the string length hold a bound instead of only a fixed number.
        /// </summary>
        void AssignStringLength(_TypeDataImpl.Boundary stringLength);

        void AssignArrayDimensions(IDimension[] dimensions);

        /// <summary>
        /// Assigns the type of operand.
        /// </summary>
        /// <param name="operandType">Type of the operand.</param>
        void AssignOperandType(TypeClass operandType);

        /// <summary>
        /// Assigns the size of the element in bits
        /// </summary>
        /// <param name="elementBitSize">Number of bits</param>
        void AssignElementBitSize(uint elementBitSize);

        /// <summary>
        /// Sets the type to invalid and the kind to error
        /// </summary>
        void SetToInvalid(string errorId, TypeErrorCategory typeErrorCategory = TypeErrorCategory.Major);
    }
}
