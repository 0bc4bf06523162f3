/*
 * Wraps one offline program block as the root of a nested instruction tree for the failsafe
 * compile, and answers questions about that block for later compile steps. The constructor takes
 * the block, its coded tree, call context and factories, and reads the block's name, absolute
 * name, compile interface and FOB flag once. Callers then record global accesses and system
 * globals into three separate collections through the Add methods, which the matching read-only
 * properties expose. Global tree storage is built on first request and reused. The many Is/Try
 * properties sort the block by type tests on its F-block extension, such as its origin, its group,
 * and whether it is a cover, driver or coded block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.FOM.Emulation;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.FOM.Storage;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using IFCpuComInstanceBlock = global::Siemens.Welrator.Safety.Interface.FOM.Compatibility.IFCpuComInstanceBlock;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities {
    [DebuggerDisplay("{DebugString(),nq}")]
    internal class InstructionBlock : InstructionCollectionBase,IInstructionBlockEdit {
        private readonly ICallAndAccessTreeFactory m_GlobalTreeFactory;
        private readonly IJumpLabelMacroDetector m_JumpLabelMacroDetector;
        [UsedImplicitly]
        protected override string DebugString() {
            var myTypeName = GetType().GetCompactName();
            return $"{myTypeName} Name={Name} GenerationNeeded={GenerationNeeded}";
        }
        internal InstructionBlock(ICodedTree codedTree, ICallContext callContext, IOfflineBlockBase block,
            IInstructionCollection parent,
            InstructionType instructionType,
            ICodedInterfaceGuideline interfaceGuideline, ICallAndAccessTreeFactory globalTreeFactory, IJumpLabelMacroDetector jumpLabelMacroDetector)
            : base(parent, instructionType) {
            CodedTree = codedTree ?? throw new ArgumentNullException(nameof(codedTree));
            CallContext = callContext ?? throw new ArgumentNullException(nameof(callContext));
            Block = block ?? throw new ArgumentNullException(nameof(block));
            InterfaceGuideline = interfaceGuideline ?? throw new ArgumentNullException(nameof(interfaceGuideline));
            m_GlobalTreeFactory = globalTreeFactory ?? throw new ArgumentNullException(nameof(globalTreeFactory));
            m_JumpLabelMacroDetector = jumpLabelMacroDetector;

            // A block that is not an IFBlock is never a FOB, so the cast after && runs only when
            // the type test has passed.
            IsFob = Block is IFBlock && ((IFBlock)Block).IsFob;
            // These get-only properties keep what Block returned at construction; they are not
            // read from Block again later.
            Name = Block.Name;
            BlockAbsoluteName = Block.BlockAbsoluteName;
            CompileInterface = Block.CompileInterface;
        }


        public ICodedInterfaceGuideline InterfaceGuideline { get; }
        
        /// <summary>
        /// Global accesses and globals flagged as local IDB are kept in separate collections; only
        /// the first is also reported to the coded tree's used-variable state.
        /// </summary>
        private readonly ICollection<IEvtalinbleValue> m_GlobalAccesses = new GlobalsCollection();
        private readonly ICollection<IEvtalinbleValue> m_GlobalAccessesWhichAreFlaggedLocalIdb = new GlobalsCollection();
        
        /// <summary>
        /// Built fresh on each enumeration. Distinct compares the call instructions, not their
        /// CodedCall values, so two different instructions that share one call would both yield it.
        /// </summary>
        public IEnumerable<ICodedCall> Calls =>
            FlatInstructions(this).OfType<IGenericInstruction>().Where(x => x.IsCall)
                .Distinct().Select(t => t.CodedCall);
        public bool GenerationNeeded { get; set; }
        public IOfflineBlockBase Block { get; }
        public ICompileInterface CompileInterface { get; }
        public bool IsFob { get; }
        public string Name { get; }
        public string BlockAbsoluteName { get; }
        public ICodedTree CodedTree { get; }
        public ulong CompileSignature { get; set; }
        /// <summary>
        /// Double dispatch: hands this block to the visitor's Accept overload for instruction
        /// blocks, with the caller's data.
        /// </summary>
        public override TResult Visit<TIn, TResult>(IInstructionVisitor<TIn, TResult> visitor, TIn data) {
            if (visitor == null) {
                throw new ArgumentNullException(nameof(visitor));
            }
            return visitor.Accept(data, this);
        }
        /// <summary>
        /// An instruction block is its own parent instruction block, so this is the root of its
        /// instruction tree.
        /// </summary>
        public override IInstructionBlock ParentInstructionBlock => this;
        /// <summary>
        /// Elements of the array are not checked for null here, and CodedTree is not told about
        /// them, unlike in AddGlobalAccesses.
        /// </summary>
        public void AddGlobalAccessesWhichAreFlaggedLocalIdb(params IEvtalinbleValue[] values) {
            if (values == null) {
                throw new ArgumentNullException(nameof(values));
            }
            foreach (var t in values) {
                m_GlobalAccessesWhichAreFlaggedLocalIdb.Add(t);
            }
        }
        public void AddGlobalAccesses(params IEvtalinbleValue[] evtalinbleValues) {
            if (evtalinbleValues == null) {
                throw new ArgumentNullException(nameof(evtalinbleValues));
            }
            foreach (var t in evtalinbleValues) {
                m_GlobalAccesses.Add(t);
                // Each added global is also marked as used in the coded tree, so both records stay
                // in step for every value passed in.
                CodedTree.UsedVariableState.AddUsed(t);
            }
        }
        public IEnumerable<IEvtalinbleValue> GlobalAccesses => m_GlobalAccesses;

        public IEnumerable<IEvtalinbleValue> GlobalAccessesWhichAreFlaggedLocalIdb => m_GlobalAccessesWhichAreFlaggedLocalIdb;

        private readonly ICollection<IEvtalinbleValue> m_SystemGlobalsUnderMyContext = new GlobalsCollection();

        public IEnumerable<IEvtalinbleValue> SystemGlobalsUnderMyContext => m_SystemGlobalsUnderMyContext;

        /// <summary>
        /// The lookup goes through GlobalsCollection, so equality is whatever that collection's
        /// Contains uses.
        /// </summary>
        public bool IsSystemGlobalUnderMyContext(IEvtalinbleValue value) {
            return m_SystemGlobalsUnderMyContext.Contains(value);
        }
        public void AddSystemGlobalUnderMyContext(IEvtalinbleValue evtalinbleValue) {
            if (evtalinbleValue == null) {
                throw new ArgumentNullException(nameof(evtalinbleValue));
            }
            m_SystemGlobalsUnderMyContext.Add(evtalinbleValue);
        }
        /// <summary>
        /// Each element goes through AddSystemGlobalUnderMyContext. If a later element is null, the
        /// exception comes after the earlier elements have already been added.
        /// </summary>
        public void AddSystemGlobalUnderMyContextDeep(IEnumerable<IEvtalinbleValue> evtalinbleValues) {
            if (evtalinbleValues == null) {
                throw new ArgumentNullException(nameof(evtalinbleValues));
            }
            foreach (var evtalinbleValue in evtalinbleValues) {
                AddSystemGlobalUnderMyContext(evtalinbleValue);
            }
        }
        /// <summary>
        /// Depth-first pre-order walk that yields each instruction and then everything nested under
        /// it. For a block holding [A containing B, C], it yields A, B, C. Recursion depth follows
        /// the nesting depth.
        /// </summary>
        private IEnumerable<IInstruction> FlatInstructions(IInstructionComposite instructionBlock) {
            foreach (var instruction in instructionBlock.Instructions) {
                yield return instruction;
                foreach (var subInstruction in FlatInstructions(instruction)) {
                    yield return subInstruction;
                }
            }
        }
        
        public ICallContext CallContext { get; }

        public bool NeedsCodeDeletion { get; set; }

        private IGlobalTreeStorage m_GlobalTreeStorage;

        /// <summary>
        /// Created through the factory on first access with this block as argument, then cached in
        /// the field for every later call.
        /// </summary>
        public IGlobalTreeStorage GlobalTreeStorage =>
            m_GlobalTreeStorage ?? (m_GlobalTreeStorage = m_GlobalTreeFactory.CreateGlobalTreeStorage(this));

        /// <summary>
        /// Only macro instructions of the tracer-check type are checked; the detector decides
        /// whether each one is a jump, a return or a label.
        /// </summary>
        public bool ContainsJumpLabel =>
            this.OfType<ITracerCheckMacroInstruction>()
                .Any(x => m_JumpLabelMacroDetector.IsJumpOrReturnOrLabel(x));

        /// <summary>
        /// A block needs the CCorr correction exactly when it is a cover code block; there is no
        /// other condition.
        /// </summary>
        public bool NeedsCCorr => IsCoverCodeBlock;


        /// <summary>
        /// The six extension block names that count as cover code. Each access builds a new
        /// iterator, so the Any calls below scan this list from the start.
        /// </summary>
        private IEnumerable<BlockName> CoverCodeSchemata {
            get {
                yield return BlockName.CCorr_FH;
                yield return BlockName.CCorr_IH;
                yield return BlockName.CPerDB;
                yield return BlockName.CRefDB;
                yield return BlockName.COutDB;
                yield return BlockName.CSafeCyclDB;
            }
        }

        /// <summary>
        /// Stricter than IsCoverCodeBlock: the block must be an IFCodeBlock of system origin whose
        /// extension name is one of the cover code schemata.
        /// </summary>
        public bool IsSystemCoverCodeBlock => Block is IFCodeBlock fCodeBlock
                                              && fCodeBlock.FBlockExtension.Origin == BlockOrigin.System &&
                                              CoverCodeSchemata.Any(t =>
                                                  fCodeBlock.FBlockExtension.BlockName == t);

        /// <summary>
        /// Any IFCodeBlock whose extension name is in the cover code list counts, whatever its
        /// origin; other block types give false.
        /// </summary>
        public bool IsCoverCodeBlock => Block is IFCodeBlock fCodeBlock &&
                                        CoverCodeSchemata.Any(t =>
                                            fCodeBlock.FBlockExtension.BlockName == t);

        public bool IsPlainCodeBlockUserKnowHowProtectedAndLocked {
            get {
                var fBlock = Block as IFBlock;
                return fBlock != null && fBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked;
            }
        }

        public bool IsOriginLibrary {
            get {
                var fBlock = Block as IFBlock;
                return fBlock != null && fBlock.FBlockExtension.Origin == BlockOrigin.Library;
            }
        }

        public bool IsOriginSystem {
            get {
                var fBlock = Block as IFBlock;
                return fBlock != null && fBlock.FBlockExtension.Origin == BlockOrigin.System;
            }
        }

        /// <summary>
        /// True only for a coded F block that has a plain counterpart whose F block is a function.
        /// A non-F block, a non-coded extension or a missing plain block all give false.
        /// </summary>
        public bool IsPlainBlockAFunction =>
            (Block as IFBlock)?.FBlockExtension is IFCodedBlock blockExtension
            && blockExtension.HasPlainBlock
            && blockExtension.PlainBlock.FBlock is IFFunction;


        public bool IsBlockGroupIO {
            get {
                var fBlock = Block as IFBlock;
                return fBlock != null && fBlock.FBlockExtension.Group == BlockGroup.IO;
            }
        }

        /// <summary>
        /// Plain, coded and CPU communication tests all give false for a block that is not an
        /// IFBlock, because the null from the conditional access fails the type test.
        /// </summary>
        public bool IsPlainBlock => (Block as IFBlock)?.FBlockExtension is IFPlainBlock;

        public bool IsCpuCommunicationBlock => (Block as IFBlock)?.FBlockExtension is IFCpuComInstanceBlock
                                               || (Block as IFBlock)?.FBlockExtension is IFCpuComBlock;

        public bool IsCodedBlock => (Block as IFBlock)?.FBlockExtension is IFCodedBlock;

        /// <summary>
        /// On false the out value is null. This happens for a non-F block and for an F block whose
        /// extension is not coded.
        /// </summary>
        public bool TryGetCodedBlock(out IFCodedBlock fCodedBlock) {
            fCodedBlock = null;
            if (Block is IFBlock fBlock) {
                fCodedBlock = fBlock.FBlockExtension as IFCodedBlock;
            }
            return fCodedBlock != null;
        }

        /// <summary>
        /// Throws for a non-F block but gives null for an F block with another extension type, so
        /// callers must check both cases.
        /// </summary>
        public IFCodedLibraryBlock CodedLibraryBlock {
            get {
                if (Block is IFBlock fBlock) {
                    return fBlock.FBlockExtension as IFCodedLibraryBlock;
                }
                throw new InvalidOperationException("InstructionBlock is not F.");
            }
        }

        public IFCodedSystemBlock CodedSystemBlock {
            get {
                if (Block is IFBlock fBlock) {
                    return fBlock.FBlockExtension as IFCodedSystemBlock;
                }
                throw new InvalidOperationException("InstructionBlock is not F.");
            }
        }


        public bool IsCoverSchema => (Block as IFBlock)?.FBlockExtension is ICoverSchema;


        public IFCodedSystemInstanceDb CodedSystemInstanceDb {
            get {
                if (Block is IFBlock fBlock) {
                    return fBlock.FBlockExtension as IFCodedSystemInstanceDb;
                }
                throw new InvalidOperationException("InstructionBlock is not F.");
            }
        }
        
        /// <summary>
        /// Unlike the other Is properties, this one throws for a non-F block instead of returning
        /// false.
        /// </summary>
        public bool IsCodedSystemInstanceDb {
            get {
                if (Block is IFBlock fBlock) {
                    return fBlock.FBlockExtension is IFCodedSystemInstanceDb;
                }
                throw new InvalidOperationException("InstructionBlock is not F.");
            }
        }

        public IFLibraryBlock FLibBlock {
            get {
                if (Block is IFBlock fBlock) {
                    return fBlock.FBlockExtension as IFLibraryBlock;
                }
                throw new InvalidOperationException("InstructionBlock is not F.");
            }
        }

        public bool IsCodedSystemBlock => (Block as IFBlock)?.FBlockExtension is IFCodedSystemBlock;
        
        
        public bool IsBlockGroupGlobalFContext {
            get {
                var fBlock = Block as IFBlock;
                if (fBlock == null) {
                    return false;
                }
                return fBlock.FBlockExtension.Group == BlockGroup.FContext;
            }
        }

        public bool IsBlockGroupCommunication {
            get {
                var fBlock = Block as IFBlock;
                return fBlock != null && fBlock.FBlockExtension.Group == BlockGroup.Communication;
            }
        }

        /// <summary>
        /// Gets the extension through the GetFBlockExtension helper instead of an "as" cast; a
        /// non-F block throws like the other accessors.
        /// </summary>
        public IFPlainBlock PlainBlock {
            get {
                if (Block is IFBlock fBlock) {
                    return fBlock.GetFBlockExtension<IFPlainBlock>();
                }
                throw new InvalidOperationException("InstructionBlock is not F.");
            }
        }
        
        public bool IsDriverSchema {
            get {
                var fBlock = Block as IFBlock;
                return fBlock != null && fBlock.FBlockExtension is IDriverSchema;
            }
        }

        /// <summary>
        /// IsCodedBlock is true only when Block is an IFBlock, so the cast cannot fail. The result
        /// is false when the block is not coded or has no storage.
        /// </summary>
        public bool TryGetKnowHowProtectionStorage(out IKnowHowProtectionStorage knowHowProtectionStorage) {
            knowHowProtectionStorage = null;
            if (IsCodedBlock) {
                knowHowProtectionStorage = ((IFBlock)Block).KnowHowProtectionStorage;
            }
            return knowHowProtectionStorage != null;
        }

        
        /// <summary>
        /// Matches only a system-origin IFCodeBlock with exactly this extension name; a library
        /// block with the same name gives false.
        /// </summary>
        public bool IsBlockWithExtensionBlockName(BlockName blockName) {
            if (Block is IFCodeBlock fCodeBlock) {
                var ext = fCodeBlock.FBlockExtension;
                return ext.Origin == BlockOrigin.System && ext.BlockName == blockName;
            }
            
            return false;
        }

        /// <summary>
        /// A driver cover block counts as used when any of its schema's modules appears in
        /// usedFModules. For example, a schema with modules M1 and M2 and a used list containing M2
        /// gives true. Contains runs once per module, and an empty used list always gives false.
        /// </summary>
        public bool IsUsedCoverBlock(IEnumerable<IFModule> usedFModules) {
            if( Block is IFCodeBlock fCodeBlock) {
                if (!(fCodeBlock.FBlockExtension is IDriverSchema driverSchema)) {
                    return false;
                }
                if(!(driverSchema.GetDriverConceptSchema<IDriverConceptSchema>() is IDriverCoverSchema driverCoverSchema)) {
                    return false;
                }
                return driverCoverSchema.Modules.Any(t => usedFModules.Contains(t.Module));
            }
            return false;
        }

        /// <summary>
        /// Same idea as IsUsedCoverBlock for communication cover schemas: true when any of the
        /// schema's F communications is in the given collection.
        /// </summary>
        public bool IsUsedComCoverBlock(IEnumerable<IFCommunication> usedFCommunications) {
            if (Block is IFCodeBlock fCodeBlock) {
                if (!(fCodeBlock.FBlockExtension is ICommunicationCoverSchema comSchema)) {
                    return false;
                }
                return comSchema.FCommunications.Any(t => usedFCommunications.Contains(t));
            }
            return false;
        }

        /// <summary>
        /// All four conditions must hold: user role, library origin, communication group, and a CPU
        /// communication block extension.
        /// </summary>
        public bool IsFrameLibraryCpuCommBlock {
            get {
                var fBlock = Block as IFCodeBlock;
                return fBlock != null && fBlock.FBlockExtension.Role == BlockMainRole.User &&
                       fBlock.FBlockExtension.Origin == BlockOrigin.Library &&
                       fBlock.FBlockExtension.Group == BlockGroup.Communication &&
                       fBlock.FBlockExtension is IFCpuComBlock;
            }
        }
        /// <summary>
        /// Same four-way test as the CPU communication case, but for the IO group with a driver
        /// schema extension.
        /// </summary>
        public bool IsFrameLibraryIODriverBlock {
            get {
                var fBlock = Block as IFCodeBlock;
                return fBlock != null && fBlock.FBlockExtension.Role == BlockMainRole.User &&
                       fBlock.FBlockExtension.Origin == BlockOrigin.Library &&
                       fBlock.FBlockExtension.Group == BlockGroup.IO &&
                       fBlock.FBlockExtension is IDriverSchema;
            }
        }
    }
}
