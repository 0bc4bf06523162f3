// The failsafe info type of the safety model (the CPU's safety data: program settings, system blocks, modules ...),
// with the members its callers use. Its relations are declared on this type and inherited by the online failsafe
// info generated beside it (OnlineFailsafeInfo.cu.cs, whose relations FailsafeInfoTo* and *ToFailsafeInfo carry
// this type's name), so their ids are taken from there. The type's own id is not in the tree: TypeId and
// CreateInstance are not written.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Model
{
    public static class FailsafeInfo
    {
        /// <summary>
        /// Returns the full name off the object
        /// </summary>
        public static readonly string FullName = "Siemens.Welrator.Safety.Model.FailsafeInfo";
        public static readonly RelationId FailsafeInfoToCompilationInfos = OnlineFailsafeInfo.FailsafeInfoToCompilationInfos;
        public static readonly RelationId FailsafeInfoToControl1CodeBlock = OnlineFailsafeInfo.FailsafeInfoToControl1CodeBlock;
        public static readonly RelationId FailsafeInfoToControl2CodeBlock = OnlineFailsafeInfo.FailsafeInfoToControl2CodeBlock;
        public static readonly RelationId FailsafeInfoToControlDCodeBlock = OnlineFailsafeInfo.FailsafeInfoToControlDCodeBlock;
        public static readonly RelationId FailsafeInfoToControllerTarget = OnlineFailsafeInfo.FailsafeInfoToControllerTarget;
        public static readonly RelationId FailsafeInfoToCoverSchemaCodeBlocks = OnlineFailsafeInfo.FailsafeInfoToCoverSchemaCodeBlocks;
        public static readonly RelationId FailsafeInfoToFCommunication = OnlineFailsafeInfo.FailsafeInfoToFCommunication;
        public static readonly RelationId FailsafeInfoToFCtrlRuntimeCodeBlock = OnlineFailsafeInfo.FailsafeInfoToFCtrlRuntimeCodeBlock;
        public static readonly RelationId FailsafeInfoToFEtLISchemaCodeBlock = OnlineFailsafeInfo.FailsafeInfoToFEtLISchemaCodeBlock;
        public static readonly RelationId FailsafeInfoToFKey = OnlineFailsafeInfo.FailsafeInfoToFKey;
        public static readonly RelationId FailsafeInfoToFModuleInfos = OnlineFailsafeInfo.FailsafeInfoToFModuleInfos;
        public static readonly RelationId FailsafeInfoToFSignatures = OnlineFailsafeInfo.FailsafeInfoToFSignatures;
        public static readonly RelationId FailsafeInfoToFailsafeProgramSettings = OnlineFailsafeInfo.FailsafeInfoToFailsafeProgramSettings;
        public static readonly RelationId FailsafeInfoToRuntimegroupInfos = OnlineFailsafeInfo.FailsafeInfoToRuntimegroupInfos;
        public static readonly RelationId FailsafeInfoToSafetyOverOpcUaConsumer = OnlineFailsafeInfo.FailsafeInfoToSafetyOverOpcUaConsumer;
        public static readonly RelationId FailsafeInfoToSafetyOverOpcUaProvider = OnlineFailsafeInfo.FailsafeInfoToSafetyOverOpcUaProvider;
        public static readonly RelationId FailsafeInfoToSystemInfoDataBlock = OnlineFailsafeInfo.FailsafeInfoToSystemInfoDataBlock;

        /// <summary>
        /// Relations to this type.
        /// </summary>
        public static class InRelations
        {
            public static readonly RelationId Control1CodeBlockToFailsafeInfo = OnlineFailsafeInfo.InRelations.Control1CodeBlockToFailsafeInfo;
            public static readonly RelationId Control2CodeBlockToFailsafeInfo = OnlineFailsafeInfo.InRelations.Control2CodeBlockToFailsafeInfo;
            public static readonly RelationId ControlDCodeBlockToFailsafeInfo = OnlineFailsafeInfo.InRelations.ControlDCodeBlockToFailsafeInfo;
            public static readonly RelationId ControllerTargetToFailsafeInfo = OnlineFailsafeInfo.InRelations.ControllerTargetToFailsafeInfo;
            public static readonly RelationId FCtrlRuntimeCodeBlockToFailsafeInfo = OnlineFailsafeInfo.InRelations.FCtrlRuntimeCodeBlockToFailsafeInfo;
            public static readonly RelationId SystemInfoDataBlockToFailsafeInfo = OnlineFailsafeInfo.InRelations.SystemInfoDataBlockToFailsafeInfo;
        }
    }
}
