using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using ExternCodeGen = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Implementation of SCATTER logic instruction.<br/>
	/// 
	/// Expected return value: VOID<br/>
	/// Expected parameters: (in src:"AnyElementaryType", out dest:"AnyStructure")<br/>
	/// Parameters and types:
	/// - src: "AnyElementaryType"<br/>
	/// - dest: "AnyStructure"<br/>
    /// - Get: source value, destination buffer and source type (from template)
    /// - Generate a single GETNEW statement carrying destination, source and length.
    /// </summary>
    internal class Scatter : BaseInstruction
    {
        /// <summary>
        /// Constructs a SCATTER instruction wrapper object.
        /// </summary>
        /// <param name="dependency">The dependency data required to create the instruction.</param>
        internal Scatter(BaseInstructionDependency dependency)
            : base(dependency)
        {
            if (this.TSLStatementProvider == null)
            {
                throw new ArgumentException("dependency.TSLStatementProvider == null", "dependency");
            }
        }

        /// <summary>
        /// Generates the MC7p statements for this instruction.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The List of IInstructionCompilerStatements.</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Exactly two template values, src_type and dest_type, must be present. Any other
            // shape throws before anything is emitted.
            if (this.InstructionTemplates.TemplateValueCount != 2 || !this.InstructionTemplates.OperandTypeDict.ContainsKey("src_type") || !this.InstructionTemplates.OperandTypeDict.ContainsKey("dest_type"))
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }

            var srcTypeClass = this.InstructionTemplates.OperandTypeDict["src_type"];
            var condTypeClass = TypeClass.BOOL;
            var lenTypeClass = TypeClass.BYTE;
            
            var srcValue = ActualValues[0];
            var destBuffer = ActualValues[1];

            // Check for interface access with explicitly provided slice ("%DBx.array[0..5]").
            // In this case it has to be "turned" into a dynamic accessed ISliceAccess and can't be handled in original form below.
            if (IsParameterProvidedByBlockSlot(srcValue) ||
                IsSliceAccessForInterfaceAccess(srcValue.Operand))
            {
                // Create projection for interface access
                var srcInterfaceAccess = srcValue.Operand as IInterfaceAccess;
                // A slice, or a parameter supplied by a block slot, cannot be used directly as the
                // source. It is projected and copied into local data first, and the copy becomes
                // the source.
                var tsInstrAccessProjected = this.TSLStatementProvider.CreateTSLForInterfaceAccessOperand(srcValue.UId, srcInterfaceAccess);

                // ... and force materializing the data
                GenerateMC7pToMoveData(
                    instructionCompilerStatementList,
                    tsInstrAccessProjected,
                    srcValue,
                    srcInterfaceAccess.Type.TypeClass,
                    srcInterfaceAccess.Type.TypeClass, 
                    false,
                    false);

                // from now on we only use the materialized source local data
                srcValue = tsInstrAccessProjected;
            }

            // check for interface access hidden in a pointer type
            var identManager = (IIdentManager)((IIECPLObject)(this.CompileUnit.Parent)).IdentManager;
            // This is null when the destination operand is not an ISimaticStorage.
            // GetInterfaceMember then receives null.
            var destBufferAccess = destBuffer.Operand as ISimaticStorage;
            // destBasePointee is used to identify if the destination was passed as the cross unit reference
            var destBasePointee = IdentInfo.GetInterfaceMember(destBufferAccess, CompileUnit.Parent.PLC.IsPlusPLC, CompileUnit.Parent.PLC);
            // Build up the typed access through the pointer if cross unit reference was detected
            if (destBasePointee != null && TypeDataUtilities.IsComplexType(destBasePointee.TypeData) && !destBasePointee.TypeData.IsArray)
            {
                // If the member has no children, the ?. operator yields a null name. An empty
                // Children list throws instead.
                string pointerComponentMemberName = destBasePointee.Children?[0].Name;

                var typedStorage = identManager.IdentFactory.GetTempMemberAccess(identManager, destBufferAccess, pointerComponentMemberName, null);

                // If no temporary member access exists, an access is built from the path
                // destination.member, keeping any simple access modifier.
                if (typedStorage == null)
                {
                    var simpleAccessModifier = destBufferAccess is ISimpleAccess ? ((ISimpleAccess)destBufferAccess).SimAccModifier : SimpleAccessModifier.Unmodified;
                    typedStorage = identManager.IdentFactory.CreateStorageFromStructurePath(null, new PathElement[] { new PathElement(destBufferAccess?.Name), new PathElement(pointerComponentMemberName) }, simpleAccessModifier);
                }
                // The original UId is kept so the statement stays tied to the same actual
                // parameter. Array indices are copied below.
                destBuffer = new InstructionCompilerReference(ActualValues[1].UId, typedStorage);

                // Keep indices if exist
                ((InstructionCompilerReference)destBuffer).ArrayIndexReferences = !(ActualValues[1] is InstructionCompilerReference) ? null : ((InstructionCompilerReference)ActualValues[1]).ArrayIndexReferences;
            }

            // Generate "GETNEW" carrying destination, source and length of the scatter operation.
            IInstructionCompilerStatement iinsnsForCC = PlusStatementsGenerator.CreateInstructionCompilerStatement(ExternCodeGen.PlusOperator.GETNEW);
            // EN is only honoured when requested. ENO is also set when it is generated
            // automatically.
            iinsnsForCC.Cond = this.GenerateEn;
            iinsnsForCC.Eno = this.GenerateEno || this.AutomaticalENOGeneration;
            // Types[1] must stay the source type, because GeneratePlusStatements reads its bit
            // length from that position.
            iinsnsForCC.Types = new TypeClass[] {
                condTypeClass,
                // src type.
                srcTypeClass,
                lenTypeClass
            };
            iinsnsForCC.AddReference(destBuffer);
            iinsnsForCC.AddReference(srcValue);
            // The length operand is the constant 1, typed BYTE.
            iinsnsForCC.AddReference(new InstructionCompilerReference(0, this.CompilerTempIdentProvider.CreateTempConstant(1UL, lenTypeClass)));
            instructionCompilerStatementList.Add(iinsnsForCC);
        }

        /// <summary>
        /// Generates a list of PLUS statements off a list of instruction compiler statements.
        /// 
        /// Registers the scatter array lengths with the compile context service.
        /// </summary>
        /// <param name="instructionCompilerStatements">The list of instruction compiler statements.</param>
        /// <param name="pendingDebugRequests">The List of pending debug requests.</param>
        /// <param name="elementId">The element Id.</param>
        /// <returns>The list of plus statements.</returns>
        protected override List<IPlusStatement> GeneratePlusStatements(IList<IInstructionCompilerStatement> instructionCompilerStatements, IList<IReference> pendingDebugRequests, int elementId)
        {
            // Every GETNEW produced gets its source type's bit length registered under its UId.
            var mc7plusOperations = base.GeneratePlusStatements(instructionCompilerStatements, pendingDebugRequests, elementId);

            foreach (var currentMc7plusOperation in mc7plusOperations)
            {
                // We register all array sizes for Scatter operations
                // with the compilation context service.
                if (currentMc7plusOperation.Operation == ExternCodeGen.PlusOperator.GETNEW)
                {
                    // Pass the bit length of the second operand's type.
                    var arrayLength = IdentInfo.BitLength(currentMc7plusOperation.Types[1]);
                    this.AddScatterArrayLengthToCompileContextService(currentMc7plusOperation.UId, arrayLength);
                }
            }

            return mc7plusOperations;
        }

        /// <summary>
        /// Check if the access is the slice access to an interface member.
        /// </summary>
        /// <param name="access">The ident to access</param>
        /// <returns>Test result</returns>
        private bool IsSliceAccessForInterfaceAccess(IIdent access)
        {
            var interfaceAccess = access as IInterfaceAccess;
            // Any access modifier other than Unmodified counts as a slice access.
            if (interfaceAccess != null && interfaceAccess.AccessModifier != Lang.IdentManager.DOLExternal.Ident.AccessModifier.Unmodified)
            {
                return true;
            }
            return false;
        }
    }
}
