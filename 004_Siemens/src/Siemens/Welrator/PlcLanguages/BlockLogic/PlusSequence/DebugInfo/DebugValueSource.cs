/*
 * Produces debug values for operand and RLO reads. Each read goes through the operand reader, the
 * one plus statement it yields is appended to the statement list, and the value is returned
 * wrapped with that statement. The width-based overloads need Context to be set first, because
 * they derive the operand type from Context.Width. A null read result yields a NullDebugValue and
 * adds nothing to the list. CreateDebugValue makes a fresh value from the creator and stamps its
 * uid onto the given statement.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockLogic.Sweepdata.Compiler;
using Siemens.Welrator.Lang.CodeGenerationData.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.HWAccess;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo
{
    internal class DebugValueSource : IDebugValueSource
    {
        /// <summary>
        /// Dependencies are stored without null checks; a null one fails only when first used.
        /// </summary>
        public DebugValueSource(IDebugOperandReader debugOperandReader, IDebugInfoCreator debugInfoCreator,
            IBaseStatementListCompiler statementList)
        {
            StatementList = statementList;
            DebugOperandReader = debugOperandReader;
            DebugInfoCreator = debugInfoCreator;
        }

        /// <summary>
        /// Must be set before Read(IIdent) or Read(INativeIdent) runs; a null Context throws
        /// NullReferenceException there.
        /// </summary>
        public IAwlStatement Context { get; set; }

        public IDebugValue ReadRlo()
        {
            return this.GetDebugValue(this.DebugOperandReader.ReadRlo());
        }

        public IDebugValue Read(IIdent operand)
        {
            // Context is dereferenced before the operand null check in the overload this calls.
            return this.Read(operand, PlusSequence.GetOperandTypeFromWidth(this.Context.Width));
        }

        public IDebugValue Read(IIdent operand, TypeClass explicitType)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }
            return this.ReadImpl(operand, explicitType);
        }

        public IDebugValue Read(INativeIdent native)
        {
            if (native == null)
            {
                throw new ArgumentNullException("native");
            }
            var nativeType = native.Type.TypeClass;
            // An untyped native ident falls back to the type derived from the current statement
            // width.
            if (nativeType == TypeClass.EMPTY)
            {
                nativeType = PlusSequence.GetOperandTypeFromWidth(this.Context.Width);
            }
            return this.ReadImpl(native, nativeType);
        }

        public IDebugValue CreateDebugValue(IPlusStatement tcsStatement)
        {
            if (tcsStatement == null)
            {
                throw new ArgumentNullException("tcsStatement");
            }
            // The bit size comes from the first entry of Types, so the statement must carry at
            // least one type.
            var result = this.DebugInfoCreator.CreateDebugValue(tcsStatement.Types[0].TypeToBitsize());
            // The cast requires the created value to implement IAgeProvider. The statement then
            // takes the value's uid so the two are linked.
            tcsStatement.UId = ((IAgeProvider) result).Mc7PlusUid;
            return new DebugValueWithTcs(result, tcsStatement);
        }

        private IDebugValue ReadImpl(IIdent operand, TypeClass type)
        {
            var debugResult = this.DebugOperandReader.ReadOperand(operand, type);
            return this.GetDebugValue(debugResult);
        }

        private IDebugValue GetDebugValue(ReadDebugOperand<IDebugValue> readDebugOperand)
        {
            // With a null result nothing is appended, and the caller gets a value whose Mc7PlusUid
            // is -1 and whose Attach methods only validate ids.
            if (readDebugOperand == null)
            {
                return new NullDebugValue();
            }

            // Single() throws unless the read produced exactly one plus statement.
            var stmt = readDebugOperand.PlusStatements.Single();
            // Statements are appended in call order, so the order of reads fixes their position in
            // the list.
            this.StatementList.StatementArray.Add(stmt);

            return new DebugValueWithTcs(readDebugOperand.Value, stmt);
        }

        private IBaseStatementListCompiler StatementList { get; }

        private IDebugOperandReader DebugOperandReader { get; }

        private IDebugInfoCreator DebugInfoCreator { get; }
    }
}
