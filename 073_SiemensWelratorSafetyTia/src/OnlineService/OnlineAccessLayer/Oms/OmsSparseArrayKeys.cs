namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    /// Keys to be used within sparse arrays. Adding a new key here is a breaking change. There must no longer be any 
    /// implicit "order dependency" and the keys must be appended at the end. This would enable the complete isolation
    /// of the Omspsrvr. The synchronization to C++ is done by tests only
    /// </summary>
    public enum OmsSparseArrayKeys
    {
        /// <summary>
        /// Each value is shared with the C++ side by number, so an existing value must never
        /// change; tests check that both sides match.
        /// </summary>
        None = 0,
        /// <summary>
        /// Gaps between values are intended, so the numbers must be kept exactly as they are and
        /// not renumbered.
        /// </summary>
        KeyFailsafeProgramInfo = 256,
        KeyFBlockIdentity = 512,
        KeyIdOfCtrl1Idb = 513,
        KeyFailsafeOptiAndCodeCrc = 514,
        KeyFailsafeRtgData = 515,
        KeyPlainCodedLink = 517,
        KeyCodeBlkGctxDbLink = 518,
        CompileSignature = 519,
        InterfaceSignature = 520,
        GlobalTreeStorage = 521,
        PropagationSignature = 528,
        OldBlockNameLookupData = 529,
        OldOriginalBlockNameLookupData = 530,
        BufferLenForCrcCalculation = 531,
        HiddenFromUser = 532,
        OpensWithoutCreationOfTagsForSimpleAccess = 533,
        RelevantForCertification = 534,
        FunctionalSignature64 = 535,
        PlainTreeStorage = 536,
        FunctionalSignatureStorage = 537,
        CodedTreeStorage = 544,
        CompilerBlockVersion = 545,
        KhpCompileTimeOfPlain = 546,
        KhpStoreConsistent = 547,
        LocalDataByteSize = 548,
        OriginalBlockName = 549,
        HasOverwrittenOriginalBlockName = 550,
        IsInTestLibraryType = 551,
        FioStatusBlock = 552,
        FioStatusBlockHardwareSignatureDuringGeneration = 553,
        FioStatusBlockHardwareSignatureType = 560,
        CanSimulatePlcSimCommunication = 561,
        /// <summary>
        /// New keys go after this one, with a value not used before.
        /// </summary>
        FunctionalSignatureCompensationStorage = 562,
    }
}
