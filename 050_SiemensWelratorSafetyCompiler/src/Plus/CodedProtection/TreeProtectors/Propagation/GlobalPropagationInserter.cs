/*
 * Inserts the global propagation instructions into the coded protection tree of the FOB
 * instruction block and of the calls it makes. StartBlock copies the global P value from the Ctrl2
 * instance's storage variable into the FOB's local propagation variable above the CTRL='1' call,
 * then adds a global-init AND macro below that copy. Insert handles one call at a time: it
 * resolves the callee's block extension, puts a coded copy of the FOB local P at the front of the
 * call's section when the callee is a cover called from the FOB, adds a check macro if the callee
 * has a global propagation variable, and appends the Pg sum macro. FinishBlock writes the FOB
 * local P back to the global storage after the last call of the FOB block. The cover path of
 * Insert reads the FOB's local propagation variable, which StartBlock and FinishBlock create if it
 * is absent.
 */
using System.Linq;
using Siemens.Automation.Enumerables;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.SupplementCaching.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeStatus;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using ICodedCall = Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedCall;
using ICodedProtectionValueFactory = Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded.ICodedProtectionValueFactory;
using IInterfaceValue = Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue;
using IMacroInstruction = Siemens.Welrator.Safety.Interface.Trees.Coded.IMacroInstruction;
using InterfaceSection = Siemens.Welrator.Safety.Interface.Trees.Coded.InterfaceSection;
using IValue = Siemens.Welrator.Safety.Interface.Trees.Coded.IValue;
using IFCompilerIntrinsicInstruction = global::Siemens.Welrator.Safety.Interface.FailsafeLibrary.IFCompilerIntrinsicInstruction;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;
using TypeClass = global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using MacroLookupIds = global::Siemens.Welrator.Safety.Interface.CodeGeneration.MacroLookupIds;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    // ReSharper disable once InconsistentNaming
    internal class GlobalPropagationInserter : OnlyCallPropagationInserterBase, IOnlyCallPropagationInserter
    {
        /// <summary>
        /// Builds the Input and Output interface values of the move macros.
        /// </summary>
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;
        /// <summary>
        /// Resolves the cached ICodedProtectionBlockExtension for a callee's block or for the next
        /// call's block.
        /// </summary>
        private readonly Siemens.Welrator.Safety.Interface.FOM.Supplements.ISupplementCachingFailsafeObjectFactory 
            m_SupplementCachingFailsafeObjectFactory;
        /// <summary>
        /// Supplies the FOB block, its instruction block, its expectation signature and the Ctrl2
        /// instance that holds the global storage variable.
        /// </summary>
        private readonly IGlobalPropagationInfo m_GlobalPropagationInfo;

        /// <summary>
        ///     Creates a new instance of <see cref="GlobalPropagationInserter"/>.
        /// </summary>
        /// <param name="propagationExpectationFactory">
        ///     Factory to provide the B-values of a block that are used for propagation inserting. <br />
        ///     Must not be null.
        /// </param>
        /// <param name="valueCreatorFactory">
        ///     Factory to create values of the coded protection tree. <br />
        ///     Must not be null.
        /// </param>
        /// <param name="propagationFactory">
        ///     Factory to get the global propagation inserting. <br />
        ///     Must not be null.
        /// </param>
        /// <param name="instructionFactory">
        ///     Needed to get the coded move instruction. <br />
        ///     Must not be null.
        /// </param>
        /// <param name="globalPropagationInfo">
        ///     Used by move instruction to propagation global from global storage to block <br />
        ///     Must not be null.
        /// </param>
        /// <param name="interfaceValueFactory">
        ///     Needed to create values for the interface <br />
        ///    Must not be null.
        /// </param>
        public GlobalPropagationInserter(IPropagationExpectationFactory propagationExpectationFactory, ICodedProtectionValueFactory valueCreatorFactory
            , IPropagationFactory propagationFactory, IProtectionInstructionFactory instructionFactory, IGlobalPropagationInfo globalPropagationInfo
            , IInterfaceValueFactory interfaceValueFactory
            , Siemens.Welrator.Safety.Interface.FOM.Supplements.ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory)
            :base(propagationExpectationFactory, valueCreatorFactory, propagationFactory, instructionFactory)
        {
            m_GlobalPropagationInfo = globalPropagationInfo;
            m_InterfaceValueFactory = interfaceValueFactory;
            m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
        }

        /// <summary>
        ///     Inserts a global propagation copy for CTRL='1' call (Global P -> FOB P copy instruction).
        /// </summary>
        public void StartBlock(IGenericInstruction ctrl1Call)
        {
            // The FOB block's extension owns the local propagation variable that the copy writes
            // to.
            ICodedProtectionBlockExtension fob = m_GlobalPropagationInfo.FobBlock;
            // Makes sure the FOB temp section has the local propagation variable before the move
            // refers to it.
            fob.GetOrCreatePropagationLocalVariableInTempSection();
            // The macro is created in the section of the CTRL='1' call, so it gets that call's
            // basic block.
            IMacroInstruction copyPToFobSequence = GetPlainMoveInstruction(ctrl1Call);
            InsertMoveGlobalPToFob(fob, copyPToFobSequence, ctrl1Call);
            // Needs the copy as an anchor so that the init macro lands directly below it.
            BringGlobalPropagationVariableToNewCycle(copyPToFobSequence, ctrl1Call);
        }

        /// <summary>
        ///     Copies from the local Propagation variable to the global storage for the ctrl2 block (FOB P -> Global P copy instruction after UN call).
        /// </summary>
        public void FinishBlock()
        {
            // last call leads to last section
            // we can't detect which side is true because of the CTRL parameter
            InsertMove2Global(m_GlobalPropagationInfo.FobInstructionBlock.Calls.Last().CallWiring);
        }

        /// <summary>
        /// Inserts Pg sum instructions (performs a cross-link, xor and an or.)
        /// </summary>
        /// <param name="call">
        ///     The call to be propagation inserted. <br />
        ///     Must not be null.
        /// </param>
        /// <param name="nextCall">
        ///     <see cref="IGenericInstruction"/> after <see cref="call"/> in instruction list. <br />
        ///     Maybe null.
        /// </param>
        /// <param name="nextCallNumber">
        ///     The call number of the <see cref="nextCall"/>. <br />
        ///     Must not be null.
        /// </param>
        public void Insert(IGenericInstruction call, IGenericInstruction nextCall, int nextCallNumber) 
        {
            // The callee's data block is the key for the cached extension, so each callee block
            // yields its own extension.
            ICodedProtectionBlockExtension calleeBlockExtension = m_SupplementCachingFailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(call.CallParameter.Value.Callable.DataBlock);

            // A cover only counts as one when it is called from the FOB instruction block; a cover
            // called from any other block takes the regular path.
            bool isCover = calleeBlockExtension.IsCover && call.ParentInstructionBlock.IsFob;
            // Does nothing when isCover is false.
            PlaceCopyInForCover(isCover, calleeBlockExtension, call);

            // don't insert check macro if the calle is HasNoPropagationVariable meaning it's a call from a CTRL = 1 or a Cover
            if (calleeBlockExtension.HasPropagationGlobalVariable)
            {
                // The check is made against the FOB expectation signature, not against the
                // callee's own expectation.
                InsertCheckMacro(call, calleeBlockExtension.PropagationGlobalVariable, m_GlobalPropagationInfo.FobExpectationSignature);
            }
                
            // isCover picks the cover or the regular sum macro.
            InsertPgSum(call, nextCall, nextCallNumber, calleeBlockExtension, isCover);
        }

        /// <summary>
        /// Moves the FOB local P value into the Ctrl2 instance's global storage variable, the
        /// reverse of InsertMoveGlobalPToFob.
        /// </summary>
        private void InsertMove2Global(IGenericInstruction lastCall)
        {
            ICodedProtectionBlockExtension fob = m_GlobalPropagationInfo.FobBlock;
            fob.GetOrCreatePropagationLocalVariableInTempSection();
            // The macro is built from the wiring of the FOB block's last call, so it takes that
            // call's section and basic block.
            IMacroInstruction copyPToFobSequence = GetPlainMoveInstruction(m_GlobalPropagationInfo.FobInstructionBlock.Calls.Last().CallWiring);

            // The input is the FOB local propagation variable, read as a standard, non-coded
            // interface value.
            copyPToFobSequence.InterfaceParameters.Single(InterfaceParameterDefinitions.Input).Value = m_InterfaceValueFactory
                .CreateInterfaceValue(fob.PropagationLocalVariable, lastCall.CodedTree, false, InterfaceValueType.Standard);

            // The output is the global storage variable inside the Ctrl2 instance's data block.
            copyPToFobSequence.InterfaceParameters.Single(InterfaceParameterDefinitions.Output).Value = m_InterfaceValueFactory
                .CreateInstanceValueForStandard((Siemens.Welrator.Safety.Interface.FOM.IFDataBlock)m_GlobalPropagationInfo.Ctrl2Instance.Block, m_GlobalPropagationInfo.Ctrl2Instance.PropagationGlobalStorageVariable, lastCall.CodedTree);
            // Appended at the end of the section, so the copy runs after every instruction already
            // in it.
            lastCall.Section.Add(copyPToFobSequence);
        }

        /// <summary>
        /// Fills a plain move to read the global storage variable of the Ctrl2 instance and write
        /// the FOB local propagation variable.
        /// </summary>
        private void InsertMoveGlobalPToFob(ICodedProtectionBlockExtension fob, IMacroInstruction plainMoveInstruction, IGenericInstruction ctrl1Call)
        {
            plainMoveInstruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Input).Value = m_InterfaceValueFactory
                .CreateInstanceValueForStandard((Siemens.Welrator.Safety.Interface.FOM.IFDataBlock)m_GlobalPropagationInfo.Ctrl2Instance.Block, m_GlobalPropagationInfo.Ctrl2Instance.PropagationGlobalStorageVariable, plainMoveInstruction.CodedTree);
            plainMoveInstruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Output).Value = m_InterfaceValueFactory
                .CreateInterfaceValue(fob.PropagationLocalVariable, plainMoveInstruction.CodedTree, false, InterfaceValueType.Standard);
            // Placed above the CTRL='1' call, so the FOB local P already holds the global value
            // when that call runs.
            m_GlobalPropagationInfo.FobInstructionBlock.Insert(InsertionPosition.Above, ctrl1Call, plainMoveInstruction);
        }

        /// <summary>
        /// Adds the GlobalPropagationGlobalInitAnd macro, wired by the factory's connecter to the
        /// FOB expectation signature and to the CTRL='1' call.
        /// </summary>
        private void BringGlobalPropagationVariableToNewCycle(IMacroInstruction copyPToFobSequence, IGenericInstruction ctrl1Call)
        {
            IMacroInstruction regularSumAndMacro = GetPropagationMacroMacro(ctrl1Call, MacroLookupIds.GlobalPropagationGlobalInitAnd);
            PropagationFactory.CreateGlobalPropagationGlobalInitConnecter(regularSumAndMacro, m_GlobalPropagationInfo.FobExpectationSignature, ctrl1Call)
                .Connect();
            // Inserted below the copy, so the init macro works on the value the copy has just
            // loaded.
            m_GlobalPropagationInfo.FobInstructionBlock.Insert(InsertionPosition.Below, copyPToFobSequence, regularSumAndMacro);
        }

        /// <summary>
        /// Creates an untyped plain move macro in the instruction's section, bound to that
        /// section's basic block.
        /// </summary>
        private IMacroInstruction GetPlainMoveInstruction(IGenericInstruction instruction)
        {
            // The macro is looked up for the coded tree's macro target, with TypeClass.NONE for
            // both type slots.
            IFCompilerIntrinsicInstruction macro = InstructionFactory.GetMacroById(instruction.CodedTree.MacroTargetInformation, 
                MacroLookupIds.PlainMove, TypeClass.NONE, TypeClass.NONE);
            IBasicBlock basicBlock = instruction.Section.GetBasicBlock<IBasicBlock>();
            return InstructionFactory.CreateMacroInstruction(instruction.Section, macro, basicBlock);
        }

        /// <summary>
        /// Creates the coded MOVE5 move macro, which carries B- and D-signature parameters next to
        /// its interface parameters.
        /// </summary>
        private IMacroInstruction GetCodedMoveInstruction(IGenericInstruction instruction)
        {
            // Both type slots are DWORD.
            IFCompilerIntrinsicInstruction macro = InstructionFactory.GetMacroById(instruction.CodedTree.MacroTargetInformation, 
                MacroLookupIds.MOVE5, TypeClass.DWORD, TypeClass.DWORD);
            IBasicBlock basicBlock = instruction.Section.GetBasicBlock<IBasicBlock>();
            return InstructionFactory.CreateMacroInstruction(instruction.Section, macro, basicBlock);
        }

        private void InsertPgSum(IGenericInstruction call, IGenericInstruction nextCall, int nextCallNumber,
            ICodedProtectionBlockExtension extension, bool isCover)
        {
            // Each branch builds its own kind of connection, and only the cover branch adds the
            // cover-specific expectations and last inner call.
            if (isCover)
            {
                // The callee extension's local propagation variable is passed as the variable the
                // sum works on.
                var connection = CreateSumConnection<PropagationSumCoverConnection>(call, nextCall, nextCallNumber, extension.PropagationLocalVariable);
                // Runs in both branches, because the next call can be a cover whatever the current
                // call is.
                EditConnectionDueToNextCallIsCover(connection);
                EditConnectionForIsCover(connection);
                
                InsertPGSumCoverMacro(connection);
            }
            else
            {
                // PropagationSumConnection is the base of PropagationSumCoverConnection, so
                // EditConnectionDueToNextCallIsCover accepts both.
                var connection = CreateSumConnection<PropagationSumConnection>(call, nextCall, nextCallNumber, extension.PropagationLocalVariable);
                EditConnectionDueToNextCallIsCover(connection);

                InsertPGSumMacro(connection);
            }
        }

        /// <summary>
        /// Fills the cover-only connection fields: the local and global expectations and the wiring
        /// of the last inner call.
        /// </summary>
        private void EditConnectionForIsCover(PropagationSumCoverConnection connection)
        {
            IPropagationExpectationSignature localPropagation = PropagationExpectationFactory.GetPropagationExpectation(
                connection.Call);
            // The call's own expectation value, wrapped as a B-signature value to be ignored.
            connection.ExpectationSignature = ValueCreatorFactory.CreateToBeIgnoredBSignatureValue(localPropagation.ExpectationValue);

            // The FOB expectation value is used as the global expectation.
            connection.GlobalExpectationSignature = ValueCreatorFactory.CreateToBeIgnoredBSignatureValue(
                m_GlobalPropagationInfo.FobExpectationSignature.ExpectationValue);

            var calls = connection.Call.CalledBlock.Calls.ToList();

            // Picks the last call in the called block whose callee is a code block not named
            // CacheLoad_UN; callees that are not code blocks are skipped. If no call matches, Last
            // throws InvalidOperationException.
            connection.LastCallInCall = calls.Last(t =>
            {
                if (t.Callee.Block is Siemens.Welrator.Safety.Interface.FOM.IFCodeBlock codeBlock)
                {
                    bool functionNameDoesNotMatch = codeBlock.FBlockExtension.BlockName != Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockName.CacheLoad_UN;
                    return functionNameDoesNotMatch;
                }
                return false;
            }).CallWiring;
        }

        private void InsertPGSumCoverMacro(PropagationSumCoverConnection connection)
        {
            // The macro is stored in the connection before Connect, because the connecter wires
            // its parameters through the connection.
            IMacroInstruction pgSumCoverMacro = GetPropagationMacroMacro(connection.Call, MacroLookupIds.PgSumCover);
            connection.Macro = pgSumCoverMacro;
            PropagationFactory.CreateGlobalPropagationSumCoverConnecter(connection)
                .Connect();
            // Appended, so it follows the coded copy that PlaceCopyInForCover put at index 0.
            connection.Call.Section.Add(pgSumCoverMacro);
        }

        /// <summary>
        /// When the next call is a cover called from the FOB, records the wiring of that cover's
        /// first inner call that is not CacheLoad_UN, so the sum also covers it.
        /// </summary>
        private void EditConnectionDueToNextCallIsCover(PropagationSumConnection connection)
        {
            // With no next call, such as for the last call, the connection is left unchanged.
            if (connection.HasNextCall)
            {
                IInstructionBlock nextCallBlock = connection.NextCall.CalledBlock;
                ICodedProtectionBlockExtension nextBlockExtension =
                    m_SupplementCachingFailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(nextCallBlock.Block);
                // Uses the same rule as in Insert: a cover counts only if the current call's
                // parent block is the FOB.
                if (nextBlockExtension.IsCover && connection.Call.ParentInstructionBlock.IsFob)
                {
                    // First throws InvalidOperationException if the cover block has no code-block
                    // call other than CacheLoad_UN.
                    connection.AdditionalCallsForNextCall.Add(nextCallBlock.Calls.ToList()
                        .Where(t =>
                        {
                            if (t.Callee.Block is Siemens.Welrator.Safety.Interface.FOM.IFCodeBlock codeBlock)
                            {
                                bool functionNameDoesNotMatch = codeBlock.FBlockExtension.BlockName != Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockName.CacheLoad_UN;
                                return functionNameDoesNotMatch;
                            }
                            return false;
                        }).First().CallWiring);
                }
            }
        }

        /// <summary>
        /// For a cover called from the FOB, puts a coded move at the front of the call's section
        /// that copies the FOB local P into the cover's local propagation variable.
        /// </summary>
        private void PlaceCopyInForCover(bool isCoverBlock, ICodedProtectionBlockExtension extension, IGenericInstruction call)
        {
            if (isCoverBlock)
            {
                IMacroInstruction copyMacro = GetCodedMoveInstruction(call);
                // The source is the FOB local propagation variable.
                copyMacro.InterfaceParameters.Single(InterfaceParameterDefinitions.Input).Value = m_InterfaceValueFactory
                    .CreateInterfaceValue(m_GlobalPropagationInfo.FobBlock.PropagationLocalVariable, call.CodedTree, false, InterfaceValueType.Standard);
                // The destination is the cover's local propagation variable inside the cover's
                // data block.
                copyMacro.InterfaceParameters.Single(InterfaceParameterDefinitions.Output).Value = m_InterfaceValueFactory
                        .CreateInstanceValueForStandard((Siemens.Welrator.Safety.Interface.FOM.IFDataBlock)extension.FObject, extension.PropagationLocalVariable, call.CodedTree);

                // The macro must have exactly one Temp B-signature parameter bound to an InOut
                // interface parameter, or Single throws; this one takes the FOB expectation.
                var spParameter = copyMacro.AllParameters.OfType<IBSignatureParameter>().Single(t =>
                    t.BSignatureType == BSignatureType.Temp && t.HasInterfaceParameter && t.InterfaceParameter.Section == InterfaceSection.InOut);
                // In the same way, exactly one Temp B-signature parameter bound to a Static
                // interface parameter must exist; this one takes the call's expectation.
                var destinationParameter = copyMacro.AllParameters.OfType<IBSignatureParameter>().Single(t =>
                    t.BSignatureType == BSignatureType.Temp && t.HasInterfaceParameter && t.InterfaceParameter.Section == InterfaceSection.Static);
                // The expectation is looked up from the FOB's offline block, not from the call.
                IPropagationExpectationSignature fobExpectation =
                    PropagationExpectationFactory.GetPropagationExpectation((global::Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase)m_GlobalPropagationInfo.FobBlock.FObject); // the F-OB block the supplement belongs to
                spParameter.Value = ValueCreatorFactory.CreateToBeIgnoredBSignatureValue(fobExpectation.ExpectationValue);
                IPropagationExpectationSignature callExpectation = PropagationExpectationFactory.GetPropagationExpectation(call);
                // The source side is tied to the FOB's expectation and the destination side to the
                // callee's.
                destinationParameter.Value = ValueCreatorFactory.CreateToBeIgnoredBSignatureValue(callExpectation.ExpectationValue);

                // we don't need constant parameters possibly remaining after some (uncommonly) used options
                foreach (var eParam in copyMacro.AllParameters.OfType<IBSignatureParameter>().Where(t => !t.HasValue))
                {
                    // Every B-signature parameter still without a value gets an ignored value of
                    // 0, so none of the macro's B-signature parameters stays unset.
                    eParam.Value = ValueCreatorFactory.CreateToBeIgnoredBSignatureValue(0);
                }
                foreach (var eParam in copyMacro.AllParameters.OfType<IDSignatureParameter>().Where(t => !t.HasValue))
                {
                    // The same for D-signature parameters, which get D-signature 0.
                    eParam.Value = ValueCreatorFactory.CreateDSignature(0);
                }
                // Index 0 puts the copy ahead of the instructions already in the section and ahead
                // of the sum macro that InsertPgSum appends later.
                call.Section.Insert(0, copyMacro);
            }
        }
    }
}
