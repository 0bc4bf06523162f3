/*
 * Builds mappings from identifiers to B-signatures for temporaries, interface members, generic
 * array elements, block instance calls, tracer basic blocks and propagation expectations. Most
 * public methods choose a block, ask the cached supplement failsafe object factory for an
 * ISignatureDescriptorDeterminer bound to that block, and get a descriptor from it. CreateMapping
 * then wraps that descriptor according to whether it is persisted or calculated. Interface members
 * are usually moved first through their first multi-instance parent and then from an instance data
 * block to its function block, so the determiner is made for the resolved member's block. Block
 * calls that have a coded identification calculation input get a transient mapping instead, and
 * RegisterServices must run before ResolveMember is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Services;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory
{
    internal class IdentifierMappingFactory : Siemens.Welrator.Safety.Interface.AbstractFactory, IIdentifierMappingFactory
    {
        /// <summary>
        /// Moves a member into the block of its multi-instance parent or into the function block
        /// behind an instance data block; see the two RedrareNor methods.
        /// </summary>
        private readonly IDataMemberResolverInternal m_DataMemberResolverInternal = new DataMemberResolverInternal();

        /// <summary>
        /// Turns the fully qualified identifier from the qualifier factory into the string used for
        /// loop-end correction identifiers.
        /// </summary>
        private readonly IQualifiersConvert m_QualifierConvert = new QualifiersConvert();

        /// <summary>
        /// Filled on first use by FailsafeObjectFactory and kept for the life of this factory.
        /// </summary>
        private ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;

        /// <summary>
        /// Assigned only in RegisterServices; until that runs it is null and ResolveMember would
        /// throw a NullReferenceException.
        /// </summary>
        private IQualifierIdentifierFactory m_QualifierIdentifierFactory;

        public IdentifierMappingFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        /// <summary>
        /// Both registrations come before the Resolve call, because the qualifier factory can only
        /// be resolved once it is registered.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IFailsafeBSignatureFactory, FailsafeBSignatureFactory>();
            Register<IQualifierIdentifierFactory, QualifierIdentifierFactory>();
            m_QualifierIdentifierFactory = Resolve<IQualifierIdentifierFactory>();
        }

        /// <summary>
        /// Resolves once and reuses the result, so later calls skip the service container.
        /// </summary>
        private ISupplementCachingFailsafeObjectFactory FailsafeObjectFactory
        {
            get
            {
                if (m_SupplementCachingFailsafeObjectFactory == null)
                {
                    m_SupplementCachingFailsafeObjectFactory = Resolve<ISupplementCachingFailsafeObjectFactory>();
                }

                return m_SupplementCachingFailsafeObjectFactory;
            }
        }

        /// <summary>
        /// Nothing is cached here: every read resolves the B-signature factory again and asks it
        /// for an accessing service, and each mapping built below reads it.
        /// </summary>
        private IBSignatureAccessingService SignatureAccessingService
        {
            get { return FailsafeBSignatureFactory.CreateFailsafeBSignatureAccessingService(); }
        }

        private IFailsafeBSignatureFactory FailsafeBSignatureFactory
        {
            get { return Resolve<IFailsafeBSignatureFactory>(); }
        }

        #region Res

        /// <summary>
        /// Temp descriptors are keyed by identifier, temp index and range, and always use the
        /// default local constant definition.
        /// </summary>
        public IIdentifierMappingToBSignature CreateBSignatureMapping(IOfflineBlockBase block, string identifier, int tempIndex, FailsafeBSignatureRangeType range)
        {
            ISignatureDescriptorDeterminer descriptorDeterminer = FailsafeObjectFactory.Create<ISignatureDescriptorDeterminer>(block);
            return CreateMapping(descriptorDeterminer.GetTempBSignatureDescriptor(identifier, tempIndex, range, LocalConstantDefinition.CreateDefaultDefinition()));
        }

        public IIdentifierMappingToBSignature CreateBSignatureMapping(IInterfaceMember dataMember)
        {
            // Same as the two-argument overload with the Standard fixed signature type.
            return CreateBSignatureMapping(dataMember, FailsafeFixedBSignatureType.Standard);
        }

        public IIdentifierMappingToBSignature CreateBSignatureMapping(IInterfaceMember dataMember, FailsafeFixedBSignatureType fixedBSignatureType)
        {
            // Order matters: the multi-instance step runs first and the function-block step then
            // runs on its result. The determiner is created for the block of that final member,
            // not for the caller's original block.
            dataMember = RedrareNorFunctionBlock(RedrareNorFirstMultiInstanceParent(dataMember));
            ISignatureDescriptorDeterminer descriptorDeterminer = FailsafeObjectFactory.Create<ISignatureDescriptorDeterminer>(dataMember.Block);
            return CreateMapping(descriptorDeterminer.GetFixedBSignatureDescriptor(dataMember, fixedBSignatureType));
        }

        public IIdentifierMappingToBSignature CreateVirtualBSignatureMapping(IOfflineBlockBase block, IInterfaceMember dataMember, FailsafeFixedBSignatureType fixedBSignatureType)
        {
            // No re-targeting here; the descriptor comes from the block passed in, even if the
            // member is declared elsewhere.
            ISignatureDescriptorDeterminer descriptorDeterminer = FailsafeObjectFactory.Create<ISignatureDescriptorDeterminer>(block);
            return CreateMapping(descriptorDeterminer.GetVirtualFixedBSignatureDescriptor(dataMember, fixedBSignatureType));
        }

        public IIdentifierMappingToBSignature CreateVirtualBSignatureMapping(IOfflineBlockBase block, IEvtalinbleValue globalValue, FailsafeFixedBSignatureType fixedBSignatureType)
        {
            // Only a value backed by a data member can be described, so other values are rejected
            // before any determiner is created.
            if (globalValue.HasDataMember == false)
            {
                throw new ArgumentOutOfRangeException(nameof(globalValue));
            }

            IInterfaceMember interfaceMember = globalValue.CompileIntefaceMember;
            ISignatureDescriptorDeterminer descriptorDeterminer = FailsafeObjectFactory.Create<ISignatureDescriptorDeterminer>(block);
            return CreateMapping(descriptorDeterminer.GetVirtualFixedBSignatureDescriptor(interfaceMember, fixedBSignatureType));
        }

        public IIdentifierMappingToBSignature CreateVirtualBSignatureMapping(IOfflineBlockBase fBlock, IInterfaceMember compileInterfaceMember, string loopEndCorrectionId)
        {
            // For example, if the member resolves to "A.b" and loopEndCorrectionId is "3", the
            // temp identifier is "A.b_in_3" with temp index 0 in the StructuralProof range.
            string identifier = ResolveMember(compileInterfaceMember) + "_in_" + loopEndCorrectionId;
            return CreateBSignatureMapping(fBlock, identifier, 0, FailsafeBSignatureRangeType.StructuralProof);
        }

        public IIdentifierMappingToBSignature CreateVirtualBSignatureMapping(ICompileInterfaceMember dataMember, IArrayQualifier arrayQualifier, FailsafeFixedBSignatureType fixedBSignatureType)
        {
            if (dataMember == null) throw new ArgumentNullException(nameof(dataMember));
            // Only members based on a generic system array are accepted; other members get an
            // ArgumentOutOfRangeException.
            if (dataMember.IsGenericSystemArrayBased() == false)
            {
                throw new ArgumentOutOfRangeException(nameof(dataMember));
            }

            IInterfaceMember resolvedDataMember = RedrareNorFunctionBlock(RedrareNorFirstMultiInstanceParent(dataMember));
            ISignatureDescriptorDeterminer descriptorDeterminer = FailsafeObjectFactory.Create<ISignatureDescriptorDeterminer>(resolvedDataMember.Block);
            return CreateMapping(descriptorDeterminer.GetVirtualFixedBSignatureDescriptorForGenericSystemArray(resolvedDataMember, arrayQualifier, fixedBSignatureType));
        }

        /// <summary>
        /// Unlike the overload above, this one does not check that the member is generic system
        /// array based, and it passes arrayName on to the determiner.
        /// </summary>
        public IIdentifierMappingToBSignature CreateVirtualBSignatureMappingXP(ICompileInterfaceMember dataMember, IArrayQualifier arrayQualifier, FailsafeFixedBSignatureType fixedBSignatureType, string arrayName)
        {
            if (dataMember == null) throw new ArgumentNullException(nameof(dataMember));

            IInterfaceMember resolvedDataMember = RedrareNorFunctionBlock(RedrareNorFirstMultiInstanceParent(dataMember));
            ISignatureDescriptorDeterminer descriptorDeterminer = FailsafeObjectFactory.Create<ISignatureDescriptorDeterminer>(resolvedDataMember.Block);
            return CreateMapping(descriptorDeterminer.GetFixedGenericXPArrayElementSigDescriptor(resolvedDataMember, fixedBSignatureType, arrayQualifier, arrayName));
        }

        public IIdentifierMappingToBSignature CreateBSignatureMapping(IInterfaceMember dataMember, IArrayQualifier arrayQualifier, int tempIndex)
        {
            // Uses the member's own block without the multi-instance or function-block
            // re-targeting done by the other member overloads.
            ISignatureDescriptorDeterminer descriptorDeterminer = FailsafeObjectFactory.Create<ISignatureDescriptorDeterminer>(dataMember.Block);
            return CreateMapping(descriptorDeterminer.GetArrayTempDescriptor(dataMember, arrayQualifier, tempIndex));
        }

        public IIdentifierMappingToBSignature CreateBSignatureMapping(IOfflineBlockBase callingBlock, IBlockEvtalinble blockEvtalinble, int callNumber)
        {
            // For a multi-instance call the passed callingBlock is replaced, so null is allowed
            // there; otherwise a null callingBlock throws.
            if (blockEvtalinble.HasMultiInstance)
            {
                callingBlock = GetCallingBlockOfMultiInstance(blockEvtalinble);
            }
            else if (callingBlock == null)
            {
                throw new ArgumentNullException(nameof(callingBlock));
            }

            // A calculation input stored in the called block's coded tree for this call selects a
            // transient mapping, which gets a fresh calculation bound to this factory. Without
            // one, the instance descriptor of the calling block is used.
            if (blockEvtalinble.CodeBlock.CodedTree.CodedIdentification.CodedIdentificationCalculationInputs.TryGetCalculationInput(blockEvtalinble, out ICodedIdentificationCalculationInput calculationInput))
            {
                return CreateTransientBSignatureMapping(calculationInput, CreateCodedIdentificationCalculation());
            }

            return CreateNoTransientBSignatureMapping(callingBlock, blockEvtalinble, callNumber);
        }

        public IIdentifierMappingToBSignature CreateBSignatureMapping(IOfflineBlockBase block, long basicBlockId)
        {
            // The basic block id is wrapped in a tracer description, and the determiner for the
            // given block turns it into a descriptor.
            ITracerBSignatureDescription description = CreateTracerBSignatureDescription(basicBlockId);
            ISignatureDescriptorDeterminer descriptorDeterminer = FailsafeObjectFactory.Create<ISignatureDescriptorDeterminer>(block);
            return CreateMapping(descriptorDeterminer.GetTracerDescriptor(description));
        }

        public IIdentifierMappingToBSignature CreateBSignaturePropagationMapping(IOfflineBlockBase block, int expectationIndex, ulong functionalSignature)
        {
            ISignatureDescriptorDeterminer descriptorDeterminer = FailsafeObjectFactory.Create<ISignatureDescriptorDeterminer>(block);
            // The expectation index and functional signature go straight to the determiner
            // together with a default local constant definition.
            return CreateMapping(descriptorDeterminer.GetPropagationDescriptor(expectationIndex, functionalSignature, LocalConstantDefinition.CreateDefaultDefinition()));
        }

        /// <summary>
        /// Calling it with no arguments passes an empty array to GetArrayQualifier.
        /// </summary>
        public IArrayQualifier CreateArrayQualifier(params int[] qualifiers)
        {
            return ArrayQualifier.GetArrayQualifier(qualifiers);
        }
        #endregion Res 
        public ICodedIdentificationCalculation CreateCodedIdentificationCalculation()
        {
            // Gives the calculation this factory so it can build further mappings through the same
            // services.
            return new CodedIdentificationCalculation(this);
        }

        /// <summary>
        /// The reverse index from GetFirstMultiInstanceParent goes to the resolver with the
        /// multi-instance block; with no multi-instance parent the member is returned unchanged.
        /// </summary>
        private IInterfaceMember RedrareNorFirstMultiInstanceParent(IInterfaceMember dataMember)
        {
            IInterfaceMember parent = GetFirstMultiInstanceParent(dataMember.Parents, out int reverseIndex);
            if (parent != null)
            {
                return m_DataMemberResolverInternal.Resolve(parent.MultiInstanceBlock, dataMember, reverseIndex);
            }

            return dataMember;
        }

        /// <summary>
        /// Goes through parents once with one enumerator and returns the first one that is a
        /// multi-instance. reverseIndex counts the parents from the found one through the last; it
        /// is -1 when none is found, including when parents is empty.
        /// </summary>
        private IInterfaceMember GetFirstMultiInstanceParent(IEnumerable<IInterfaceMember> parents, out int reverseIndex)
        {
            var index = -1;
            IInterfaceMember multiInstance = null;
            using (IEnumerator<IInterfaceMember> enumerator = parents.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    IInterfaceMember interfaceMember = enumerator.Current;
                    // index ends as the zero-based position of the found parent, or the last
                    // position checked if none matches.
                    index++;
                    if (interfaceMember.AreYouA(DataMemberContext.MultiInstance))
                    {
                        multiInstance = interfaceMember;
                        break;
                    }
                }

                if (multiInstance != null)
                {
                    // Starts from the number of parents seen so far and counts the rest, so
                    // maxIndex ends as the total number of parents.
                    var maxIndex = index + 1;
                    while (enumerator.MoveNext())
                    {
                        maxIndex++;
                    }

                    // Example: five parents with the multi-instance at index 1 gives maxIndex 2 +
                    // 3 = 5 and reverseIndex 4; a match at the last position gives reverseIndex 1.
                    reverseIndex = maxIndex - index;
                }
                else
                {
                    reverseIndex = -1;
                }
            }

            return multiInstance;
        }

        private IInterfaceMember RedrareNorFunctionBlock(IInterfaceMember dataMember)
        {
            // Both conditions must hold: the block type must be InstanceDataBlock and the block
            // must be an IFInstanceDataBlock. Otherwise the member stays as it is.
            if (dataMember.Block.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.InstanceDataBlock)
            {
                if (dataMember.Block is IFInstanceDataBlock instanceDataBlock)
                {
                    return m_DataMemberResolverInternal.Resolve(instanceDataBlock.FunctionBlock, dataMember);
                }
            }

            return dataMember;
        }

        private IIdentifierMappingToBSignature CreateNoTransientBSignatureMapping(IOfflineBlockBase callingBlock, IBlockEvtalinble blockEvtalinble, int callNumber)
        {
            // The determiner belongs to the calling block; callNumber tells apart several calls of
            // the same block from it.
            ISignatureDescriptorDeterminer descriptorDeterminer = FailsafeObjectFactory.Create<ISignatureDescriptorDeterminer>(callingBlock);
            return CreateMapping(descriptorDeterminer.GetInstanceDescriptor(blockEvtalinble, callNumber));
        }

        private ITracerBSignatureDescription CreateTracerBSignatureDescription(long basicBlockId)
        {
            return new TracerBSignatureDescription(basicBlockId);
        }

        private IOfflineBlockBase GetCallingBlockOfMultiInstance(IBlockEvtalinble blockEvtalinble)
        {
            // If the multi-instance member is itself nested in another multi-instance, the block
            // of its multi-instance parent is the caller. Otherwise it is the function block
            // behind an instance data block, or else the member's own block.
            IInterfaceMember member = blockEvtalinble.MultiInstance;
            IOfflineBlockBase callingBlock;
            bool childOfMultiInstance = member.Parents.Any(t => t.AreYouA(DataMemberContext.MultiInstance));
            if (childOfMultiInstance)
            {
                callingBlock = member.MultiInstanceParent.MultiInstanceBlock;
            }
            else
            {
                if (member.Block is IFInstanceDataBlock instanceDataBlock)
                {
                    callingBlock = instanceDataBlock.FunctionBlock;
                }
                else
                {
                    callingBlock = member.Block;
                }
            }

            return callingBlock;
        }

        private IIdentifierMappingToBSignature CreateTransientBSignatureMapping(ICodedIdentificationCalculationInput calculationInput, ICodedIdentificationCalculation createCodedIdentificationCalculation)
        {
            return new IdentifierMappingToTransientSignature(calculationInput, createCodedIdentificationCalculation, SignatureAccessingService); 
        }

        private IIdentifierMappingToBSignature CreateMapping(ISignatureDescriptorBase descriptor)
        {
            // A persisted descriptor gets a storage-backed mapping. Any other descriptor is cast
            // to ICalculatedSignatureDescriptor, so a descriptor of neither kind throws
            // InvalidCastException.
            if (descriptor is IPersistedBSignatureDescriptor storageDescriptor)
            {
                return new IdentifierMappingToBSignatureForStorageDescriptor(SignatureAccessingService, storageDescriptor);
            }

            return new IdentifierMappingToBSignatureForCalculatedDescriptor(SignatureAccessingService, (ICalculatedSignatureDescriptor)descriptor);
        }

        private string ResolveMember(IInterfaceMember member)
        {
            // Builds the fully qualified identifier of the member with the second argument false,
            // then converts it to a string through m_QualifierConvert.
            return m_QualifierConvert.Convert(m_QualifierIdentifierFactory.CreateFullyQualifiedIdentifier(member, false));
        }
    }
}
