/*
 * Writes protection values into the value databases of the correction data blocks used for global
 * F-program context. For every block context with a global context it takes that block's
 * correction data block. For each call in the block it then picks the caller's slice of the DInt
 * correction array and fills that slice with call offsets, propagation expectations, jump-label
 * corrections, formula correction values and array reference data. The DB number of each called
 * block is written once and checked against later calls through a dictionary kept for the mapper's
 * lifetime. B-signature arrays are filled at most once per Protect pass through a set shared by
 * all block contexts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Common.FOM;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Flx.Compiler.Plus;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// This class maps the values to the DB.
    /// </summary>
    internal class GlobalFProgramContextDataBlockValueMapper : IProtector
    {
        private readonly ICodedTree m_CodedTree;
        private readonly IGlobalFProgramContext m_GlobalFProgramContext;
        private readonly IGlobalFProgramContextFactory m_GlobalFProgramContextFactory;

        private readonly IInterfaceChildrenCache<ICompileInterfaceMember> m_InterfaceChildrenCache;
        private readonly IDataMemberResolverInternal m_DataMemberResolverInternal;

        /// <summary>
        /// Records, per called block evaluable, the DB number already written into it; a later call
        /// that resolves to a different data block for the same evaluable makes
        /// MapDbNumberToInstance throw.
        /// </summary>
        private readonly Dictionary<IBlockEvtalinble, int> m_AlreadySuppliedDbNumbers = new Dictionary<IBlockEvtalinble, int>();


        /// <summary>
        /// Only codedTree and globalFProgramContextFactory are null-checked; the children cache and
        /// the resolver are stored as given.
        /// </summary>
        public GlobalFProgramContextDataBlockValueMapper([NotNull] ICodedTree codedTree, [NotNull] IGlobalFProgramContextFactory globalFProgramContextFactory, IInterfaceChildrenCache<ICompileInterfaceMember> interfaceChildrenCache, IDataMemberResolverInternal dataMemberResolver)
        {
            m_CodedTree = codedTree ?? throw new ArgumentNullException(nameof(codedTree));
            m_GlobalFProgramContextFactory = globalFProgramContextFactory ?? throw new ArgumentNullException(nameof(globalFProgramContextFactory));
            m_InterfaceChildrenCache = interfaceChildrenCache;
            m_DataMemberResolverInternal = dataMemberResolver;

            // The global context is captured once here, so Protect works on the context the coded
            // tree held at construction.
            m_GlobalFProgramContext = codedTree.GlobalFProgramContext;
        }

        public void Protect()
        {
            MapContent();
        }

        private void MapContent()
        {
            // One resolver instance is shared by every block context and call in this pass and is
            // disposed when MapContent returns.
            using var dataMemberResolverWithCache = new DataMemberResolverWithCache();
            // Shared across all block contexts so that a B-signature array referenced by several
            // calls or blocks is filled only by the first reference that reaches it.
            var initializedBSignatureArray = new HashSet<ICompileInterfaceMember>();
            foreach (var fProgramBlockContext in m_GlobalFProgramContext.BlockContextsWithGlobalContext)
            {
                MapContent(dataMemberResolverWithCache, initializedBSignatureArray, fProgramBlockContext, m_GlobalFProgramContext.GetDataBlockOf(fProgramBlockContext));
            }
        }

        private void MapContent(IDataMemberResolverWithCache dataMemberResolverWithCache, HashSet<ICompileInterfaceMember> initializedBSignatureArray, IGlobalFProgramBlockContext fProgramBlockContext, IFDataBlock correctionDataBlock)
        {
            // Every DInt value for this correction block, from all four mappers below, is written
            // through this long-typed instance of the block evaluable's value database.
            IValueDatabaseInstance<long> dIntDb = m_CodedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(correctionDataBlock).ValueDatabase.GetTypeInstance<long>();
            // Created once per correction data block and handed to the link creator of each call
            // in it.
            var correctionValueOverview = m_GlobalFProgramContextFactory.CreateCorrectionDbValueOverview(correctionDataBlock);
            foreach (var callLink in fProgramBlockContext.CallContexts.CallsWithGlobalContext)
            {
                IGlobalFProgramCallContext callContext = callLink.CalledContext;

                if (!fProgramBlockContext.TryGetCallerNumberOf(callContext, out uint callIndex))
                {
                    // Every call with a global context must have a caller number; otherwise
                    // mapping stops for the whole pass.
                    throw new InvalidOperationException("No caller number found for: " + callContext.CallEvtalinble);
                }

                // Convert.ToInt32 throws OverflowException if the caller number exceeds
                // int.MaxValue.
                int callerNumber = Convert.ToInt32(callIndex);

                // The correction block's DInt correction array is split per caller number;
                // globalContextDIntMembers is the slice for this call, and every index used below
                // is relative to that slice.
                var interfaceMember = correctionDataBlock.CompileInterface.GetCompileInterfaceMember(CodedProtectionId.GlobalContextDIntCorrectionVariableName);
                var globalContextDIntMembers = CorrectionArray.MultiDimensional.GetGlobalContextMembersForCallIndex(m_InterfaceChildrenCache.GetChildren(interfaceMember), callerNumber);

                // All four mappers write into the same slice; the jump-label mapper receives the
                // untyped Database instead of the long instance.
                MapCalls(dataMemberResolverWithCache, globalContextDIntMembers, callContext, dIntDb);
                MapJumpLabelCorrectionBlocks(globalContextDIntMembers, callContext, dIntDb.Database, correctionDataBlock, callerNumber, correctionValueOverview);
                MapCorrectionValues(globalContextDIntMembers, callContext, dIntDb);
                MapArrayReferences(initializedBSignatureArray, globalContextDIntMembers, callContext, dIntDb, correctionDataBlock);
            }
        }

        /// <summary>
        /// Maps the calls between f-programs (calls and call propagations).
        /// </summary>
        private void MapCalls(IDataMemberResolverWithCache dataMemberResolverWithCache, ICompileInterfaceMember[] globalContextDIntMembers, IGlobalFProgramCallContext globalFProgramCallContext, IValueDatabaseInstance<long> valueDatabase)
        {
            // A real call writes both the callee's offset and its propagation expectation.
            foreach (var call in globalFProgramCallContext.CallsWithGlobalContext)
            {
                MapCall(dataMemberResolverWithCache, call, globalContextDIntMembers, valueDatabase);
            }

            // These calls only write the propagation expectation.
            foreach (var callPropagationOnly in globalFProgramCallContext.CallsWithPropagationsOnly)
            {
                MapCallPropagationOnly(callPropagationOnly, globalContextDIntMembers, valueDatabase);
            }
        }

        /// <summary>
        /// Maps the jump label correction blocks.
        /// </summary>
        private void MapJumpLabelCorrectionBlocks(ICompileInterfaceMember[] globalContextDIntMembers, IGlobalFProgramCallContext globalFProgramCallContext, IValueDatabase valueDatabase, IFDataBlock correctionDataBlock, int callIndex, [NotNull] ICorrectionDbValueOverview correctionValueOverview)
        {
            // One link creator per call context, bound to this slice, the correction block, the
            // caller number and the block's value overview.
            IGlobalFProgramCorrectionLinkCreator correctionLinkCreator = m_GlobalFProgramContextFactory.CreateCorrectionLinkCreator(globalContextDIntMembers, valueDatabase, correctionDataBlock, callIndex, correctionValueOverview);
            foreach (var jumpLabelCorrectionBlock in globalFProgramCallContext.GlobalJumpLabelCorrectionLinks)
            {
                correctionLinkCreator.MapCorrectionBlock(jumpLabelCorrectionBlock);
            }
        }

        /// <summary>
        /// Maps the correction values.
        /// </summary>
        private void MapCorrectionValues(ICompileInterfaceMember[] globalContextDIntMembers, IGlobalFProgramCallContext globalFProgramCallContext, IValueDatabaseInstance<long> valueDatabase)
        {
            // Lazy, so the index map is built only if some formula context keeps its correction in
            // the data block array; no locking is used because the value is read only on this
            // thread.
            var correctionIndexMap = new Lazy<Dictionary<uint, ICompileInterfaceMember>>(() => CorrectionArray.MultiDimensional.GetCorrectionIndexMap(globalContextDIntMembers), System.Threading.LazyThreadSafetyMode.None);
            foreach (var globalContext in globalFProgramCallContext.GlobalFormulaContexts)
            {
                // Formula contexts whose correction memory is of any other kind are skipped.
                if (globalContext.GetMemory<IGlobalContextCorrectionMemory>() is IGlobalContextCorrectionMemoryInDataBlockArray memoryInDataBlockArray)
                {
                    MapCorrectionElement(globalContext, memoryInDataBlockArray, correctionIndexMap.Value, valueDatabase);
                }
            }
        }

        private void MapCall(IDataMemberResolverWithCache dataMemberResolverWithCache, IGlobalFProgramCallLink callsTo, ICompileInterfaceMember[] globalContextDIntMembers, IValueDatabaseInstance<long> valueDatabase)
        {
            if (callsTo == null)
            {
                throw new ArgumentNullException(nameof(callsTo));
            }

            IFDataBlock calledDataBlock = m_GlobalFProgramContext.GetDataBlockOf(callsTo.CalledBlockContext);

            // Writes or checks the called block's DB number before its offset is mapped.
            MapDbNumberToInstance(callsTo, calledDataBlock);

            // If callsTo.CallerNumber is 2, the called block's slice for caller 2 is taken and its
            // element 0 is resolved. That element's absolute offset, cast to long, goes into the
            // caller's slot at GlobalContextDbDIntOffsetIndex.
            ICompileInterfaceMember atCorrectionIndex = GetAtCorrectionIndex(globalContextDIntMembers, callsTo.GlobalContextDbDIntOffsetIndex);
            ICompileInterfaceMember firstCalledDbIndexMember = GetFirstCalledDbIndexMember(calledDataBlock, callsTo, CodedProtectionId.GlobalContextDIntCorrectionVariableName);

            valueDatabase.SetValue(atCorrectionIndex, (long)dataMemberResolverWithCache.ResolveDataMember(firstCalledDbIndexMember).AbsoluteOffset, ValueDatabaseType.DIntType);

            // The call link is also handled as a propagation call, so real calls get the same
            // expectation slot that propagation-only calls get.
            MapCallPropagationOnly(callsTo, globalContextDIntMembers, valueDatabase);
        }

        private void MapDbNumberToInstance(IGlobalFProgramCallLink callsTo, IFDataBlock calledDataBlock)
        {
            int calledContextDbNumber = calledDataBlock.BlockNumber;

            var calledBlockEvtalinble = callsTo.CalledContext.CallEvtalinble;
            // The first time a called evaluable appears, the called block's number is written into
            // that evaluable's DB-number variable and remembered. Example: the first call writes
            // 5; a later call whose called data block has number 7 for the same evaluable throws.
            if (!m_AlreadySuppliedDbNumbers.TryGetValue(calledBlockEvtalinble, out int expectedDbNumber))
            {
                var dbNumberVariableMember = calledBlockEvtalinble.CompileInterfaceMembers.GetChildByName(CodedProtectionId.GlobalContextDbNumberVariableName);
                calledBlockEvtalinble.ValueDatabase.GetTypeInstance<long>().SetValue(dbNumberVariableMember, calledContextDbNumber, ValueDatabaseType.DIntType);
                m_AlreadySuppliedDbNumbers.Add(calledBlockEvtalinble, calledContextDbNumber);
            }
            else
            {
                if (calledContextDbNumber != expectedDbNumber)
                {
                    throw new InvalidOperationException($"Mismatch between db number {calledContextDbNumber} and already supplied db number {expectedDbNumber} for {calledBlockEvtalinble}");
                }
            }
        }

        private void MapCallPropagationOnly(IGlobalFProgramCallWithPropagation call, ICompileInterfaceMember[] globalContextDIntMembers, IValueDatabaseInstance<long> valueDatabase)
        {
            if (call == null)
            {
                throw new ArgumentNullException(nameof(call));
            }

            // The slot comes from the call's own expectation index within the caller's slice.
            ICompileInterfaceMember atCorrectionIndex = GetAtCorrectionIndex(globalContextDIntMembers, call.GlobalContextDbPropagationExpectationIndex);

            // Stores the called context's expected propagation signature.
            valueDatabase.SetValue(atCorrectionIndex, call.CalledContext.PropagationExpectationSignature, ValueDatabaseType.DIntType);
        }

        private void MapCorrectionElement(ICodeRepresentingCalculationFormulaContext calculationFormulaContext, IGlobalContextCorrectionMemoryInDataBlockArray memoryInDataBlockArray, Dictionary<uint, ICompileInterfaceMember> globContextDintMembersMap, IValueDatabaseInstance<long> valueDatabase)
        {
            long correctionValue = calculationFormulaContext.CorrectionValue();
            // The dictionary indexer throws KeyNotFoundException if the memory's CorrectionIndex
            // is not among the slice's members.
            ICompileInterfaceMember correctionDintOfElement = globContextDintMembersMap[memoryInDataBlockArray.CorrectionIndex];
            // Correction values must fit in 32 bits; Convert.ToInt32 throws OverflowException
            // otherwise, and the int is then widened back to long for storage.
            int toProtect = Convert.ToInt32(correctionValue);
            valueDatabase.SetValue(correctionDintOfElement, toProtect, ValueDatabaseType.DIntType);
        }

        private void MapArrayReferences(HashSet<ICompileInterfaceMember> initializedBSignatureArray, ICompileInterfaceMember[] globalContextDIntMembers, IGlobalFProgramCallContext globalFProgramCallContext, IValueDatabaseInstance<long> valueDatabase, IFDataBlock correctionDataBlock)
        {
            // For each array reference, six slots of the slice are written: coded length, plain
            // length, B-signature sum, index correction, and the DB number and absolute offset of
            // the B-signature array.
            foreach (var arrayReference in globalFProgramCallContext.ArrayReferenceGlobalFProgramContexts)
            {
                var arrayLengthCodedIndex = GetAtCorrectionIndex(globalContextDIntMembers, arrayReference.ArrayLengthCodedIndex);
                valueDatabase.SetValue(arrayLengthCodedIndex, arrayReference.ArrayLengthCoded.Value, ValueDatabaseType.DIntType);

                var arrayLengthPlainIndex = GetAtCorrectionIndex(globalContextDIntMembers, arrayReference.ArrayLengthPlainIndex);
                valueDatabase.SetValue(arrayLengthPlainIndex, arrayReference.ArrayLengthPlain.Value, ValueDatabaseType.DIntType);

                var arrayBSignatureIndex = GetAtCorrectionIndex(globalContextDIntMembers, arrayReference.ArrayBSignatureIndex);
                valueDatabase.SetValue(arrayBSignatureIndex, arrayReference.ArrayBSignature.Sum, ValueDatabaseType.DIntType);

                var arrayIndexCorrIndex = GetAtCorrectionIndex(globalContextDIntMembers, arrayReference.ArrayIndexCorrIndex);
                valueDatabase.SetValue(arrayIndexCorrIndex, arrayReference.ArrayIndexCorr.Value, ValueDatabaseType.DIntType);

                var dbNumberOfBSignatureArrayIndex = GetAtCorrectionIndex(globalContextDIntMembers, arrayReference.DbNumberOfBSignatureArrayIndex);
                // The correction block's own number is used because the B-signature array is
                // looked up in that block's interface.
                valueDatabase.SetValue(dbNumberOfBSignatureArrayIndex, correctionDataBlock.BlockNumber, ValueDatabaseType.DIntType);

                // The array member is found by the reference's ArrayIdentificator name.
                var bSignatureArray = correctionDataBlock.CompileInterface.GetChildByName(arrayReference.ArrayIdentificator);

                var dbOffSetOfBSignatureArrayIndex = GetAtCorrectionIndex(globalContextDIntMembers, arrayReference.DbOffSetOfBSignatureArrayIndex);
                // The offset is resolved through the injected internal resolver, not the per-pass
                // resolver used for call offsets.
                valueDatabase.SetValue(dbOffSetOfBSignatureArrayIndex, m_DataMemberResolverInternal.ResolveDataMember(bSignatureArray).AbsoluteOffset, ValueDatabaseType.DIntType);

                FillBSignatureArray(initializedBSignatureArray, valueDatabase, bSignatureArray, arrayReference);
            }
        }

        private void FillBSignatureArray(HashSet<ICompileInterfaceMember> initializedBSignatureArray, IValueDatabaseInstance<long> valueDatabase, ICompileInterfaceMember bSignatureArray, IArrayReferenceGlobalFProgramContext arrayReferenceGlobalFProgramContext)
        {
            // Only the first reference to a given array member fills it; later references do not
            // overwrite its elements.
            if (initializedBSignatureArray.Contains(bSignatureArray))
            {
                return;
            }

            initializedBSignatureArray.Add(bSignatureArray);

            // The enumerator is advanced once before the loop so that Current is the first
            // signature. Children and signatures are then paired by position: with children c0,
            // c1, c2 and signatures s0, s1, s2, c0 receives s0.Sum, c1 receives s1.Sum and c2
            // receives s2.Sum.
            using var bSignaturesEnumerator = arrayReferenceGlobalFProgramContext.BSignaturesOfArrayElements.GetEnumerator();
            bSignaturesEnumerator.MoveNext();
            foreach (var bSignature in bSignatureArray.Children)
            {
                valueDatabase.SetValue(bSignature, bSignaturesEnumerator.Current.Sum, ValueDatabaseType.DIntType);
                bSignaturesEnumerator.MoveNext();
            }
        }

        /// <summary>
        /// Returns element 0 of the called block's slice for the call's caller number;
        /// Convert.ToInt32 throws if that number exceeds int.MaxValue.
        /// </summary>
        private ICompileInterfaceMember GetFirstCalledDbIndexMember(IFDataBlock calledDataBlock, IGlobalFProgramCallLink callsTo, string globalCorrectionVariableName)
        {
            var globalContextDInt = calledDataBlock.CompileInterface.GetCompileInterfaceMember(globalCorrectionVariableName);
            return GetAtCorrectionIndex(CorrectionArray.MultiDimensional.GetGlobalContextMembersForCallIndex(m_InterfaceChildrenCache.GetChildren(globalContextDInt), Convert.ToInt32(callsTo.CallerNumber)), 0);
        }

        /// <summary>
        /// All uint indexes taken from the contexts are turned into slice members through this
        /// single helper.
        /// </summary>
        private static ICompileInterfaceMember GetAtCorrectionIndex(ICompileInterfaceMember[] compileMembersPerCall, uint correctionValueIndex)
        {
            return CorrectionArray.MultiDimensional.GetAtCorrectionIndex(compileMembersPerCall, correctionValueIndex);
        }
    }
}
