/*
 * Produces propagation expectation signatures by combining a block's 64-bit functional signature
 * with an expectation index and passing both to an identifier mapping, which returns an existing
 * signature or creates one. The index is nonzero only when the callee is a library block whose
 * library element info defines a propagation expectation for the calling context. That context is
 * classified as the first or second call from a FOB, a call from a plain block, or a call from a
 * user block. Library element info lookups are cached per block.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface;
using static Siemens.Welrator.Safety.Interface.Dlcs;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using static System.Linq.Enumerable;
using PropagationExpectationType = Siemens.Welrator.Safety.Interface.KnowHow.PropagationExpectationType;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory
{
    internal class PropagationExpectationFactory : AbstractFactory, IPropagationExpectationFactory
    {
        private readonly ILibraryKnowHowPlus m_Knowledgebase;
        /// <summary>
        /// Holds only successful knowledge base lookups, so a block with no library element info is
        /// queried again on every call.
        /// </summary>
        private readonly Dictionary<IFBlock, ILibElementInfo> m_LibElementInfoCache;
        private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;

        public PropagationExpectationFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
            m_Knowledgebase = Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus;
            m_IdentifierMappingFactory = Resolve<IIdentifierMappingFactory>();
            m_LibElementInfoCache = new Dictionary<IFBlock, ILibElementInfo>();
        }

        /// <summary>
        /// Registers the know-how factory instance and the identifier mapping factory type that the
        /// constructor resolves.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IFailsafeKnowHowFactory>(FailsafeKnowHowFactory);
            Register<IIdentifierMappingFactory, IdentifierMappingFactory>();
        }

        #region IPropagationExpectationFactory

        public IPropagationExpectationSignature GetPropagationExpectation(IGenericInstruction instruction)
        {
            // The index stays 0 unless the called block is a library block with a matching
            // expectation.
            int expectationIndex = GetExpectaionIndex(instruction);
            ulong blockFunctionalSignature64 = GetFunctionalSignature64((IFBlock)instruction.CalledBlock.Block);
            IIdentifierMappingToBSignature mapping = m_IdentifierMappingFactory.CreateBSignaturePropagationMapping(instruction.CalledBlock.Block, expectationIndex, blockFunctionalSignature64);
            return (IPropagationExpectationSignature)mapping.GetOrCreateBSignature();
        }

        public IPropagationExpectationSignature GetPropagationExpectation(IOfflineBlockBase block)
        {
            ulong blockFunctionalSignature64 = GetFunctionalSignature64((IFBlock)block);
            // Block-level requests carry no call context, so the expectation index is always 0
            // here.
            IIdentifierMappingToBSignature mapping = m_IdentifierMappingFactory.CreateBSignaturePropagationMapping(block, 0, blockFunctionalSignature64);
            return (IPropagationExpectationSignature)mapping.GetOrCreateBSignature();
        }

        public IPropagationExpectationSignature GetPropagationExpectation(IInstructionBlock caller, IInstructionBlock callee, uint reverseCallNumber)
        {
            // reverseCallNumber must be 0 when the caller is a FOB, otherwise GetTypeOfContext
            // throws.
            int expectationIndex = GetExpectaionIndex(caller, callee, reverseCallNumber);
            ulong blockFunctionalSignature64 = GetFunctionalSignature64((IFBlock)callee.Block);
            IIdentifierMappingToBSignature mapping = m_IdentifierMappingFactory.CreateBSignaturePropagationMapping(callee.Block, expectationIndex, blockFunctionalSignature64);
            return (IPropagationExpectationSignature)mapping.GetOrCreateBSignature();
        }

        #endregion

        private ulong GetFunctionalSignature64(IFBlock block)
        {
            // Library blocks and FOBs contribute 0, and their block signature supplement is never
            // read.
            if (block.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.Library || block.IsFob)
            {
                return 0;
            }

            // A coded block with a plain counterpart takes the plain block's functional signature,
            // so both map with the same value.
            if (block.FBlockExtension is IFCodedBlock codedBlock && codedBlock.HasPlainBlock)
            {
                block = codedBlock.PlainBlock.FBlock;
            }

            return block.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature64.Value;
        }

        private int GetExpectaionIndex(IGenericInstruction instruction)
        {
            if (!instruction.CalledBlock.IsOriginLibrary)
            {
                return 0; // signature factory will build the signature mapping so dont care
            }

            if (!TryGetLibElementInfo((IFBlock)instruction.CalledBlock.Block, out ILibElementInfo info) ||
                !info.HasPropagations)
            {
                return 0; // stop here expectation index is not defined
            }

            PropagationExpectationType expectationType = GetTypeOfContext(instruction);

            // SingleOrDefault throws if two expectations share the same type. A missing type falls
            // through to index 0.
            IPropagationExpectation expectation = info.Propagations.GetPropagationExpectations().SingleOrDefault(t => t.ExpectationType == expectationType);
            if (expectation == null)
            {
                return 0; // stop here expectation index is not defined
            }

            return expectation.Index;
        }

        private int GetExpectaionIndex(IInstructionBlock caller, IInstructionBlock callee, uint reverseCallNumber)
        {
            if (!callee.IsOriginLibrary)
            {
                return 0; // signature factory will build the signature mapping so dont care
            }

            if (!TryGetLibElementInfo((IFBlock)callee.Block, out ILibElementInfo info) ||
                !info.HasPropagations)
            {
                return 0; // stop here expectation index is not defined
            }

            // Unlike the instruction overload, the context here depends only on the caller and
            // reverseCallNumber. Sibling calls are not inspected.
            PropagationExpectationType expectationType = GetTypeOfContext(caller, reverseCallNumber);

            IPropagationExpectation expectation = info.Propagations.GetPropagationExpectations().SingleOrDefault(t => t.ExpectationType == expectationType);
            if (expectation == null)
            {
                return 0; // stop here expectation index is not defined
            }

            return expectation.Index;
        }

        private bool TryGetLibElementInfo(IFBlock fBlock, out ILibElementInfo libElementInfo)
        {
            // On a cache miss the knowledge base is asked with false as its last argument, and
            // only a successful result is cached. The return value depends on the out value alone,
            // not on which source supplied it.
            if (!m_LibElementInfoCache.TryGetValue(fBlock, out libElementInfo) &&
                m_Knowledgebase.TryGetLibElementInfo(fBlock, out libElementInfo, false))
            {
                m_LibElementInfoCache.Add(fBlock, libElementInfo);
            }

            return libElementInfo != null;
        }

        private PropagationExpectationType GetTypeOfContext(IGenericInstruction instruction)
        {
            // The instruction's parent is cast to an instruction block, so an instruction whose
            // parent is another kind of node throws InvalidCastException.
            IInstructionBlock parentBlock = (IInstructionBlock)instruction.Parent;
            if (parentBlock.IsFob)
            {
                // Collects, in instruction order, the FOB's calls that reach the same target as
                // the instruction, as decided by IsCallOfInstruction.
                IEnumerable<IGenericInstruction> calls = parentBlock.Instructions.OfType<IGenericInstruction>().Where(t => t.IsCall && IsCallOfInstruction(t, instruction));
                if (instruction.Equals(calls.First()))
                {
                    return PropagationExpectationType.FobFirstCall;
                }

                // For example, if a FOB calls the same block three times, the first call gets
                // FobFirstCall, the second gets FobSecondCall, and the third reaches the exception
                // below.
                if (instruction.Equals(calls.Skip(1).First()))
                {
                    return PropagationExpectationType.FobSecondCall;
                }

                throw new InvalidOperationException("cannot determine PropagationExpectationType");
            }

            if (parentBlock.IsPlainBlock)
            {
                return PropagationExpectationType.Plain;
            }

            return PropagationExpectationType.User;
        }

        private PropagationExpectationType GetTypeOfContext(IInstructionBlock caller, uint reverseCallNumber)
        {
            // A FOB caller is always treated as a first call, and any nonzero reverseCallNumber is
            // rejected.
            if (caller.IsFob)
            {
                if (reverseCallNumber != 0)
                {
                    throw new InvalidOperationException("FobSecondCall is not possible anymore");
                }

                return PropagationExpectationType.FobFirstCall;
            }

            // The FOB check comes first, so a caller that is both a FOB and a plain block is
            // classified as a FOB.
            if (caller.IsPlainBlock)
            {
                return PropagationExpectationType.Plain;
            }

            return PropagationExpectationType.User;
        }

        /// <summary>
        /// Two calls match only when both have a callable parameter or both lack one. Callables are
        /// compared when they are present, and called blocks are compared otherwise.
        /// </summary>
        private bool IsCallOfInstruction(IGenericInstruction call, IGenericInstruction search)
        {
            if (search.CallParameter.Value.HasCallable != call.CallParameter.Value.HasCallable)
            {
                return false;
            }
            
            if (!search.CallParameter.Value.HasCallable)
            {
                // Static object.Equals also returns true when both called blocks are null.
                return Equals(call.CalledBlock, search.CalledBlock);
            }

            return Equals(call.CallParameter.Value.Callable, search.CallParameter.Value.Callable);
        }
    }
}
