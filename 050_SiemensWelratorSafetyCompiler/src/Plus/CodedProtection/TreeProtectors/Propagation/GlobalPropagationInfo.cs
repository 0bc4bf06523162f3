/*
 * Immutable holder for the data of global propagation: the F organisation block, its expectation
 * signature, the ctrl2 instance extension and the FOB extension. The expectation signature is
 * computed once in the constructor, so every reader sees the same value.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
	using BSignature.Interface;
	using Factory;

	using Siemens.Welrator.Safety.Interface.Trees.Coded;
	using ICodedProtectionBlockExtension = global::Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface.ICodedProtectionBlockExtension;
	using IPropagationExpectationSignature = global::Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface.IPropagationExpectationSignature;

	internal class GlobalPropagationInfo : IGlobalPropagationInfo
	{
		public GlobalPropagationInfo(
			IInstructionBlock fOrganisationBlock,
			IPropagationExpectationFactory propagationExpectationFactory,
			ICodedProtectionBlockExtension ctrl2Instance,
			ICodedProtectionBlockExtension fob)
		{
			// The two extensions are stored as given, without null checks.
			Ctrl2Instance = ctrl2Instance;
			FobBlock = fob;
			FobInstructionBlock = fOrganisationBlock;
			// This requires fOrganisationBlock to be non-null, since its Block is read here before
			// any other use.
			FobExpectationSignature = propagationExpectationFactory.GetPropagationExpectation(FobInstructionBlock.Block);
		}

		public IInstructionBlock FobInstructionBlock { get; }
		public IPropagationExpectationSignature FobExpectationSignature { get; }
		public ICodedProtectionBlockExtension Ctrl2Instance { get; }
		public ICodedProtectionBlockExtension FobBlock { get; }
	}
}
