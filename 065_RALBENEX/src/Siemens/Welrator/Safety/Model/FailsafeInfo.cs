/*
 * Names the failsafe information object type for the object frame. It holds one type id, the full
 * name, the ids of the relations leading out of an instance and, in InRelations, the ids of those
 * leading back into it, plus two ways to create an instance. Callers pass these ids to the object
 * frame to follow or set links. Six outgoing relations have a counterpart in InRelations named the
 * other way round, for example FailsafeInfoToControl1CodeBlock and
 * Control1CodeBlockToFailsafeInfo.
 */
namespace Siemens.Welrator.Safety.Model
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The object type of the failsafe information object below an F-capable controller target: its type id, how an instance is created below the target, and its relations to the blocks, settings and infos of the safety program, in the manner of
    /// the object frame's generated model types.
    /// </summary>
    public static class FailsafeInfo
    {
        /// <summary>
        /// Created once, when the class is first used; both CreateInstance overloads pass it so the
        /// new object gets this type.
        /// </summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(9173001);

        /// <summary>The type's full name.</summary>
        public static readonly string FullName = "Siemens.Welrator.Safety.Model.FailsafeInfo";

        /// <summary>
        /// Outgoing relation ids, all distinct from each other and from those in InRelations, so no
        /// two relations of this type share an id.
        /// </summary>
        public static readonly RelationId FailsafeInfoToCompilationInfos = GeneratedCodeHelper.CreateRelationId(9173101);
        public static readonly RelationId FailsafeInfoToControl1CodeBlock = GeneratedCodeHelper.CreateRelationId(9173102);
        public static readonly RelationId FailsafeInfoToControl2CodeBlock = GeneratedCodeHelper.CreateRelationId(9173103);
        public static readonly RelationId FailsafeInfoToControlDCodeBlock = GeneratedCodeHelper.CreateRelationId(9173104);
        public static readonly RelationId FailsafeInfoToControllerTarget = GeneratedCodeHelper.CreateRelationId(9173105);
        public static readonly RelationId FailsafeInfoToCoverSchemaCodeBlocks = GeneratedCodeHelper.CreateRelationId(9173106);
        public static readonly RelationId FailsafeInfoToFCommunication = GeneratedCodeHelper.CreateRelationId(9173107);
        public static readonly RelationId FailsafeInfoToFCtrlRuntimeCodeBlock = GeneratedCodeHelper.CreateRelationId(9173108);
        public static readonly RelationId FailsafeInfoToFEtLISchemaCodeBlock = GeneratedCodeHelper.CreateRelationId(9173109);
        public static readonly RelationId FailsafeInfoToFKey = GeneratedCodeHelper.CreateRelationId(9173110);
        public static readonly RelationId FailsafeInfoToFModuleInfos = GeneratedCodeHelper.CreateRelationId(9173111);
        public static readonly RelationId FailsafeInfoToFSignatures = GeneratedCodeHelper.CreateRelationId(9173112);
        public static readonly RelationId FailsafeInfoToFailsafeProgramSettings = GeneratedCodeHelper.CreateRelationId(9173113);
        public static readonly RelationId FailsafeInfoToRuntimegroupInfos = GeneratedCodeHelper.CreateRelationId(9173114);
        public static readonly RelationId FailsafeInfoToSafetyOverOpcUaConsumer = GeneratedCodeHelper.CreateRelationId(9173115);
        public static readonly RelationId FailsafeInfoToSafetyOverOpcUaProvider = GeneratedCodeHelper.CreateRelationId(9173116);
        public static readonly RelationId FailsafeInfoToSystemInfoDataBlock = GeneratedCodeHelper.CreateRelationId(9173117);
        /// <summary>
        /// A separate relation from FailsafeInfoToFailsafeProgramSettings with its own id, so the
        /// two cannot be used in place of each other.
        /// </summary>
        public static readonly RelationId FailsafeProgramSettings = GeneratedCodeHelper.CreateRelationId(9173118);
        /// <summary>
        /// Outgoing relation to the migration information object; its id lies outside the run of
        /// numbers used by the other outgoing ids.
        /// </summary>
        public static readonly RelationId FailsafeInfoToFailsafeMigrationInfo = GeneratedCodeHelper.CreateRelationId(9173250);

        /// <summary>
        /// Creates the object below parent with no create parameters, the same as calling the
        /// overload below with null.
        /// </summary>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }

        /// <summary>
        /// Hands createParams unchanged to the object frame, together with this type id and parent.
        /// </summary>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        /// <summary>The relations that point to the object.</summary>
        public static class InRelations
        {
            /// <summary>
            /// Incoming counterparts of the six outgoing links to the control blocks, the runtime
            /// block, the system info data block and the controller target; the other outgoing
            /// relations have none here.
            /// </summary>
            public static readonly RelationId Control1CodeBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(9173119);
            public static readonly RelationId Control2CodeBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(9173120);
            public static readonly RelationId ControlDCodeBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(9173121);
            public static readonly RelationId ControllerTargetToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(9173122);
            public static readonly RelationId FCtrlRuntimeCodeBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(9173123);
            public static readonly RelationId SystemInfoDataBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(9173124);
        }
    }
}
