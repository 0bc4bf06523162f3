/*
 * Hands out B signatures in three ways. Persisted ones are looked up through the descriptor's
 * determiner and, when absent, given a value by the allocator and registered there. Calculated
 * ones start the calculator on a background task and wrap the pending task in a signature type
 * chosen by descriptor kind. Transient ones take their value straight from a coded identification
 * calculation and are not stored.
 */
using System;
using System.Threading.Tasks;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Services
{
	internal class BSignatureAccessingService : IBSignatureAccessingService
	{
		private readonly IFailsafeBSignatureCalculator m_BSignatureCalculator;

		private IFailsafeBSignatureAllocator FailsafeBSignatureAllocator { get; }

		public BSignatureAccessingService(IFailsafeBSignatureAllocator failsafeBSignatureAllocator, IFailsafeBSignatureCalculator bSignatureCalculator)
		{
			// Both collaborators are required; null is rejected at construction rather than at
			// first use.
			FailsafeBSignatureAllocator = failsafeBSignatureAllocator ?? throw new ArgumentNullException("failsafeBSignatureAllocator");
			m_BSignatureCalculator = bSignatureCalculator ?? throw new ArgumentNullException("bSignatureCalculator");
		}

		public IPersistedBSignature GetOrCreateSignature(IPersistedBSignatureDescriptor signatureStorageLocationDescriptor)
		{
			// Lookup comes first, so a signature already stored for this location keeps its value.
			if (!signatureStorageLocationDescriptor.DescriptorDeterminer.TryGetSignature(signatureStorageLocationDescriptor, out IPersistedBSignature bSignature))
			{
				bSignature = CreateSignature(signatureStorageLocationDescriptor);
				// Registering the new signature makes the next call for the same descriptor take
				// the lookup path.
				signatureStorageLocationDescriptor.DescriptorDeterminer.AddBSignature(bSignature);
			}
			return bSignature;
		}

		public IBSignature GetOrCreateSignature(ICalculatedSignatureDescriptor calculatedSignatureDescriptor)
		{
			// The calculation starts right away on the thread pool with the descriptor passed as
			// task state; every call starts a new calculation, nothing is cached here, and a
			// failure in Calculate surfaces only where the task's result is observed.
			Task<int> task = Task.Factory.StartNew((object descriptor) => m_BSignatureCalculator.Calculate((ICalculatedSignatureDescriptor)descriptor), calculatedSignatureDescriptor);
			// Propagation is tested before fixed, so a descriptor implementing both gets the
			// propagation wrapper; anything else gets the generic one.
			if (calculatedSignatureDescriptor is ICalculatedPropagationSignatureDescriptor propagationDescriptor)
			{
				return new CalculatedPropagationBSignature(propagationDescriptor, task);
			}
			if (calculatedSignatureDescriptor is ICalculatedFixedSignatureDescriptor fixedDescriptor)
			{
				return new CalculatedFixedBSignature(fixedDescriptor, task);
			}
			return new CalculatedBSignature(calculatedSignatureDescriptor, task);
		}

		public IBSignature GetOrCreateTransientSignature(ICodedIdentificationCalculationInput codedIdentificationInput, ICodedIdentificationCalculation codedIdentificationCalculation)
		{
			uint instanceBFor;
			if (codedIdentificationInput is ICodedIdentificationCalculationInputForChannel channel)
			{
				// Channel value inputs are rejected inside the channel branch because they also
				// count as channel inputs.
				if (channel is ICodedIdentificationCalculationInputForChannelValue)
				{
					throw new FCodedProtectionException("Cannot get a b signature for a ICodedIdentificationCalculationInputForChannelValue");
				}
				instanceBFor = codedIdentificationCalculation.GetInstanceBFor(channel);
			}
			else
			{
				instanceBFor = codedIdentificationCalculation.GetStartValues(codedIdentificationInput);
			}
			// In the default unchecked context the uint-to-int cast wraps values above
			// int.MaxValue to negatives, e.g. 2147483648 becomes -2147483648.
			return new TransientFBSignature((int)instanceBFor);
		}

		private bool IsLibraryblock(IOfflineBlockBase block)
		{
			// Only F-blocks whose extension is a library block count; any other block returns
			// false.
			if (block is IFBlock iFBlock)
			{
				return iFBlock.FBlockExtension is IFLibraryBlock;
			}
			return false;
		}

		private IPersistedBSignature CreateSignature(IPersistedBSignatureDescriptor persistedBSignatureDescriptor)
		{
			// Library blocks can only get signatures that the lookup already finds; creating a new
			// one for them throws.
			if (IsLibraryblock(persistedBSignatureDescriptor.DescriptorDeterminer.Block))
			{
				throw new FCodedProtectionException($"It is not allowed to create bsignature {persistedBSignatureDescriptor.FailsafeBSignatureType} with name {persistedBSignatureDescriptor.IdentifierName} for library block {persistedBSignatureDescriptor.DescriptorDeterminer.Block.Name}.");
			}
			// The allocator receives the determiner and the descriptor's creation range type to
			// pick the value, and the descriptor then wraps that value in its own signature type.
			int bSignatureValue = FailsafeBSignatureAllocator.CreateUniqueBSignature(persistedBSignatureDescriptor.DescriptorDeterminer, persistedBSignatureDescriptor.CreationRangeType);
			return persistedBSignatureDescriptor.CreateSignature(bSignatureValue);
		}
	}
}
