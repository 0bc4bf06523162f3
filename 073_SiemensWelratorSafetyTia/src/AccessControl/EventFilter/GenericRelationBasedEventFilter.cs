/*
 * Builds a negative-match relation filter purely from data. A static criteria object keyed on
 * EventObjectProperty.RelationId holds sixteen relation ids, and it is passed with
 * FilterRuleType.NegativeMatch to the CriteriaBasedCoreObjectEventFilter base. The class overrides
 * nothing, so the base class decides relevance and matching using these criteria.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.ProDiag;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;
using Siemens.Welrator.SystemDiagnosis.Model;

namespace Siemens.Welrator.Safety.Tia.AccessControl.EventFilter
{
    internal class GenericRelationBasedEventFilter : CriteriaBasedCoreObjectEventFilter<RelationId>
    {
        /// <summary>
        /// Built once and shared by every instance, so changing the array changes all filters of
        /// this type. Adding a relation id here is the only edit needed to cover another relation.
        /// </summary>
        private static readonly IEventFilterCriteria<RelationId> s_EventFilterCriteria = new EventFilterCriteria<RelationId>
            (EventObjectProperty.RelationId,
             new[]
             {
                 ControllerEventData.Handler,
                 TextlistData.InRelations.Textlists,
                 ConfigControllerTargetData.LogicallyDependentOn,
                 IdentContainerData.InRelations.SWObjectData2TypeOperandIdentContainerData,
                 IdentContainerData.InRelations.TagData2SimpleAccessIdentContainerData,
                 IdentContainerData.InRelations.TagData2GlobalConstIdentContainerData,
                 SupervisionContainerData.InRelations.SupervisionContainer,
                 BlockInstSupervisionContainerData.InRelations.BlockInstSupervisionContainer,
                 UDTTypeSupervisionContainerData.InRelations.UDTTypeSupervisionContainer,
                 UDTInstSupervisionContainerData.InRelations.UDTInstSupervisionContainer,
                 SWObjectData.SWObjectData_IUnitElementAttributes_BaseUnitData,
                 DataBlockData.SnapshotData,
                 BlockInterfaceBaseData.BlockToVersionElements,
                 BlockInterfaceBaseData.CurrentInterface,
                 BlockInterfaceBaseData.InverseInterfaceItems,
                 InterfaceVersionRootData.VersionElementToBlock
             });

        /// <summary>
        /// Only forwards its fixed rule type and criteria; there is no other constructor.
        /// </summary>
        public GenericRelationBasedEventFilter() : base(FilterRuleType.NegativeMatch, s_EventFilterCriteria)
        {
        }
    }
}
