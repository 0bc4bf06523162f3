using System.Collections.Generic;
using JetBrains.Annotations;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The reference object between ident and statement for plus-blocks
    /// </summary>
    [PublicUse]
    public interface IReference
    {
        /// <summary>
        /// The operand
        /// </summary>
        IIdent Operand { get; set; }

        /// <summary>
        /// User identity of the reference
        /// </summary>
        int UId { get; set; }

        /// <summary>
        /// In some cases it is necessary to split the reference handling. During this period this property represents the cross reference location.
        /// </summary>
        [CanBeNull]
        CrossRefLocation? TempXRefLocation { get; set; }

        /// <summary>
        /// Will keep the operand alive
        /// </summary>
        bool KeepAlive { get; set; }

        /// <summary>
        /// Request for additinal debug info
        /// </summary>
        PlcLanguages.Compiler.DebugRequestFlags DebugRequest { get; set; }

        /// <summary>
        /// Returned additinal debug info
        /// </summary>
        ICollection<PlcLanguages.Compiler.IDebugResponse> DebugResponse { get; }

        /// <summary>
        /// Compiler related info of operand
        /// </summary>
        ICompilerIdent CompilerIdent { get; set; }
    }
}
