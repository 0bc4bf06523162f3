namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter
{
    using Automation.CommonServices;
    using Automation.DomainModel;
    using Automation.ObjectFrame.Meta;

    using Siemens.Automation.CommonModel.ReleaseManagement;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Lang.Model.ProDiag;
    using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.Safety.Model;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

    /// <summary>
    /// Applies its relation list with the Blacklist rule, on the same basis as
    /// GenericAttributeBasedEventFilter.
    /// </summary>
    internal class GenericRelationBasedEventFilter : CriteriaBasedCoreObjectEventFilter<RelationId>
    {
        /// <summary>
        /// Some relations also appear in EamtzTagDataEventFilter. Removing one here does not remove
        /// it there.
        /// </summary>
        private static readonly IEventFilterCriteria<RelationId> s_EventFilterCriteria =
           new EventFilterCriteria<RelationId>(
               EventObjectProperty.Relation,
               new[]
               {
                   ControllerEventData.Handler,

                   // increase safety application version when a simAccData is associated to SaeTag
                   SimpleAccData.InRelations.TagDataToSimpleAccData2,

                   // increase safety application version when FSettings is added or deleted
                   FailsafeInfo.FailsafeInfoToFModuleInfos,

                   // increase safety application version when a SaeTag was added/deleted to/from
                   // type/block
                   UserTypeData.SWObjectData2TypeOperandData,
                   BlockInterfaceBaseData.BlockToVersionElements,

                   // increase safety application version when Package gets Imported
                   ReleaseManagementBase.RelatedPackage,
                   IdentContainerData.InRelations.SWObjectData2TypeOperandIdentContainerData,

                    // increase safety application consistency version
                    // when IdentContainerData parent changes
                    IdentContainerData.InRelations.TagData2SimpleAccessIdentContainerData,

                    // increase safety application consistency version
                    // when IdentContainerData changes, because symbols are directly located in
                    // identcontainers
                    IdentContainerData.InRelations.TagData2GlobalConstIdentContainerData,

                    // increase application version when UDTTypeSupervisionContainerData /
                    // UDTInstSupervisionContainerData changes, because symbols are directly located
                    // in UDTTypeSupervisionContainerData / UDTInstSupervisionContainerData
                    UDTTypeSupervisionContainerData.InRelations.UDTTypeSupervisionContainer,
                    UDTInstSupervisionContainerData.InRelations.UDTInstSupervisionContainer,

                   // increase safety app version when an unit element was created or deleted
                   SWObjectData.SWObjectData_IUnitElementAttributes_BaseUnitData,

                    // increase safety application consistency version if a DB or FB gets a new
                    // snapshot block
                    DataBlockData.SnapshotData,

                    // has effect on PLC download when set or removed
                    BlockInterfaceBaseData.CurrentInterface
               });

        public GenericRelationBasedEventFilter()
            : base(FilterRuleType.Blacklist, s_EventFilterCriteria)
        {
        }
    }
}
