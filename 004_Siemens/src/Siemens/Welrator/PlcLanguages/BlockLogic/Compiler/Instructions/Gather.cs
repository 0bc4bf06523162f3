/*
 * Emits a GATHER statement for a single source/destination pair, with a fixed ANY source type and
 * a ULINT index. When the source parameter comes from a block slot or uses a slice access
 * modifier, the source is first copied into a TSL-provided operand. GATHER then reads from that
 * operand, and afterwards the value is copied back to the original parameter. When the destination
 * resolves to a non-array structure, GATHER targets the structure's first member.
 * GeneratePlusStatements then records the bit length of each GATHER destination type with the
 * compile context service, keyed by statement UId.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Interface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.TSLInfo.DOLInternal.ListInterface;
using Siemens.Welrator.Lang.Block.Compiler.Instructions;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.IdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class Gather : BaseInstruction
    {
        internal Gather(BaseInstructionDependency dependency) : base(dependency)
        {
            // GenerateMC7p calls TSLStatementProvider on its conversion path, so a missing
            // provider is rejected here at construction rather than later during code generation.
            if (TSLStatementProvider == null) throw new ArgumentException("dependency." + nameof(TSLStatementProvider) + " == null", nameof(dependency));
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Both keys must be present and exactly two template values given; only "dest_type" is
            // read, because the source type is always ANY.
            if (InstructionTemplates.TemplateValueCount != 2 ||
                !InstructionTemplates.OperandTypeDict.ContainsKey("src_type") ||
                !InstructionTemplates.OperandTypeDict.ContainsKey("dest_type"))                
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }

            var srcType = TypeClass.PLC_ANY;
            var destType = InstructionTemplates.OperandTypeDict["dest_type"];
            var indexType = TypeClass.PLC_ULINT;

            var srcOperand = ActualValues[1];
            // A parameter supplied through a block slot, or an interface access with an access
            // modifier, cannot be passed to GATHER directly and needs the copy before and after.
            var hasInterfaceBackMapping = IsParameterProvidedByBlockSlot(srcOperand);
            var hasSliceAccess = IsSliceAccessForInterfaceAccess(srcOperand.Operand);
            var requiresPrologueConversion = hasInterfaceBackMapping || hasSliceAccess;

            if (requiresPrologueConversion)
            {
                var srcReference = srcOperand.Operand as IInterfaceAccess;
                // Creates the intermediate operand that GATHER will read instead of the original
                // source.
                var setSrcStatementList = TSLStatementProvider.CreateTSLForInterfaceAccessOperand(srcOperand.UId, srcReference);

                var srcResultReference = new InstructionCompilerReference(srcOperand, false);
                // Copies the original source into the intermediate operand; the same type class is
                // passed for destination and source, so no conversion takes place.
                GenerateMC7pToMoveData(instructionCompilerStatementList,
                    setSrcStatementList,
                    srcResultReference,
                    srcReference.Type.TypeClass, srcReference.Type.TypeClass);

                // From here on, GATHER and the write-back step below use the intermediate operand
                // instead of the original source.
                srcOperand = setSrcStatementList;
            }

            var iman = (IIdentManager)CompileUnit.Parent.IdentManager;
            var unorderedDestType = destType;

            var dstRefComparison = ActualValues[0];
            var dstIdent = ActualValues[0].Operand as ISimaticStorage;
            // Resolves the interface member behind the destination so the code can tell whether
            // the destination is a structure.
            var member = IdentInfo.GetInterfaceMember(dstIdent, CompileUnit.Parent.PLC.IsPlusPLC, CompileUnit.Parent.PLC);

            // Only non-array complex types are redirected; arrays and simple types keep the
            // original destination reference.
            if (member != null && member.TypeData.IsComplexType() && !member.TypeData.IsArray)
            {
                // Children is null-guarded, but an empty Children list would still fail on index
                // 0.
                var firstMemberName = member.Children?[0].Name;

                //create new dest operand to the first member of structure
                var tempMemberAccess = iman.IdentFactory.GetTempMemberAccess(iman, dstIdent, firstMemberName);
                // When no temporary member access is returned, one is built from the structure
                // path "destination name, first member name", keeping any simple access modifier
                // of the destination.
                if (tempMemberAccess == null)
                {
                    var simpleAccessModifier = SimpleAccessModifier.NA;
                    if (dstIdent is ISimpleAccess simpleAccess)
                    {
                        simpleAccessModifier = simpleAccess.SimAccModifier;
                    }                    

                    var path = new[] { new PathElement(dstIdent?.Name), new PathElement(firstMemberName) };
                    tempMemberAccess = iman.IdentFactory.CreateStorageFromStructurePath(null, path, simpleAccessModifier);
                }

                var tempReference = new InstructionCompilerReference(ActualValues[0].UId, tempMemberAccess);
                var srcReference = ActualValues[0] as InstructionCompilerReference;
                // Array index references are carried over so that an indexed destination keeps its
                // index on the redirected member.
                tempReference.ArrayIndexReferences = srcReference?.ArrayIndexReferences;
                dstRefComparison = tempReference;
            }
            
            //RT Gather 
            var instruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.GATHER);
            instruction.Cond = GenerateEn;
            instruction.Eno = GenerateEno || AutomaticalENOGeneration;
            // The type order is destination, source, index, and GeneratePlusStatements later reads
            // the destination from position 0.
            instruction.Types = new[] { unorderedDestType, srcType, indexType };
            instruction.AddReference(srcOperand);
            instruction.AddReference(dstRefComparison);
            //index always 0 since we only want to move data for the first structure in the target area
            instruction.AddReference(new InstructionCompilerReference(0, CompilerTempIdentProvider.CreateTempConstant(1, indexType)));
            instructionCompilerStatementList.Add(instruction);

            if (requiresPrologueConversion)
            {
                // prologue in MC7p
                var srcReference = ActualValues[1].Operand as IInterfaceAccess;
                // Copies the intermediate operand back into the original source parameter, in the
                // opposite direction from the first copy.
                GenerateMC7pToMoveData(instructionCompilerStatementList,
                    ActualValues[1],
                    srcOperand,
                    srcReference.Type.TypeClass, srcReference.Type.TypeClass);
            }
        }

        /// <summary>
        /// Post-processes the statements built by the base class: for each GATHER statement it
        /// registers the bit length of Types[0], the destination type, under that statement's UId;
        /// all other statements pass through unchanged.
        /// </summary>
        protected override List<IPlusStatement> GeneratePlusStatements(IList<IInstructionCompilerStatement> instructionCompilerStatements, IList<IReference> pendingDebugRequests, int elementId)
        {
            List<IPlusStatement> plusStatements = base.GeneratePlusStatements(instructionCompilerStatements, pendingDebugRequests, elementId);
            foreach (var statement in plusStatements)
            {
                if (statement.Operation == PlusOperator.GATHER)
                {
                    int size = IdentInfo.BitLength(statement.Types[0]);
                    AddScatterArrayLengthToCompileContextService(statement.UId, size);
                }
            }
            return plusStatements;
        }

        /// <summary>
        /// Returns true only for an interface access whose AccessModifier is not None; any other
        /// kind of ident returns false.
        /// </summary>
        private bool IsSliceAccessForInterfaceAccess(IIdent access)
        {
            if (access is IInterfaceAccess interfaceAccess
                && interfaceAccess.AccessModifier != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier.None)
            {
                return true;
            }

            return false;
        }
    }
}
