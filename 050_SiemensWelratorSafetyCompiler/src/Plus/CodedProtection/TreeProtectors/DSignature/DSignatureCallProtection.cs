/*
 * For a call instruction, inserts a DSigCorr macro at the front of the call's section so that the
 * callee's D-signature gets a correction alongside the call. AddCall rejects non-calls, then skips
 * callees that are standard blocks or assignable data blocks. It also skips callees whose
 * extension has no D-signature or keeps it in the external section. Otherwise it looks up the
 * DSigCorr macro for the callee's D-signature operand type and wires its input to this block's
 * temp D variable of that type. It wires the output to the callee's D-signature as a local
 * instance value, sets the macro's D-signatures to 0, and marks its no-instance B-signatures as to
 * be ignored.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.DSignature;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.DSignature 
{
    internal class DSignatureCallProtection : IDSignatureCallProtection 
    {
        #region Private properties

        private readonly ICodedProtectionValueFactory m_ValueFactory;
        private readonly IProtectionInstructionFactory m_InstructionFactory;
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;

        /// <summary>
        /// Extension of the calling block; its TempDVariables, keyed by D-signature data type,
        /// supply the macro's input.
        /// </summary>
        private readonly ICodedProtectionBlockExtension m_CpBlock;
        /// <summary>
        /// Provides the callee's coded protection extension; TryGetDataType and
        /// WireCalledStaticDsToOutputs each request it for the same callee block.
        /// </summary>
        private readonly ISupplementCachingFailsafeObjectFactory m_FomFactory;

        #endregion Private properties

        #region C'tor

        public DSignatureCallProtection(ICodedProtectionBlockExtension cpBlock, ICodedProtectionValueFactory valueFactory,
            IProtectionInstructionFactory instructionFactory, IInterfaceValueFactory interfaceValueFactory, ISupplementCachingFailsafeObjectFactory fomFactory)
        {
            if (cpBlock == null) throw new ArgumentNullException("cpBlock");
            if (valueFactory == null) throw new ArgumentNullException("valueFactory");
            if (instructionFactory == null) throw new ArgumentNullException("instructionFactory");
            if (interfaceValueFactory == null) throw new ArgumentNullException("interfaceValueFactory");
            if (fomFactory == null) throw new ArgumentNullException("fomFactory");
            

            m_CpBlock = cpBlock;
            m_ValueFactory = valueFactory;
            m_InstructionFactory = instructionFactory;
            m_InterfaceValueFactory = interfaceValueFactory;
            m_FomFactory = fomFactory;
        }

        #endregion C'tor

        #region ICorrectionProtection Members

        public void AddCall(IGenericInstruction call)
        {
            if (call == null) throw new ArgumentNullException("call");
            // A non-call instruction throws rather than being ignored, so callers filter on IsCall
            // first, as DSignatureMacroProtector does.
            if (!call.IsCall) throw new ArgumentOutOfRangeException("call");

            //No changes are required for MC7+ calls. To avoid unneccessary
            // refactoring of the DSignature protection, this call is done here.
            if (call.CodedCall.HasCallable && 
                (call.CodedCall.Callable.CodeBlock.Block is IStandardBlock|| //MC7+ FUB
                    (call.CodedCall.Callable.CodeBlock.Block as IFCodeBlock)?.FBlockExtension.BlockName == FBlockExtensions.BlockName.AssignableDataBlock)) //Assignable DB: No DSig correction
            {
                // Both skip tests read CodedCall; a call without a callable is not skipped here
                // and goes on to TryGetDataType.
                return;
            }

            // When the callee has no usable D-signature, nothing is inserted and the call stays as
            // it is.
            if (TryGetDataType(call, out var destinationType))
            {
                InsertBSignatureAdd(destinationType, call);
            }
        }

        #endregion

        private bool TryGetDataType(IGenericInstruction call, out DataType destinationType)
        {
            // The default DataType accompanies every false result, and callers must not use it.
            destinationType = default(DataType);
            var calleeBlockSafetyExtension = m_FomFactory.Create<ICodedProtectionBlockExtension>(call.CalledBlock.Block);
            // Example: a callee with HasDSignature true but its DSignature in Section.External
            // returns false, so no DSigCorr macro is added.
            if (!calleeBlockSafetyExtension.HasDSignature || calleeBlockSafetyExtension.DSignature.Section == Section.External)
            {
                return false;
            }
            // The callee's D-signature type becomes both operand types of the macro lookup and the
            // key into the temp D variables.
            destinationType = calleeBlockSafetyExtension.DSignatureType;
            return true;
        }

        private void InsertBSignatureAdd(DataType destinationType, IGenericInstruction call) 
        {
            IFCompilerIntrinsicInstruction dSigCorrMacro = GetDSigCorrMacroFor(call.CodedTree, destinationType);
            IMacroInstruction macroInstruction = m_InstructionFactory.CreateMacroInstruction(call.Section, dSigCorrMacro);
           
            // Both wirings and the value resets happen before insertion, so the macro is fully set
            // up before it enters the section.
            WireLocalTempDsToInput(destinationType, macroInstruction);
            WireCalledStaticDsToOutputs(call, macroInstruction);

            NullDsAndSomeBs(macroInstruction);
            // Index 0 places the correction ahead of everything in the call's section. If two
            // calls share a section, the later AddCall puts its macro ahead of the earlier one.
            call.Section.Insert(0, macroInstruction);
        }

        private void NullDsAndSomeBs(IMacroInstruction macroInstruction) 
        {
            // Every D-signature parameter matching the DSignature definition gets the neutral
            // value 0.
            macroInstruction.AllParameters.OfType<IDSignatureParameter>(
                DSignatureParameterDefinitions.DSignature).ForEach(
                    (t) => t.Value = m_ValueFactory.CreateDSignature(0));

            //The BSignatures coming in are bad, mark them as to be ignored.
            macroInstruction.AllParameters.OfType<IBSignatureParameter>(
                BSignatureParameterDefinitions.NoInstance).ForEach(
                    (t) => t.Value = m_ValueFactory.CreateToBeIgnoredBSignatureValue(0));
        }

        private void WireLocalTempDsToInput(DataType destinationType, IMacroInstruction macroInstruction)
        {
            // Single throws unless the macro has exactly one Input parameter; the temp D variable
            // is looked up by destinationType.
            macroInstruction.InterfaceParameters.OfType<IInterfaceParameter>(
                InterfaceParameterDefinitions.Input).Single().Value =
                    m_InterfaceValueFactory.CreateInterfaceValue(
                        m_CpBlock.TempDVariables[destinationType], macroInstruction.CodedTree, false);
        }

        /// <summary>
        /// The output is wired to the callee's D-signature as a local instance DB of the callee.
        /// This casts the callable to IBlockEvtalinble, and Single() requires exactly one
        /// OutputOrVke parameter.
        /// </summary>
        private void WireCalledStaticDsToOutputs(IGenericInstruction call, IMacroInstruction macroInstruction) 
        {
            // The callable comes from CallParameter, while the extension for the D-signature comes
            // from CalledBlock.Block.
            ICallable callee = call.CallParameter.Value.Callable;
            ICodedProtectionBlockExtension calleeBlockSafetyExtension =
                m_FomFactory.Create<ICodedProtectionBlockExtension>(call.CalledBlock.Block);

            macroInstruction.InterfaceParameters.OfType<IInterfaceParameter>(
                InterfaceParameterDefinitions.OutputOrVke).Single().Value = m_InterfaceValueFactory.
                    CreateInterfaceValueForLocalIdb(callee,
                        calleeBlockSafetyExtension.DSignature, macroInstruction.CodedTree);
        }
        
        private IFCompilerIntrinsicInstruction GetDSigCorrMacroFor(ICodedTree codedTree, DataType destinationType) 
        {
            // The DSigCorr macro is selected by the coded tree's target information, with the
            // callee's operand type passed as both type arguments.
            return m_InstructionFactory.GetMacroById(
                codedTree.MacroTargetInformation,
                MacroLookupIds.DSigCorr,
                destinationType.OperandType,
                destinationType.OperandType);
        }
    }
}
