/*
 * Builds MC7plus statements for a compiler. The constructor stores its collaborators and resolves
 * a block-logic extraction interface through the ident manager's working context. Generates then
 * creates a statement for an operator and registers it with the compiler when one was given. It
 * fills the statement's UId and operands from the uid provider, and each call produces exactly one
 * statement.
 */
namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl {
    using System;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;

    internal sealed class InstructionGenerator : IInstructionGenerator {
        public InstructionGenerator(IIdentInfo identInfo, IPlusStatementCompiler compiler, IIdentManager identManager, Func<int, int> operandMc7UidProvider) {
            if(identInfo == null) {
                throw new ArgumentNullException("identInfo");
            }
            if(identManager == null) {
                throw new ArgumentNullException("identManager");
            }
            this.Compiler = compiler;
            this.IdentManager = identManager;
            this.OperandMc7UidProvider = operandMc7UidProvider;
            // IdentManager must already be assigned at this point because WorkingContext reads it;
            // moving this resolution above that assignment would dereference a null property.
            this.BlockLogicExtractionInterface = this.WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>();

            this.IdentInfo = identInfo;
        }

        private IPlusStatementCompiler Compiler { get; set; }

        public IIdentManager IdentManager { get; private set; }

        private Automation.Basics.IWorkingContext WorkingContext {
            get {
                return this.IdentManager.WorkingContext;
            }
        }

        private IBlockLogicExtractionInterface BlockLogicExtractionInterface { get; set; }
        private Func<int, int> OperandMc7UidProvider { get; set; }

        public IIdentInfo IdentInfo { get; private set; }

        public IPlusStatement Generates(PlusOperator op, params object[] operands) {
            IPlusStatement stmt = this.BlockLogicExtractionInterface.CreatePlusStatement(op);

            // With no compiler the statement is still built and returned, but it is not added to
            // any statement array, so the caller must place it itself.
            if(this.Compiler != null) {
                this.Compiler.StatementArray.Add(stmt);
            }
            // The statement UId is taken from the provider at index 0, the same index that the
            // first operand uses below.
            stmt.UId = OperandMc7UidProvider(0);
            stmt.Operation = op;
            int index = 0;
            if(operands != null) {
                for(int i = 0; i < operands.Length; ++i) {
                    object o = operands[i];
                    int mc7Uid = OperandMc7UidProvider(i);
                    // An operand that is not an IIdent, including a null entry, is stored as null.
                    // Its slot matches its array position: Generates(MOVE_, a, b) puts a in slot 0
                    // with provider(0) and b in slot 1 with provider(1).
                    stmt.SetOperand(index++, mc7Uid, o as IIdent);
                }
            }
            return stmt;
        }
    }
}
