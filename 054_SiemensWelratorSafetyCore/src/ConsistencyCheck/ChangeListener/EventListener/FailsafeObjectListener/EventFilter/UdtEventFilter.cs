/*
 * Classifies change events on user data types for the failsafe object listener. FilterPredicate
 * admits only events with a valid causing object whose changed raw object has the UserTypeData
 * type id. CheckForMatches reads the block logic change state, and the event matches outright when
 * that state is not Added, Removed or Changed. For those three states, an ElementAccess,
 * BelongsToUnit or GeneratedByThis change makes the result depend on whether the UDT is
 * unreachable from a safety host. Otherwise two negative-rule checks decide, one against a fixed
 * list of proxy attributes and one against a fixed list of relations. The static criteria are
 * shared by all instances; the unit criteria belong to each instance.
 */
using FCommunication = global::Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores.FCommunication;
using ILoadableObject = global::Siemens.Automation.ObjectFrame.Models.ILoadableObject;
namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter
{
    using System;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.DomainServices.CommonTypeSystem;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.DataBags;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Lang.Model.Libraries;
    using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;
    using Siemens.Welrator.Safety.Interface.Utilities;
    using Siemens.Welrator.Safety.Model;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

    /// <summary>
    /// Represents a UDT based event filter used by the failsafe object listener.
    /// </summary>
    internal class UdtEventFilter : EventFilter<IFailsafeCoreObjectChangedEventArgs>
    {
        /// <summary>
        /// Relation criterion for GeneratedByThis. It is checked together with the unit attribute
        /// criteria, so a change here also leads to the safety-host accessibility test.
        /// </summary>
        private static readonly IEventFilterCriteria<RelationId> s_EventFilterCriteriaRelationsBlockGenerated =
            new EventFilterCriteria<RelationId>(
                EventObjectProperty.RelationId,
                DataTypeData.GeneratedByThis);

        /// <summary>
        /// Each entry pairs an interface name with a property name and is evaluated under the
        /// negative rule. The entries cover timestamps, make data, load memory size, comments,
        /// fingerprint data, structure modification time, load type and compile artifacts. The last
        /// three give the property part as a literal dotted path instead of a nameof.
        /// </summary>
        private static readonly IEventFilterCriteria<Tuple<string, string>> s_EventFilterCriteriaAttributes =
            new EventFilterCriteria<Tuple<string, string>>(
                EventObjectProperty.ProxyAttribute,
                new Tuple<string, string>(nameof(ITimestampData), nameof(ITimestampData.Modified)),
                new Tuple<string, string>(
                    nameof(ITimestampData),
                    nameof(ITimestampData.LoadRelevantModified)),
                new Tuple<string, string>(nameof(IMakeData), nameof(IMakeData.Level)),
                new Tuple<string, string>(nameof(IMakeData), nameof(IMakeData.SeqNo)),
                new Tuple<string, string>(nameof(IMakeData), nameof(IMakeData.SeqIndex)),
                new Tuple<string, string>(nameof(IMakeData), nameof(IMakeData.RenameBlockingIdents)),
                new Tuple<string, string>(
                    nameof(IExpandoInformationData),
                    nameof(IExpandoInformationData.LoadMemorySize)),
                new Tuple<string, string>(nameof(ICoreAttributes), nameof(ICoreAttributes.Comment)),
                new Tuple<string, string>(
                    nameof(ICommonFingerprintData),
                    nameof(ICommonFingerprintData.DataStore)),
                new Tuple<string, string>(
                    nameof(ICommonFingerprintData),
                    nameof(ICommonFingerprintData.ValidState)),
                new Tuple<string, string>(
                    nameof(ICommonFingerprintData),
                    nameof(ICommonFingerprintData.DataVersion)),
                new Tuple<string, string>(
                    nameof(IStructureRoot),
                    nameof(IStructureRoot.StructureModifiedTime)),
                new Tuple<string, string>(
                    nameof(ICoreAttributes),
                    nameof(ICoreAttributes.ModifiedTime)),
                new Tuple<string, string>(
                    nameof(ILoadableObject),
                    nameof(ILoadableObject.LoadType)),
                new Tuple<string, string>(
                    nameof(IGeneralBlockSourceData),
                    nameof(IGeneralBlockSourceData.CompileArtifacts)),
                new Tuple<string, string>(
                    nameof(ITimestampData),
                    nameof(ITimestampData.OMSpTypeModified)),
                new Tuple<string, string>(
                    nameof(IExpandoInformationData),
                    "FingerprintInfrastructure.Container.DataVersion"),
                new Tuple<string, string>(
                    nameof(IExpandoInformationData),
                    "FingerprintInfrastructure.Container.ValidState"),
                new Tuple<string, string>(
                    nameof(IExpandoInformationData),
                    "FingerprintInfrastructure.Container.DataStore"));

        /// <summary>
        /// Relations evaluated under the negative rule after the attribute list; the overall result
        /// is true when either negative check returns true.
        /// </summary>
        private static readonly IEventFilterCriteria<RelationId> s_EventFilterCriteriaRelations =
            new EventFilterCriteria<RelationId>(
                EventObjectProperty.RelationId,
                UserTypeDataByCopyVersionObject.IsInstanceOf,
                BlockInterfaceBaseData.CurrentInterface,
                BlockInterfaceBaseData.CurrentLibraryInterface,
                FolderElementData.AggregatingFolder,
                UserTypeData.InterfaceComments,
                FCommunication.InRelations.UserTypeDataToFCommunication,
                IdentContainerData.InRelations.SWObjectData2TypeOperandIdentContainerData,
                SWObjectData.SWObjectData_IUnitElementAttributes_BaseUnitData,
                BlockInterfaceBaseData.CurrentInterface,
                UserDataTypeDataBagBaseData.InRelations.UserDataTypeExtensionDataBags);

        /// <summary>
        /// Supplied through the constructor and only read afterwards.
        /// </summary>
        private readonly ISwUnitFilterAspects m_SwUnitFilterAspects;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        /// <summary>
        /// Attribute names are taken from IUnitElementAttributes, while the tag table filter takes
        /// them from its own data type.
        /// </summary>
        private readonly IEventFilterCriteria<string> m_EventFilterCriteriaUnitAccessibility =
            new EventFilterCriteria<string>(EventObjectProperty.Attribute, nameof(IUnitElementAttributes.ElementAccess));

        private readonly IEventFilterCriteria<string> m_EventFilterCriteriaBelongsToUnitChange =
            new EventFilterCriteria<string>(EventObjectProperty.Attribute, nameof(IUnitElementAttributes.BelongsToUnit));

        /// <summary>
        /// Constructs an instance of <see cref="UdtEventFilter"/>.
        /// </summary>
        public UdtEventFilter(
            IFailsafeObjectFactory failsafeObjectFactory,
            ISwUnitFilterAspects swUnitFilterAspects)
        {
            this.m_FailsafeObjectFactory = failsafeObjectFactory;
            this.m_SwUnitFilterAspects = swUnitFilterAspects;
        }

        /// <inheritdoc />
        protected override bool FilterPredicate(
            IEventFilterContext eventFilterContext,
            IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            if (eventFilterContext == null)
            {
                throw new ArgumentNullException(nameof(eventFilterContext));
            }

            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            // Any type id other than UserTypeData's is rejected here.
            return eventArgs.CausingObject.HasValidCausingObject
                   && eventArgs.ChangedRawObject.GetObjectType().Id == UserTypeData.TypeId;
        }

        /// <inheritdoc />
        protected override bool CheckForMatches(
            IEventFilterContext eventFilterContext,
            IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            if (eventFilterContext == null)
            {
                throw new ArgumentNullException(nameof(eventFilterContext));
            }

            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            // The block logic is fetched for the changed raw object, and its change state selects
            // which of the outcomes below applies.
            var blockLogic =
                IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(eventArgs.ChangedRawObject) as
                    IIECPLObject;

            // Any state other than these three skips every criteria check and ends in the final
            // true.
            if (blockLogic.CurrentChangeState == ChangeState.Added ||
                blockLogic.CurrentChangeState == ChangeState.Removed ||
                blockLogic.CurrentChangeState == ChangeState.Changed)
            {
                // The checks short-circuit, so the first criterion that applies skips the rest.
                // Example: a BelongsToUnit change alone fails the first two checks and passes the
                // third.
                if (eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(
                        this.FilterName,
                        FilterRuleType.Positive,
                        eventArgs,
                        this.m_EventFilterCriteriaUnitAccessibility)
                    || eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(
                        this.FilterName,
                        FilterRuleType.Positive,
                        eventArgs,
                        s_EventFilterCriteriaRelationsBlockGenerated)
                    || eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(
                        this.FilterName,
                        FilterRuleType.Positive,
                        eventArgs,
                        this.m_EventFilterCriteriaBelongsToUnitChange))
                {
                    // The UDT is wrapped through the factory so the shared accessibility rules can
                    // resolve its code element and owning unit.
                    var udt = this.m_FailsafeObjectFactory.Create<IUdt>(eventArgs.ChangedRawObject);
                    // Inverted: a UDT reachable from a safety host yields false, and an
                    // unreachable one yields true.
                    return !this.m_SwUnitFilterAspects.IsObjectAccessibleBySafetyHost(udt);
                }

                // Reached only for Added, Removed or Changed states with no unit-related change;
                // the two negative-rule checks are ORed, so either returning true is enough.
                return eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(
                           this.FilterName,
                           FilterRuleType.Negative,
                           eventArgs,
                           s_EventFilterCriteriaAttributes)
                       || eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(
                           this.FilterName,
                           FilterRuleType.Negative,
                           eventArgs,
                           s_EventFilterCriteriaRelations);
            }

            // Example: a change state outside Added, Removed and Changed returns true here without
            // consulting the evaluator.
            return true;
        }
    }
}
