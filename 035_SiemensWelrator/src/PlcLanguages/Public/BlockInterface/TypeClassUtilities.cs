using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    /// The kind of type data a type class stands for in a block interface.
    /// </summary>
    public static class TypeClassUtilities
    {
        /// <summary>
        /// Invalid for an unknown type; System for the system data types; Struct for a structure; DataType for a user
        /// data type; MultiFB for an instance of a function block; Elementary for the others.
        /// </summary>
        public static TypeDataKind GetTypeDataKind(this TypeClass type)
        {
            if (type == TypeClass.Unknown || type == TypeClass.Invalid)
            {
                return TypeDataKind.Invalid;
            }
            if (type.IsSystemDataType())
            {
                return TypeDataKind.System;
            }
            if (type == TypeClass.Struct)
            {
                return TypeDataKind.Struct;
            }
            if (type == TypeClass.UDT || type == TypeClass.Udt || type == TypeClass.Block_UDT)
            {
                return TypeDataKind.DataType;
            }
            if (type == TypeClass.Block_FB || type == TypeClass.Multi_FB || type == TypeClass.MultiFB)
            {
                return TypeDataKind.MultiFB;
            }
            return TypeDataKind.Elementary;
        }
    }
}
