namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The older version's object type of the F-program's fail-safe information extension (IFailsafeInfoExtension its
    /// attributes): its relation to the fail-safe information and its links to the control blocks and the system
    /// information DB, which the convert moves to the current model's fail-safe information, in the manner of the object
    /// frame's generated model types.
    /// </summary>
    public static class FailsafeInfoExtension
    {
        public static readonly RelationId FailsafeInfoExtensionToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(9174051);
        public static readonly RelationId Control1 = GeneratedCodeHelper.CreateRelationId(9174052);
        public static readonly RelationId Control2 = GeneratedCodeHelper.CreateRelationId(9174053);
        public static readonly RelationId ControlD = GeneratedCodeHelper.CreateRelationId(9174054);
        public static readonly RelationId SystemInfo = GeneratedCodeHelper.CreateRelationId(9174055);
    }
}
