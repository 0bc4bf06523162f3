namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    /// Functional elements are different regarding their internal and external behavior.
    /// Hence their type must be considered as part of the functional signature.<br/>
    /// Labels must be distinguished positionally. This means that their positions are type information. All other type information is element type information.
    /// </summary>
    enum FunctionalElementType
    {
        /// <summary>Element type of the FProgram element itself</summary>
        FProgram,
        /// <summary>Element type of a runtime group element</summary>
        Runtimegroup,
        /// <summary>Element type of a FOB element</summary>
        FOB,
        /// <summary>Element types for references</summary>
        GlobalReference,
        /// <summary>The dedicated reference type</summary>
        DedicatedReference,
        /// <summary>Container type</summary>
        SystemBlocks,
        /// <summary>Plain code block</summary>
        CodeBlock,
        /// <summary>Plain data block</summary>
        DataBlock,
        /// <summary>Library code block</summary>
        LibCodeBlock,
        /// <summary>System block type</summary>
        SystemBlock,
        /// <summary>Local interface accessor</summary>
        InputLocal,
        /// <summary>Interface accessor by reference</summary>
        InputRef,
        /// <summary>Read access to a block</summary>
        DBReadAccess,
        /// <summary>Macro driver instruction, e.g. for STWRITE</summary>
        Macro,
        /// <summary>A library block invocation. which belongs to a safety library.</summary>
        InvokeLib,
        /// <summary>Invocation of a plain safety code block</summary>
        InvokeBlock,
        /// <summary>Invocation of a library safety block ICommunication interface</summary>
        InvokeLibCommBlock,
        /// <summary>Read t/i only variables state</summary>
        DBState,
        /// <summary>A label element type</summary>
        Label,
        /// <summary>A jump type</summary>
        Jump,
        /// <summary>Some flow types</summary>
        Flow,
        /// <summary>Impact type for ti/t only variables</summary>
        ImpactData,
        /// <summary>Impact for damaged states of ti/t only variables</summary>
        DBStateImpact,
        /// <summary>local output accessor</summary>
        OutputLocal,
        /// <summary>output accessor by reference</summary>
        OutputRef,
        /// <summary>
        /// The order of the members below is part of the enum's numeric values. Insert new members
        /// only before Undefined, never between existing ones.
        /// </summary>
        TabOperand,
        /// <summary>Reference type to the reference pool, e.g.for a dynamic link</summary>
        ReferenceObject,
        /// <summary>Reference type for a state acces on an damageable object in a jump condition</summary>
        DBStateReferenceObject,
        ProxyObject,
        CalledBlock,
        Neutral,

        /// <summary>Invocation of a system block</summary>
        InvokeSystemBlock,
        IoWirings,
        /// <summary>Expression group</summary>
        Group,
        Operation,
        Operator,
        Operand,
        /// <summary>Special type for unhandled cases</summary>
        Undefined
    }
}
