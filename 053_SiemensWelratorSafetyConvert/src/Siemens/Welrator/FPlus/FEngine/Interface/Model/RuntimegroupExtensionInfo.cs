namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The older version's object type of a runtime group's extension information (IRuntimegroupExtensionInfo its
    /// attributes): its relations to the runtime group's three control instance DBs and to the runtime group information
    /// the convert moves its attributes to, in the manner of the object frame's generated model types.
    /// </summary>
    public static class RuntimegroupExtensionInfo
    {
        public static readonly RelationId Control1IDB = GeneratedCodeHelper.CreateRelationId(9174001);
        public static readonly RelationId Control2IDB = GeneratedCodeHelper.CreateRelationId(9174002);
        public static readonly RelationId ControlDIDB = GeneratedCodeHelper.CreateRelationId(9174003);
        public static readonly RelationId RuntimegroupExtensionInfoToRuntimegroupInfo = GeneratedCodeHelper.CreateRelationId(9174004);
    }
}
