namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    /// Specifies the signature type for which the functional signature is calculated
    /// </summary>
    enum FSignatureType
    {
        /// <summary>identity signature of a reference</summary>
        IdentitySignature,
        /// <summary>call signature for call parameter signature</summary>
        CallSignature,
        /// <summary>instance signature for the call parameter counterpart of changed instances</summary>
        InstanceSignature,
        /// <summary>block type signature</summary>
        BlockTypeSignature,
        /// <summary>element type signature of a reference</summary>
        ElementSignature,
        /// <summary>The signature of the outer block</summary>
        OuterSignature,
        /// <summary>The signature of the inner block</summary>
        InnerSignature,
        /// <summary>The identificator object to reference a signature</summary>
        Identificator,
        /// <summary>Signature of an FE element type and its position</summary>
        PositionSignature,
        /// <summary>The identifier signature is used for a concrete non plain signature</summary>
        IdentifierSignature,
        /// <summary>Concrete block signatures for transferring of fully qualified reference CRC64 for FDBs</summary>
        ConcreteSignature,
        /// <summary>system signature for ReadS7, SetupSafety</summary>
        SystemSignature,
        /// <summary>signature of call parameters</summary>
        CompileSignature,
        /// <summary>Needed to address expected compile properties of called blocks</summary>
        InputExpectationCompileSignature,
        /// <summary>Needed to address expected compile properties of called blocks</summary>
        OutputExpectationCompileSignature,
        /// <summary>The signature of what a force field includes</summary>
        FORCEFIELD_INCLUDE
    }
}
