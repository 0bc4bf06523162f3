namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The older version's object type of a block's coded protection information: its relations to the code block's and
    /// to the data block's data, in the manner of the object frame's generated model types.
    /// </summary>
    public static class FailsafeCodedProtectionInformation
    {
        public static readonly RelationId CodeBlockData = GeneratedCodeHelper.CreateRelationId(9174031);
        public static readonly RelationId DataBlockData = GeneratedCodeHelper.CreateRelationId(9174032);
    }
}
