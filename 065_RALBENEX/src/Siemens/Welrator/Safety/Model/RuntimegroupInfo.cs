namespace Siemens.Welrator.Safety.Model
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The object type of an F-runtime group's information, in the manner of the object frame's generated model
    /// types: its type id, how an instance is created below the runtime group folder, and its relations to the
    /// blocks of the runtime group.
    /// </summary>
    public class RuntimegroupInfo
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(9173006);

        /// <summary>The type's full name.</summary>
        public static readonly string FullName = "Siemens.Welrator.Safety.Model.RuntimegroupInfo";

        public static readonly RelationId RuntimegroupInfoToControl1Idb = GeneratedCodeHelper.CreateRelationId(9173149);
        public static readonly RelationId RuntimegroupInfoToControl2Idb = GeneratedCodeHelper.CreateRelationId(9173150);
        public static readonly RelationId RuntimegroupInfoToControlDIdb = GeneratedCodeHelper.CreateRelationId(9173151);
        public static readonly RelationId RuntimegroupInfoToCorrectionElements = GeneratedCodeHelper.CreateRelationId(9173152);
        public static readonly RelationId RuntimegroupInfoToCtrlRtIdb = GeneratedCodeHelper.CreateRelationId(9173153);
        public static readonly RelationId RuntimegroupInfoToFEtLIIdb = GeneratedCodeHelper.CreateRelationId(9173154);
        public static readonly RelationId RuntimegroupInfoToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(9173155);
        public static readonly RelationId RuntimegroupInfoToMainSafety = GeneratedCodeHelper.CreateRelationId(9173156);
        public static readonly RelationId RuntimegroupInfoToMainSafetyCallers = GeneratedCodeHelper.CreateRelationId(9173157);
        public static readonly RelationId RuntimegroupInfoToMainSafetyInstanceDataBlocks = GeneratedCodeHelper.CreateRelationId(9173158);
        public static readonly RelationId RuntimegroupInfoToRuntimegroupCommunicationInfo = GeneratedCodeHelper.CreateRelationId(9173159);
        public static readonly RelationId RuntimegroupInfoToSplitFobs = GeneratedCodeHelper.CreateRelationId(9173160);
        public static readonly RelationId RuntimegroupInfoToSystemAckOpIdb = GeneratedCodeHelper.CreateRelationId(9173161);
        // The relation to the runtime group's global QBAD data block that 053's V13 runtime group conversion moves the
        // old expando (RtgToGlobQbad) onto; the next id after the type's in-relations.
        public static readonly RelationId RuntimegroupInfoToGlobQbad = GeneratedCodeHelper.CreateRelationId(9173169);

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }

        /// <summary>The relations that point to the object.</summary>
        public static class InRelations
        {
            public static readonly RelationId Control1IdbToRuntimegroupInfo = GeneratedCodeHelper.CreateRelationId(9173162);
            public static readonly RelationId Control2IdbToRuntimegroupInfo = GeneratedCodeHelper.CreateRelationId(9173163);
            public static readonly RelationId ControlDIdbToRuntimegroupInfo = GeneratedCodeHelper.CreateRelationId(9173164);
            public static readonly RelationId CtrlRtIdbToRuntimegroupInfo = GeneratedCodeHelper.CreateRelationId(9173165);
            public static readonly RelationId MainSafetyCallerToRuntimegroupInfos = GeneratedCodeHelper.CreateRelationId(9173166);
            public static readonly RelationId MainSafetyInstanceDataBlocksToRuntimegroupInfos = GeneratedCodeHelper.CreateRelationId(9173167);
            public static readonly RelationId MainSafetyToRuntimegroupInfos = GeneratedCodeHelper.CreateRelationId(9173168);
        }
    }
}
