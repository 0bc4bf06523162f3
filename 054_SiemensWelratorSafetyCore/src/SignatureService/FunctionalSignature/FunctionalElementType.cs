namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    internal enum FunctionalElementType
    {
        /// <summary>
        /// No explicit values, so members are numbered by position. Insert new kinds before
        /// Undefined.
        /// </summary>
        FProgram, Runtimegroup, FOB, GlobalReference, DedicatedReference,
        SystemBlocks, CodeBlock, DataBlock,

        LibCodeBlock, CodedLibrarySourceBlock, SystemCodeBlock, SystemDataBlock,
        InputLocal, InputRef, DBReadAccess,

        Macro, InvokeLib, InvokeBlock, InvokeLibCommBlock, DBState, Label, Jump, Flow,

        ImpactData, DBStateImpact, OutputLocal, OutputRef, TabOperand, ReferenceObject, DBStateReferenceObject,
        ProxyObject, CalledBlock, Neutral, CompileSignatureCodeBlock,

        InvokeSystemBlock,

        IoWirings, Group,
        Operation,
        Operator,
        Operand,
        UserKnowHowProtectionBlock,
        RestoredReferenceObject,
        FCommunicationsContainer,
        FCommunication,
        FOpcUaRootContainer,
        FOpcUaProviderContainer,
        FOpcUaProvider,
        FOpcUaConsumerContainer,
        FOpcUaConsumer,
		FModuleInitDataContainer,
		FModuleInitData,

		/// <summary>
		/// Stays last, as the fallback for an unknown element type.
		/// </summary>
		Undefined,
		// Members the OPC UA parts (067) and the know-how protected block element name that this copy lacked: a spelling of a member it has names that member; the others take the values after the last.
		OpcUaRootContainer = FOpcUaRootContainer,
		OpcUaProviderContainer = FOpcUaProviderContainer,
		OpcUaProvider = FOpcUaProvider,
		OpcUaConsumerContainer = FOpcUaConsumerContainer,
		OpcUaConsumer = FOpcUaConsumer,
		UserKnowHowProtectedBlock = UserKnowHowProtectionBlock,
		OpcUaRootContainerFObject = Undefined + 1,
		OpcUaConsumerContainerFObject = Undefined + 2,
		OpcUaConsumerFObject = Undefined + 3
    }
}
