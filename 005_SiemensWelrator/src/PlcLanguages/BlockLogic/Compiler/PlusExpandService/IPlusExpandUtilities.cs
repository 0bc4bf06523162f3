namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService {
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    public interface IPlusExpandUtilities {
        bool IsStruct(TypeClass type);

        bool IsTypeSafe(ParameterArea paramArea);

        /// <summary>
        /// MoveMem only needed, if the areas of ident are not typesafe.
        /// </summary>
        bool IsMoveMemAllowed(IIdent ident);

        /// <summary>
        /// Calculates the padded size of a given actual size.
        /// Size must be divisible by 16.
        /// </summary>
        int GetPaddedSize(int actualSize);

        /// <summary>
        /// Returns the basic type for struct and arrays.
        /// </summary>
        TypeClass GetBasicType(TypeClass operandType);
    }
}
