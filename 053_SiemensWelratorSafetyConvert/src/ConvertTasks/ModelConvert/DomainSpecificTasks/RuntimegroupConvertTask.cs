/*
 * Maps runtime group data onto the safety model's RuntimegroupInfo only through declarative
 * descriptions that the base task carries out. The local expando description copies two caller
 * attributes from the safety RuntimegroupInfo expando to IRuntimegroupInfo. The foreign expando
 * description reads five attributes from the RuntimegroupExtensionInfo expando. It moves them to
 * the object reached through RuntimegroupExtensionInfoToRuntimegroupInfo: one as a renamed
 * attribute and four as relations. The object-type description moves three plain attributes and
 * three IDB relations along the same path. The aliases RuntimegroupInfo and RuntimeGroupInfo
 * differ only in the capital G: the first is the FEngine type, the second the Safety.Model type.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Convert.SPLUpgradeIntegration;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;

using RuntimegroupInfo = Siemens.Welrator.FPlus.FEngine.Interface.Model.RuntimegroupInfo;
using IRuntimegroupExtensionInfo = Siemens.Welrator.FPlus.FEngine.Interface.Model.IRuntimegroupExtensionInfo;
using IRuntimegroupExtensionInfoExpando = Siemens.Welrator.FPlus.FEngine.Interface.Model.IRuntimegroupExtensionInfoExpando;
using RuntimegroupExtensionInfo = Siemens.Welrator.FPlus.FEngine.Interface.Model.RuntimegroupExtensionInfo;

using RuntimeGroupInfo = Siemens.Welrator.Safety.Model.RuntimegroupInfo;
using RuntimeGroupInfoExpando = Siemens.Welrator.Safety.Model.IRuntimegroupInfoExpando;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks
{
    /// <summary>
    /// Converter of the runtime group
    /// </summary>
    internal class RuntimegroupConvertTask : ModelRelocatorBaseTask
    {
        /// <summary>
        /// The same name serves as source and target attribute, so the value keeps its name on
        /// IRuntimegroupInfo.
        /// </summary>
        private static readonly string ExpandoAttributeNameSafetyMainCallerNumber = "SafetyMainCallerNumber";
        /// <summary>
        /// This attribute is copied together with the caller number, and it also keeps its name.
        /// </summary>
        private static readonly string ExpandoAttributeNameSafetyMainCallerType = "SafetyMainCallerType";

        /// <summary>
        /// Create instance of RuntimegroupConvertTask
        /// </summary>
        public RuntimegroupConvertTask() : base() {}

        /// <inheritdoc/>
        protected override IEnumerable<IExpandoTransformDesc<IExpandoAttributeTransformDesc>> GetLocalExpandoTransformDescriptions()
        {
            // On objects of the Safety.Model RuntimegroupInfo type, both caller attributes are
            // moved from the IRuntimegroupInfoExpando expando to the IRuntimegroupInfo interface.
            return new List<IExpandoTransformDesc<IExpandoAttributeTransformDesc>>() {
                new ExpandoTransformDesc<IExpandoAttributeTransformDesc>(
                    typeof(RuntimeGroupInfo),
                    typeof(RuntimeGroupInfoExpando),
                    new List<IExpandoAttributeTransformDesc> {
                        new ExpandoAttributeTransformDesc(typeof(Welrator.Safety.Model.IRuntimegroupInfo), ExpandoAttributeNameSafetyMainCallerNumber, ExpandoAttributeNameSafetyMainCallerNumber),
                        new ExpandoAttributeTransformDesc(typeof(Welrator.Safety.Model.IRuntimegroupInfo), ExpandoAttributeNameSafetyMainCallerType, ExpandoAttributeNameSafetyMainCallerType)
                    }),
            };
        }

        /// <inheritdoc/>
        protected override IEnumerable<IExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>> GetForeignExpandoTransformDescriptions()
        {
            // Each entry names the FEngine RuntimegroupInfo as the object reached by the resolver
            // and IRuntimegroupInfo as the target interface. Every entry builds its own resolver
            // over the same RuntimegroupExtensionInfoToRuntimegroupInfo relation.
            var result = new List<IExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>>();
            // All five relocations are held by a single description whose source is
            // RuntimegroupExtensionInfo with the IRuntimegroupExtensionInfoExpando expando. The
            // first entry renames FInfoToSysAckOpAckId to SysAckOpAckId. The other four map an
            // expando attribute to a Safety.Model relation; for example, FInfoToSysAckOpInstance
            // becomes RuntimegroupInfoToSystemAckOpIdb and RtgToGlobQbad becomes
            // RuntimegroupInfoToGlobQbad.
            result.Add(
                new ExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>(
                    typeof(RuntimegroupExtensionInfo),
                    typeof(IRuntimegroupExtensionInfoExpando),
                    new List<IExpandoAttributeRelocateTransformDesc>
                    {
                        new ExpandoAttributeRelocateTransformDesc(
                            typeof(RuntimegroupInfo),
                            new SourceToTargetRelationResolver(RuntimegroupExtensionInfo.RuntimegroupExtensionInfoToRuntimegroupInfo),
                            typeof(Welrator.Safety.Model.IRuntimegroupInfo),
                            "FInfoToSysAckOpAckId",
                            "SysAckOpAckId"),
                        new ExpandoAttributeRelocateTransformDesc(
                            typeof(RuntimegroupInfo),
                            new SourceToTargetRelationResolver(RuntimegroupExtensionInfo.RuntimegroupExtensionInfoToRuntimegroupInfo),
                            typeof(Welrator.Safety.Model.IRuntimegroupInfo),
                            "FInfoToSysAckOpInstance",
                            RuntimeGroupInfo.RuntimegroupInfoToSystemAckOpIdb),
                        new ExpandoAttributeRelocateTransformDesc(
                            typeof(RuntimegroupInfo),
                            new SourceToTargetRelationResolver(RuntimegroupExtensionInfo.RuntimegroupExtensionInfoToRuntimegroupInfo),
                            typeof(Welrator.Safety.Model.IRuntimegroupInfo),
                            "RtgToFEtLIInstance",
                            RuntimeGroupInfo.RuntimegroupInfoToFEtLIIdb),
                        new ExpandoAttributeRelocateTransformDesc(
                            typeof(RuntimegroupInfo),
                            new SourceToTargetRelationResolver(RuntimegroupExtensionInfo.RuntimegroupExtensionInfoToRuntimegroupInfo),
                            typeof(Welrator.Safety.Model.IRuntimegroupInfo),
                            "RtgToCtrlRtInstance",
                            RuntimeGroupInfo.RuntimegroupInfoToCtrlRtIdb),
                        new ExpandoAttributeRelocateTransformDesc(
                            typeof(RuntimegroupInfo),
                            new SourceToTargetRelationResolver(RuntimegroupExtensionInfo.RuntimegroupExtensionInfoToRuntimegroupInfo),
                            typeof(Welrator.Safety.Model.IRuntimegroupInfo),
                            "RtgToGlobQbad",
                            RuntimeGroupInfo.RuntimegroupInfoToGlobQbad),
                    }));
            // The list always holds exactly one description.
            return result;
        }

        /// <inheritdoc/>
        protected override IEnumerable<IObjectTypeTransformDesc> GetObjectTypeTransformDescriptions()
        {
            // For each RuntimegroupExtensionInfo, Control1IDBSymbol, OverallSignature and
            // WarningCycletime are copied under the same names to IRuntimegroupInfo on the
            // resolved RuntimegroupInfo. The relations Control1IDB, Control2IDB and ControlDIDB
            // become RuntimegroupInfoToControl1Idb, RuntimegroupInfoToControl2Idb and
            // RuntimegroupInfoToControlDIdb on the safety model.
            return new List<IObjectTypeTransformDesc>
            {
                new ObjectTypeTransformDesc(
                    typeof(RuntimegroupExtensionInfo),
                    typeof(IRuntimegroupExtensionInfo),
                    new List<IAttributeRelocateTransformDesc>{
                        new AttributeRelocateTransformDesc(typeof(RuntimegroupInfo), new SourceToTargetRelationResolver(RuntimegroupExtensionInfo.RuntimegroupExtensionInfoToRuntimegroupInfo), typeof(Welrator.Safety.Model.IRuntimegroupInfo), "Control1IDBSymbol", "Control1IDBSymbol"),
                        new AttributeRelocateTransformDesc(typeof(RuntimegroupInfo), new SourceToTargetRelationResolver(RuntimegroupExtensionInfo.RuntimegroupExtensionInfoToRuntimegroupInfo), typeof(Welrator.Safety.Model.IRuntimegroupInfo), "OverallSignature", "OverallSignature"),
                        new AttributeRelocateTransformDesc(typeof(RuntimegroupInfo), new SourceToTargetRelationResolver(RuntimegroupExtensionInfo.RuntimegroupExtensionInfoToRuntimegroupInfo), typeof(Welrator.Safety.Model.IRuntimegroupInfo), "WarningCycletime", "WarningCycletime"),
                    },
                    new List<IRelationTransformDesc>{
                        new RelationTransformDesc(
                            new SourceToTargetRelationResolver(RuntimegroupExtensionInfo.RuntimegroupExtensionInfoToRuntimegroupInfo),
                            typeof(RuntimegroupInfo),
                            RuntimegroupExtensionInfo.Control1IDB,
                            RuntimeGroupInfo.RuntimegroupInfoToControl1Idb),
                        new RelationTransformDesc(
                            new SourceToTargetRelationResolver(RuntimegroupExtensionInfo.RuntimegroupExtensionInfoToRuntimegroupInfo),
                            typeof(RuntimegroupInfo),
                            RuntimegroupExtensionInfo.Control2IDB,
                            RuntimeGroupInfo.RuntimegroupInfoToControl2Idb),
                        new RelationTransformDesc(
                            new SourceToTargetRelationResolver(RuntimegroupExtensionInfo.RuntimegroupExtensionInfoToRuntimegroupInfo),
                            typeof(RuntimegroupInfo),
                            RuntimegroupExtensionInfo.ControlDIDB,
                            RuntimeGroupInfo.RuntimegroupInfoToControlDIdb)
                    }),
            };
        }
    }
}
