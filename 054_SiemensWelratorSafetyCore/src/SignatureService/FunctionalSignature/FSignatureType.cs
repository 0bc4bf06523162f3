namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
	/// <summary>
	/// Alle möglichen Arten von berechneten Signaturen
	/// </summary>
	internal enum FSignatureType
    {
        /// <summary>
        /// Values 0 to 20 are explicit. Keep the existing numbers and continue with 21.
        /// </summary>
        IdentitySignature = 0,
        CallSignature = 1,
        InstanceSignature = 2,
        BlockTypeSignature = 3,
        ElementSignature = 4,
        OuterSignature = 5,
        InnerSignature = 6,
        Identificator = 7,
        PositionSignature = 8,
        IdentifierSignature = 9,
        ConcreteSignature = 10,
        SystemSignature = 11,
        FuncHardwareSignature = 12,
        SystemHardwareSignature = 13,
        CommunicationAddressSignature = 14,
        CommunicationPropertiesSignature = 15,
        CompileSignature = 16,
        InputExpectationCompileSignature = 17,
        OutputExpectationCompileSignature = 18,
        OpcUaSignature = 19,
		/// <summary>
		/// Highest value so far.
		/// </summary>
		ModuleInitializationSignature = 20,
		// Members the OPC UA parts (067) name that this copy lacked: a spelling of a member it has names that member; the others take the values after the last.
		OpcUa = OpcUaSignature,
		AdditionalProperties = 21,
		Folding = 22,
		Methodology = 23,
		// The signature type 060's fault insertion test enters a compensation value for (a value after the last).
		File = 24
	}
}
