using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Operand that accesses a block interface area by section and offsets.
    /// </summary>
    public interface ICompilerInterfaceAccess : ICompilerOperand, ICompilerIdent
    {
        ParameterArea AccessedArea { get; }
        bool IsByteBool { get; }
        Section Section { get; }

        /// <summary>
        /// Offset from the beginning of the code unit, e.g. VAR_OUTPUT or VAR_IN_OUT (byte part).
        /// </summary>
        uint AbsOffset { get; }

        /// <summary>
        /// Relative offset within Section (also to be understood as byte-part of bit address - uint.MaxValue indicates undefined value!).
        /// </summary>
        uint RelOffset { get; }

        int RefId { get; }
    }
}
