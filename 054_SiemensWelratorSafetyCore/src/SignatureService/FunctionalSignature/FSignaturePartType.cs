namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    internal enum FSignaturePartType
    {
        /// <summary>
        /// No explicit values, so each value is its position. Add new members at the end, since
        /// inserting one shifts every later value.
        /// </summary>
        DataType,
        ElementType,
        NegationProperty,
        SignatureList,
        ImpactList,
        LocalRefPosition,
        ParentRefPosition,
        IdentityValue,
        Interface,
        ReferenceResolution,
        ConcreteSignature,
        SystemIdentityValue,
        RuntimegroupProperties,
        RuntimegroupSystemProperties,
        FOBProperties,
        JumpProperties,
        LabelAssignedElements,
        PropagationSignature,
        CompileSignatureStartValue,
        CompileSignatureExpectationData,
        UdtInterface,
        LibBlockIdentifier,
        ModuleDriverHWData,
        CalleeParameterIdentity,
        OperandData,
        Operator,
        SystemHardwareSignature,
        IdentIdentity,
        SystemIdentity,
        MacroVersionGuid,
        MacroFunctionalSignature,
        LibBlockVersionGuid,
        LibBlockFunctionalSignature,
        LibBlockFunctionalSignatureByDisplayName,
        BlockName,
        PlainBlockName,
        FElementName,
        RestoredIdentity,
        RestoredSystemIdentity,
        CommunicationAddressData,
        CommunicationPropertiesData,
        CommunicationSystemPropertiesData,
        OpcUaProviderProperties,
        OpcUaConsumerProperties,
        /// <summary>
        /// Last member. New part types go after this one.
        /// </summary>
        ModuleDriverInitData,
        // Members the OPC UA parts (067) name that this copy lacked: a spelling of a member it has names that member; the others take the values after the last.
        OpcUaProvider = OpcUaProviderProperties,
        FSignaturePartOpcUaConsumerProperties = OpcUaConsumerProperties,
        FixedString = ModuleDriverInitData + 1,
        // The part a named value parameter of an attributed call adds to the call signature (section name and parameter
        // index); the next free value. The factory has no built-in builder for it: it creates it only when an extension
        // plugin maps it, and refuses it otherwise.
        NamedValueParameterInterfaceReferenceSignature = FixedString + 1
    }
}
