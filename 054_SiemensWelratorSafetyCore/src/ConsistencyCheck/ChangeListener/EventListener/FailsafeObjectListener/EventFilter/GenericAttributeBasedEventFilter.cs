/*
 * Declares a criteria-based filter over core object attribute changes, using the Blacklist rule
 * with the attribute names listed below. All matching logic lives in
 * CriteriaBasedCoreObjectEventFilter; this class only supplies the rule type and the criteria.
 */
namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter
{
    using Siemens.Welrator.Safety.Tia.Common.EventHandling;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

    internal class GenericAttributeBasedEventFilter : CriteriaBasedCoreObjectEventFilter<string>
    {
        /// <summary>
        /// Names are compared as whole strings against changed attribute names under
        /// EventObjectProperty.Attribute, so dotted entries such as the FingerprintInfrastructure
        /// ones are single names, not paths. The list is static and shared by every instance, so
        /// adding or removing an entry changes which attribute changes all instances react to.
        /// </summary>
        private static readonly IEventFilterCriteria<string> s_EventFilterCriteria =
            new EventFilterCriteria<string>(
                EventObjectProperty.Attribute,
                new[]
                {
                    "DownloadHistory",
                    "Siemens.Automation.DomainServices.TagService.LastModifiedByV12Time",
                    "StructureModifiedTime",
                    "ModifiedTime",
                    "SafetyHardwareSignature",
                    "SerialNumbers_0",
                    "SerialNumbers_1",
                    "ConsistentUploadEnabled",
                    "ActivateFChangelog",
                    "SafetyTagDataTypeErrorReason",

                    // ********** Special Block Data **********
                    "CompileTime",
                    "LibraryConformance",
                    "DownloadTime",

                    // -------- WorkMemoryRequired begin --------
                    // both LocalClassicDataLength and LocalNenaDataLength contribute
                    // to overall WorkMemoryRequired, hence we need to increase version
                    // when WorkMemoryRequired changes
                    "WorkMemoryRequired",
                    "LoadMemoryRequired",
                    "BlockDebugInformation",
                    "BlockDebugInformationDataVersion",
                    "CompilerSettings",
                    "CompilerSettingsVersion",
                    "LocalClassicDataLength",
                    "LoadType",
                    "BindingMac",
                    "BlockNameOffset",
                    "CalleeListData",
                    "LocalNenaDataLength",
                    "OpenImmediateData",
                    "OwnSignatureData",
                    "PenaltyBytes",
                    "UnencryptedCodeBinaryLength",
                    "OmspTypeInfoData",
                    "MAC",
                    "DuplicateState",
                    "BelongsToUnit",
                    "SeqNo",
                    "SeqIndex",
                    "RenameBlockingIdents",
                    "PreferablyRenumbered",
                    "CompileArtifacts",
                    "XRefChangeCounter",
                    "OMSpTypeModified",
                    "FingerprintInfrastructure.Container.DataVersion",
                    "FingerprintInfrastructure.Container.ValidState",
                    "FingerprintInfrastructure.Container.DataStore"

                    // -------- WorkMemoryRequired end --------
                });

        /// <summary>
        /// Takes no dependencies, so each instance is configured identically.
        /// </summary>
        public GenericAttributeBasedEventFilter()
            : base(FilterRuleType.Blacklist, s_EventFilterCriteria)
        {
        }
    }
}
