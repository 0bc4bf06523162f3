namespace Siemens.Welrator.Safety.Interface
{
  using Siemens.Welrator.Safety.Interface.Attributes;

  /// <summary>
  /// all existing development switches
  /// </summary>
  public enum DevelopmentSettings : long
  {
    #region categories
    #region categories from TI
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Compile", false)]
    GenWoKnowHow = 1198678285,
    /// <summary>
    /// Each member carries a category name and a boolean in its attribute. The category is a plain
    /// string, so a typo creates a new category instead of failing to compile.
    /// </summary>
    [DevelopmentSettingsCategory("Protection", false)]
    DisablePwd = 1198678287,
    /// <summary>
    /// This is the only member in the License category.
    /// </summary>
    [DevelopmentSettingsCategory("License", false)]
    LicenseSimulationStopRunning = 1199726868,
    /// <summary>
    /// This member is one of the Compile-category switches. Those switches are spread across both
    /// regions, not kept together.
    /// </summary>
    [DevelopmentSettingsCategory("Compile", false)]
    FProgramIsConsistent = 1199726881,
    /// <summary>
    /// This is a Compile-category switch with false as the second argument.
    /// </summary>
    [DevelopmentSettingsCategory("Compile", false)]
    NoDeleteOfAdditionalCompileUnits = 1199726885,
    /// <summary>
    /// This is one of the Download-category switches. That category has members in both regions.
    /// </summary>
    [DevelopmentSettingsCategory("Download", false)]
    DisableCompileBeforeDownload = 1199726886,
    /// <summary>
    /// This is a Download-category switch with false.
    /// </summary>
    [DevelopmentSettingsCategory("Download", false)]
    IgnoreLoadableBinaryCheckForBlocks = 1199726888,
    /// <summary>
    /// This is a Compile-category switch with false.
    /// </summary>
    [DevelopmentSettingsCategory("Compile", false)]
    DisableFCompile = 1199726887,
    /// <summary>
    /// This is a Compile-category switch with false.
    /// </summary>
    [DevelopmentSettingsCategory("Compile", false)]
    FeedbackForCodedBlocks = 1199726890,
    /// <summary>
    /// This is a Compile-category switch with false.
    /// </summary>
    [DevelopmentSettingsCategory("Compile", false)]
    DriverDeltaCompileAlways = 1199726892,
    /// <summary>
    /// This is a Compile-category switch with false.
    /// </summary>
    [DevelopmentSettingsCategory("Compile", false)]
    DisableSemanticCheck = 1199726894,
    /// <summary>
    /// This is a Compile-category switch with false, related by name to the FunctionalSignature
    /// category members.
    /// </summary>
    [DevelopmentSettingsCategory("Compile", false)]
    DisableFunctionalSignature = 1199726895,
    /// <summary>
    /// This Compile member has the boolean set to true, unlike most others in its category.
    /// </summary>
    [DevelopmentSettingsCategory("Compile", true)]
    DisableSetOfKnowHowProtection = 1199726896,
    /// <summary>
    /// This is a Download-category switch with false.
    /// </summary>
    [DevelopmentSettingsCategory("Download", false)]
    SetFalseToUsedInFProgramForAllBlocks = 1199726899,
    /// <summary>
    /// In the CodedGeneration category every member shown uses true as the second attribute
    /// argument.
    /// </summary>
    [DevelopmentSettingsCategory("CodedGeneration", true)]
    DisableRemoveComments = 1199726917,
    /// <summary>
    /// This member is in CodedProtection with false. The member below is in the same category but
    /// uses true.
    /// </summary>
    [DevelopmentSettingsCategory("CodedProtection", false)]
    EnablePlainUserBlocksAsLibraryBlocks = 1199726920,
    /// <summary>
    /// This is a CodedProtection member with true.
    /// </summary>
    [DevelopmentSettingsCategory("CodedProtection", true)]
    UseConstantsForInterfaceBSignatures = 1199726921,
    /// <summary>
    /// This is the first FunctionalSignature member.
    /// </summary>
    [DevelopmentSettingsCategory("FunctionalSignature", false)]
    EnableWriteFunctionalSignatureDiagnosticFiles = 1199726929,
    /// <summary>
    /// This is a CodedGeneration member with true.
    /// </summary>
    [DevelopmentSettingsCategory("CodedGeneration", true)]
    EnableInstructionInformation = 1199726930,
    /// <summary>
    /// This is a CodedGeneration member with true.
    /// </summary>
    [DevelopmentSettingsCategory("CodedGeneration", true)]
    DisableMacroCode = 1199726932,
    /// <summary>
    /// This is a CodedGeneration member with true.
    /// </summary>
    [DevelopmentSettingsCategory("CodedGeneration", true)]
    EnableParameterTypeInformation = 1199726933,
    /// <summary>
    /// This is the first FaultInjection member. In that category the boolean varies between
    /// members.
    /// </summary>
    [DevelopmentSettingsCategory("FaultInjection", false)]
    EnableFaultInjection = 1199726936,
    /// <summary>
    /// This is a Download-category switch with false.
    /// </summary>
    [DevelopmentSettingsCategory("Download", false)]
    EnableCompileLegitimationBeforeDownload = 1199726938,
    /// <summary>
    /// This is a CodedGeneration member with true.
    /// </summary>
    [DevelopmentSettingsCategory("CodedGeneration", true)]
    EnableParameterSpecificTypeInformation = 1199726939,
    /// <summary>
    /// This value, 1199726931, is lower than the members declared around it. Order of declaration
    /// and numeric order differ, so code must not rely on members being sorted by value.
    /// </summary>
    [DevelopmentSettingsCategory("CodedGeneration", true)]
    EnableVerboseInstructionInformation = 1199726931,
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("CodedProtectionTraps", true)]
    EnableGlobalPropagationDebugTrap = 1199726941,
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("CodedProtectionTraps", true)]
    EnableCallDebugTrap = 1199726942,
    /// <summary>
    /// Enables "Extended" compile log output
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Compile", false)]
    ShowExtendedCompileOutput = 1199726944,
    /// <summary>
    /// Disables F-OB split (Shadow-OB OB322)// in COMPILE only. does not set the DISABLE flag in S7-1500 blocks
    /// </summary>
    /// <remarks>Special behavior!</remarks>
    [DevelopmentSettingsCategory("Compile", true)]
    DisableFobSplit = 1199726945,
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("CodedGeneration", true)]
    EnableItestCodeInformation = 1199726947,
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Compile", false)]
    EnableWriteCodeStatistics = 1199726949,
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Compile", false)]
    EnableExportCodedTree = 1199726952,
    /// <summary>
    /// Here too the number, 1199726950, is smaller than the member above it, 1199726952. Any new
    /// value must be checked against the whole list, not only against its neighbours. C# accepts
    /// two members with the same value, and they would then compare equal.
    /// </summary>
    [DevelopmentSettingsCategory("Download", false)]
    SetFccConfigToZero = 1199726950,
    /// <summary>
    /// This is a Download member paired by name with SetFccConfigToZero above.
    /// </summary>
    [DevelopmentSettingsCategory("Download", false)]
    DisableFccCheckAfterDownload = 1199726951,
    /// <summary>
    /// Experimental Switch to disable the F_MacroMachine and write the macro code directly into the instruction, typically used for debugging.
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("CodedGeneration", true)]
    DisableMacroMachine = 1199726953,

    /// <summary>
    /// Makes it possible to write parts of the S3-flag memory into data blocks. Helps F-Peri debugging.
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("CodedGeneration", true)]
    DisableDataBlockValueWriting = 1199726960,
    /// <summary>
    /// allows retrieving the diagnostic project from TFS
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("LibraryCreation", false)]
    RetrieveDriverRepositoryFromTfs = 1199726961,
    /// <summary>
    /// if this setting is on, the stub driver will always deliver no F-Peripheral
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("FaultInjection", true)]
    GetAllFPeripheriesDeliversNoFPeriphery = 1199726962,
    /// <summary>
    /// allow rename of all coded Blocks
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Protection", false)]
    AllBlocksCanBeRenamed = 1199726963,
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("FunctionalSignature", false)]
    EnableFunctionalSignatureDebugOutput = 1199726964,
    /// <summary>
    /// if on, aggregator collects signature data on compile
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("FunctionalSignature", false)]
    EnableTreeCompileSignatureDataCollection = 1199726968,
    /// <summary>
    /// if on, signature calculator use other guid for body in its calculations
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("FunctionalSignature", false)]
    FakeCodedVersionGuidOfAllFrameBlocks = 1199726969,
    #endregion
    /// <summary>
    /// Always perform generation regardless of the modification state of the last compilation.
    /// </summary>
    /// <remarks>Special behavior!</remarks>
    [DevelopmentSettingsCategory("Compile", false)]
    AlwaysGenerationNeeded = 19195631498,
    /// <summary>
    /// Disables the check for unreleased blocks in the library
    /// </summary>
    /// <remarks>Special behavior!</remarks>
    [DevelopmentSettingsCategory("Printing", false)]
    DisableCheckUnreleasedLibraryBlocks = 19195631500,
    /// <summary>
    /// Values from here on lie above the 32-bit range, for example 19195631501 is greater than
    /// 2147483647. This is why the enum is declared as long; narrowing the underlying type would
    /// make these members fail to compile.
    /// </summary>
    [DevelopmentSettingsCategory("FunctionalSignature", false)]
    EnableSafetyHardwareSignatureDebugOutput = 19195631501,
    /// <summary>
    /// This is one of the FaultInjection switches with true as the second argument.
    /// </summary>
    [DevelopmentSettingsCategory("FaultInjection", true)]
    FakeDataTypeOfLastChannelToInt = 19195631502,
    /// <summary>
    /// This member and the next one are both in FaultInjection and name opposite modes, XP and LP.
    /// Nothing in this enum prevents both from being switched on at once.
    /// </summary>
    [DevelopmentSettingsCategory("FaultInjection", true)]
    FPeripheryAlwaysInXpMode = 19195631503,
    /// <summary>
    /// This member is the LP counterpart of the member above. FPeripheryAlwaysInDynamicXPMode
    /// further down is a third mode switch in the same category.
    /// </summary>
    [DevelopmentSettingsCategory("FaultInjection", true)]
    FPeripheryAlwaysInLpMode = 19195631504,
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Compile", false)]
    SimpleAccessesAreNeverFailsafe = 19195631505,
    /// <summary>
    /// This is one of the FaultInjection switches with true as the second argument.
    /// </summary>
    [DevelopmentSettingsCategory("FaultInjection", true)]
    FPeripheryAlwaysHasNoChannelPassivation = 19195631506,
    /// <summary>
    /// This is another FaultInjection switch with true as the second argument.
    /// </summary>
    [DevelopmentSettingsCategory("FaultInjection", true)]
    FPeripheryChannelAddressIsAlwaysAQualifierAddress = 19195631507,
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("FunctionalSignature", false)]
    EnableWriteDebugInformationForFeInterfaceParts = 19195631508,
    /// <summary>
    /// This member shares the FunctionalSignature category with the other signature debug switches.
    /// </summary>
    [DevelopmentSettingsCategory("FunctionalSignature", false)]
    DisableCachingOverallSignatureCalculator = 19195631510,
    /// <summary>
    /// The CopyDeleteBehavior category is shared with EnableDeleteOfCodedBlocks and
    /// DisableFolderRepair.
    /// </summary>
    [DevelopmentSettingsCategory("CopyDeleteBehavior", false)]
    EnableCutAndCopyOfSystemFolderElements = 19195631517,
    /// <summary>
    /// Deletes the coded protection informations
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("CopyDeleteBehavior", false)]
    EnableDeleteOfCodedBlocks = 19195631518,
    /// <summary>
    /// This value, 19195631512, is declared after 19195631518, so the second block is not in
    /// ascending order either.
    /// </summary>
    [DevelopmentSettingsCategory("AccessControl", false)]
    AlwaysReturnFullAccess = 19195631512,
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Protection", false)]
    DisableSystemKHPDomainProperty = 19195631513,
    // For internal usage only
    [DevelopmentSettingsCategory("Export", false)]
    DisableExportBlockFilter = 19195631515,
    // For internal usage only
    [DevelopmentSettingsCategory("FaultInjection", true)]
    SkipFunctionalSignatureException = 19195631520,
    /// <summary>
    /// setting applies to library blocks and also open source blocks
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("FaultInjection", false)]
    FakeCompensationValuesForLibBlocksSignatures = 19195631521,
    /// <summary>
    /// This member is the interface counterpart of FakeCompensationValuesForLibBlocksSignatures
    /// above. Both use the same category and the same boolean, false.
    /// </summary>
    [DevelopmentSettingsCategory("FaultInjection", false)]
    FakeCompensationValuesForLibBlocksInterface = 19195631522,
    /// <summary>
    /// Do not run the custom actions for export
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Export", false)]
    DisableCustomActions = 19195631525,
    /// <summary>
    /// Do not protect the blocks after import
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Export", false)]
    DisableProtectBlocksAfterImport = 19195631527,
    /// <summary>
    /// This Export member works on import, as does DisableProtectBlocksAfterImport above.
    /// </summary>
    [DevelopmentSettingsCategory("Export", false)]
    EnableMoveProgramToSafetySoftwareUnitAfterImport = 19195631529,
    /// <summary>
    /// debug-setting to enable proper formatting of constant macro callls with as_cid, as_array etc..
    /// empty lines are filled with a tab char at (0,0) position
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("CodedGeneration", true)]
    RemoveEmptyLinesInMacroCode = 19195631530,
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("FunctionalSignature", false)]
    TestSwitchFaultInjectionForHwcnAccessor = 19195631531,
    /// <summary>
    /// Both KnowHow members other than AllowKhpCallsNonKhpInTypeLib use false as the boolean.
    /// </summary>
    [DevelopmentSettingsCategory("KnowHow", false)]
    AllowSettingPlainKhpWithoutCoded = 19195631538,
    /// <summary>
    /// A KHPL containing a KHP may call blocks of a typelib.
    /// </summary>
    /// <remarks>Special behavior!</remarks>
    [DevelopmentSettingsCategory("KnowHow", true)]
    AllowKhpCallsNonKhpInTypeLib = 19195631541,
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Upload", false)]
    IgnoreDifferentSignaturesDuringUpload = 19195631548,
    /// <summary>
    /// This member is in KnowHow, while the related block-protection switches use the Protection
    /// category.
    /// </summary>
    [DevelopmentSettingsCategory("KnowHow", false)]
    AllowCopyPasteKhpWithIdbCalls = 19195631549,
    /// <summary>
    /// This member is one of the Export-category switches, alongside DisableExportBlockFilter and
    /// DisableCustomActions.
    /// </summary>
    [DevelopmentSettingsCategory("Export", false)]
    EnableExportImportForTypeLibrary = 19195631551,
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Printing", false)]
    SimulatePrototypeFlagRemoved = 19195631552,
    /// <summary>
    /// ignores if the F attribute of an inserted block instance is incorrect
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Download", false)]
    DisableCheckFattributeSdb99 = 19195631554,
    /// <summary>
    /// switches off or on support of 'safety only' fast downloads
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Download", false)]
    EnableOpennessLoadForSafety = 19195631555,
    /// <summary>
    /// force the assignment of the Qualifier address to Enable for ENO gates
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("FaultInjection", true)]
    EnoIsAlwaysEnabledForEnoGates = 19195631556,
    /// <summary>
    /// disables the automatic repair of hm folders
    /// </summary>
    /// <remarks>Special behavior!</remarks>
    [DevelopmentSettingsCategory("CopyDeleteBehavior", false)]
    DisableFolderRepair = 19195631558,
    /// <summary>
    /// disables the checks not essential for compilation that run in compile and block compile
    /// </summary>
    /// <remarks>Special behavior!</remarks>
    [DevelopmentSettingsCategory("Compile", false)]
    DisablePreCompileChecksInCompileAndBlockCompile = 19195631559,
    /// <summary>
    /// disables the elementary checks of the ifc dll while type library are created
    /// </summary>
    /// <remarks>Special behavior!</remarks>
    [DevelopmentSettingsCategory("Compile", false)]
    DisableChecksInTypeLibraryCreation = 19195631560,
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Compile", true)]
    EnableInternalSplExportProgramCompile = 19195631561,
    /// <summary>
    /// If this dev-setting is enabled, for every fail-safe IEC OB one diagnostic file is generated by switch-functional-signature-data-to-file tool.
    /// Filename derived from OB-flag-number, e.g. signature_data_OB100.xml
    /// </summary>
    /// <remarks>Special behavior!</remarks>
    [DevelopmentSettingsCategory("FunctionalSignature", false)]
    WriteProcessSeparatedFunctionalSignatureDiagnosticFiles = 19195631562,
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("AccessControl", false)]
    EnableEventHandlingTraceability = 19195631563,
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Printing", false)]
    EnableConstantDataForPrintOut = 19195631565,
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Compile", false)]
    DisableFastCommissioningCompileChecks = 19195631566,
    /// <summary>
    /// On compilation use Safety tool function calc_aggregation, implements technology of SignatureDataCalculator 06 rev. 09+(GS-EI-2016-0005)
    /// </summary>
    /// <remarks>Special behavior!</remarks>
    [DevelopmentSettingsCategory("FunctionalSignature", false)]
    UseFunctionalSignatureCalculationVersion_V1 = 19195631567,
    /// <summary>
    /// changes some boolean constants in the calculator templates during compilation
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("FaultInjection", false)]
    FalsifyFunctionalSignaturesInOldVersionedCalculation = 19195631568,
    /// <summary>
    /// This dev-setting allows tampering with the initial value for F_RT_Ack_GL MonTime (Safety Mode Timeout) when it is set to 0.
    /// </summary>
    /// <remarks>Special behavior!</remarks>
    [DevelopmentSettingsCategory("FaultInjection", false)]
    TamperWithSafetyModeTimeoutInitialValue = 19195631569,
    /// <summary>
    /// disables the fob checks on fast commissioining
    /// </summary>
    /// <remarks>For more experienced user only!</remarks>
    [DevelopmentSettingsCategory("Download", false)]
    DisableFastCommissioningDownloadFobCheck = 19195631570,
    /// <summary>
    /// This member sits in the same FaultInjection group as the other FPeriphery mode switches,
    /// with the boolean set to true.
    /// </summary>
    [DevelopmentSettingsCategory("FaultInjection", true)]
    FPeripheryAlwaysInDynamicXPMode = 19195631571,
    /// <remarks>Special behavior!</remarks>
    [DevelopmentSettingsCategory("Compile", true)]
    EnableInvalidEnvironmentForCompileWorkflowAddIn = 19195631572,
    /// <summary>
    /// Indicates the Safety Enviornment the COMPILE WorkflowAddIn works with.  True: Neo, False:Baseline
    /// </summary>
    /// <remarks>Special behavior!</remarks>
    [DevelopmentSettingsCategory("FHwcnTools", false)]
    SimulateIxrorioNeoEnvironment = 19195631573,
    /// <summary>
    /// This value, 19195631577, is declared before 19195631574. Reordering members keeps every
    /// value, because each one is given explicitly.
    /// </summary>
    [DevelopmentSettingsCategory("FHwcnTools", false)]
    FAAoverGsdml = 19195631577,
    /// <remarks>Special behavior!</remarks>
    [DevelopmentSettingsCategory("Compile", true)]
    SimulateClassicCompileIn15Years = 19195631574,
    /// <summary>
    /// Default behavior is that user NVTs have no properties. Use this dev setting to make them behave like system NVTs, i.e Deprecated, Released etc.
    /// </summary>
    [DevelopmentSettingsCategory("Printing", false)]
    HandleUserNVTsLikeSystemNVTs = 19195631584,
    #endregion
    // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
    ALWAYS_COMPILE = 19195631585,
    ActivateWorstCaseCompensationValues = 19195631586,
    ActivateWorstCaseInterfaceCompensationValues = 19195631587,
    AdaptConnectedFIOtoNonFactSafe = 19195631588,
    AddDebugInformation = 19195631589,
    AddDebugInterfaceParameters = 19195631590,
    AddOperationInformationToSCSB = 19195631591,
    AllowCopyOfCodedBlocks = 19195631592,
    AllowCopyPasteOfkHPBlockWithIdbs = 19195631593,
    AllowDeleteOfCodedBlocks = 19195631594,
    AllowFobInFastCommissioningMode = 19195631595,
    AllowOpennessDownload = 19195631596,
    BlockInterfaceVisualization = 19195631597,
    BlockSplitOne = 19195631598,
    BuildCompileSignatureAsTree = 19195631599,
    CantRegard_DatatypeForIoStructure = 19195631600,
    CheckConsistency = 19195631601,
    CheckKhpBlocksCallLibraryFunctions = 19195631602,
    CheckKhpBlocksConsistency = 19195631603,
    CleanUpImport = 19195631604,
    CodedTreeExport = 19195631605,
    CommisioningOn = 19195631606,
    CompileCompleteProject = 19195631607,
    CompileForceRegeneration = 19195631608,
    CompileIfProtected = 19195631609,
    CompileSkipSafetyCompileAddIn = 19195631610,
    CompileTracerSubroutine = 19195631611,
    ComputeSignatureEvenForLockedBlocks_for_compensation = 19195631612,
    CopyFeedbackContextToNewOfflineBlock = 19195631613,
    CrcFaultInjectionDisableMaskForGeneralCrcCalculation = 19195631614,
    CreateBlockInterfaceVisualization = 19195631615,
    DDM_IgnorePlainFunctionalSignatureTime = 19195631616,
    DevelopmentMode = 19195631617,
    DevelopmentModeWithCompactCode = 19195631618,
    DevsetIgnoreConsistencyCheck = 19195631619,
    DisableAccessControlOptimizations = 19195631620,
    DisableDeveloperPwPrompt = 19195631621,
    DisableFailsafeSystemFunctions = 19195631622,
    DisableFirmwareCheckOfLibraryBlocks = 19195631623,
    DisablePreCompileChecks = 19195631624,
    DisableSignatureService = 19195631625,
    DumpFeTrees = 19195631626,
    EmulateNvtPrintingEnabled = 19195631627,
    EnableAdditionalDebugGuardLogic = 19195631628,
    EnableDebugInfoInSignature = 19195631629,
    EnableToEncapsulateSamePLCFBlockUID = 19195631630,
    EnoIsAlwaysEnabledForEnoGatesTasteGlatteOption = 19195631631,
    EnrichModuleInitData = 19195631632,
    ExportImportTypes = 19195631633,
    F13Test_DisableCodeComparisonForCompilation = 19195631634,
    FAAoverGsdmlDeviceProperty = 19195631635,
    FCompile_Off = 19195631636,
    FCompilerMisc_OverallSignatureCheck_Deactivate = 19195631637,
    FSignatureV1Backwards = 19195631638,
    F_DISABLE_NODES = 19195631639,
    F_InternalSplExportProgramCompile = 19195631640,
    FailsafeCiphering = 19195631641,
    FailsafeDevEnableAttachCodedBlockLogic = 19195631642,
    FccConfigNulling = 19195631643,
    ForceChannelPassivationToPassivate = 19195631644,
    ForceFCrcSeedToOne = 19195631645,
    ForceFCrcSeedToZero = 19195631646,
    FourteenYearUpdateSimulation = 19195631647,
    Fs_L_ExpertModeV13 = 19195631648,
    Fs_L_V13_WriteFEFile = 19195631649,
    FunctionalSignatureDetailMessages = 19195631650,
    FunctionalSignatureMessagesXml = 19195631651,
    FunctionalSignatureMessagesXmlWithDocType = 19195631652,
    IGNORE_KHP_BLOCK_COPY_RESTRICTION = 19195631653,
    IXRORIO7UseOpbf = 19195631654,
    Id_AllowPersistedBSignaturesInAllInstances = 19195631655,
    IgnoreCompileState = 19195631656,
    IgnoreNamingConvention = 19195631657,
    IgnoreOrderForImportCompileAndIncludes = 19195631658,
    IgnoreTypeLibraryKnowHowProtection = 19195631659,
    KhDisableInProject = 19195631660,
    LibraryDevelopmentExport = 19195631661,
    LibraryMigration_UnsafeSignature = 19195631662,
    LibraryOnlineSave = 19195631663,
    LimitDataBlockInitProtectorFailuresToCheckingResultsAndCancelCompilation = 19195631664,
    LocalRcTraceIfcCpu = 19195631665,
    LogCalculatedSignatures = 19195631666,
    LogOutputToVsGeneral = 19195631667,
    ManageSafetyEnvironmentAsSafetyInUnits = 19195631668,
    NoCompileOnDownload = 19195631669,
    NotificationTraceMultiUserValue = 19195631670,
    OverrideDriverBSignaturesFromTfs = 19195631671,
    PLCopenCallingRestrictions = 19195631672,
    ParameterPropertiesEnabled = 19195631673,
    PlainSignatureComparisonLogger = 19195631674,
    PreprogPreviouslyCompiled = 19195631675,
    PrintCenterShowsUtcTime = 19195631676,
    PrintItestInformation = 19195631677,
    PrintOperationInfo = 19195631678,
    PrintSafetyVersionStep7 = 19195631679,
    PrintSpecificTypeInfoToWriter = 19195631680,
    PrintTypeInfoToWriter = 19195631681,
    ProcessIgnoreFCallBlocks = 19195631682,
    ProcessTfsAccess = 19195631683,
    QuickTest = 19195631684,
    RemoveBlockExtensionFromElementSignatureInV02 = 19195631685,
    RemoveFotypFlags = 19195631686,
    RemoveVersionOffsetInV6CompensationFromMigration = 19195631687,
    S7_Tia_BenignDownloadCheckFattributeLoaded = 19195631688,
    SPEEDCNN_875 = 19195631689,
    SafetyUseFIlibryBlockInIxsaLorSecurityView = 19195631690,
    SaveDetailedCompareInfosForFsProgram = 19195631691,
    SaveOrigTeACodedTreeAndCompileError = 19195631692,
    SerializeFeTree = 19195631693,
    SerializeFeTreePEF = 19195631694,
    SetDevelopmentMode = 19195631695,
    ShowStackAndInnerExceptionsInAbortedCompiles = 19195631696,
    ShsDebugView = 19195631697,
    SignCalcGenerateDebugOutput = 19195631698,
    SignatureServiceDisabled = 19195631699,
    SkipLibraryBlockRecompile = 19195631700,
    SkipSignatureVerification = 19195631701,
    StopRunning = 19195631702,
    SuppressCds7Error = 19195631703,
    SuppressDataBlockPersistence = 19195631704,
    SuppressMacroCodeGeneration = 19195631705,
    TestPasswordDialog = 19195631706,
    TraceFailsafeEventManager = 19195631707,
    TraceFilterEnabled = 19195631708,
    TypeFailSafeF__CPU_STR_4 = 19195631709,
    UnitTests_CreateFCallPart2 = 19195631710,
    UseChannelAddressingOffsetForValidationtest = 19195631711,
    UseFPluginsMock = 19195631712,
    UseFaultInjection = 19195631713,
    UseLegacyFESort = 19195631714,
    UseLocalSafetyClientMigration = 19195631715,
    UseOfflineMethodForPlusOverallSignature = 19195631716,
    UsePointerForMove = 19195631717,
    VisualizeCalculationStatistics = 19195631718,
    VisualizePeripheryIdentificationDataInTree = 19195631719,
    WriteDebugFiles = 19195631720,
    _2020_3 = 19195631721,
    _2020_4 = 19195631722,
    _2021_2 = 19195631723,
    _2023_6 = 19195631724,
    s_SkipEnforcedConsistencyByChecksumCheck = 19195631725,
    // The switches 054's coded functional signature factory reads (simulate DLT version 4, inject template failures); the
    // next free values.
    SimulateDltVersion4 = 19195631726,
    InjectTemplateFailures = 19195631727,
}

  /// <summary>
  /// Settings for how Fcomp should handle TIS as code block protection
  /// </summary>
  public enum FCompTISMode : int
  {
    /// <summary>
    /// TIS is allowed
    /// </summary>
    Allowed = 0,
    /// <summary>
    /// TIS is not allowed
    /// </summary>
    NotAllowed = 1,
    /// <summary>
    /// TIS is allowed but a dialog will ask for confirmation
    /// </summary>
    AskFor = 2,
    // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
    NOTEST = 3,
}
}
