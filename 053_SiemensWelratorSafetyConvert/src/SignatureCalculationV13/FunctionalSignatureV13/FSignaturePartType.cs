namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    /// Identifies the type of the FProgram part that contributes to the FProgram signature
    /// </summary>
    enum FSignaturePartType
    {
        /// <summary>data type signature contribution</summary>
        DataType,
        /// <summary>element type signature contribution</summary>
        ElementType,
        /// <summary>negation signature contribution</summary>
        NegationProperty,
        /// <summary>proper signature</summary>
        SignatureList,
        /// <summary>impact list</summary>
        ImpactList,
        /// <summary>local reference index signature</summary>
        LocalRefPosition,
        /// <summary>parent reference index signature</summary>
        ParentRefPosition,
        /// <summary>identity value signature identified by runtime group signatures and POUs signatures</summary>
        IdentityValue,
        /// <summary>interface signature</summary>
        Interface,
        /// <summary>reference resolution signature</summary>
        ReferenceResolution,
        /// <summary>concrete signature</summary>
        ConcreteSignature,
        /// <summary>signature for system code POUs (BLS and IXRORIO+)</summary>
        SystemIdentityValue,
        /// <summary>run time properties signature</summary>
        RuntimegroupProperties,
        /// <summary>FOB properties</summary>
        FOBProperties,
        /// <summary>signature of jump properties</summary>
        JumpProperties,
        /// <summary>signature of label assigned element list</summary>
        LabelAssignedElements,
        /// <summary>PPS UDT interface signature generated</summary>
        PropagationSignature,
        /// <summary>PPS proper type interface signature generated</summary>
        UdtInterface,
        /// <summary>library elements or plus library blocks</summary>
        LibBlockIdentifier,
        /// <summary>Tab operand data signature contribution</summary>
        OperandData,
        /// <summary>Tab operator data signature contribution</summary>
        Operator
    }
}
