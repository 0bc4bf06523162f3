namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler {
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    /// <summary>
    /// One instruction as produced by a compiler, before it is lowered into statements by
    /// IPlusStatementsGenerator.
    /// </summary>
    public interface IInstructionCompilerStatement {
        PlusOperator Operation { get; }

        ICallInfo CallInfo { get; set; }

        Condition Condition { get; set; }

        bool Negated { get; set; }

        bool Cond { get; set; }

        bool Eno { get; set; }

        bool Write { get; set; }

        bool NoInterrupt { get; set; }

        /// <summary>
        /// Types holds the operand types of this statement in operand order.
        /// </summary>
        TypeClass[] Types { get; set; }

        IList<IReference> References { get; }

        /// <summary>
        /// Registers a reference and increments the ReferenceCount property of the reference object.
        /// </summary>
        /// <remarks>
        /// The increment of ReferenceCount is done for optimization purposes.
        /// </remarks>
        void AddReference(IReference reference);
    }
}
