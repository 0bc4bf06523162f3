namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The older version's object type of a block's fail-safe information: the object the older block information's
    /// code or data block relation leads to, whose attributes the convert moves to the current model's block information;
    /// its relations to its code and data block, in the manner of the object frame's generated model types.
    /// </summary>
    public static class FBlockInfo
    {
        public static readonly RelationId CodeBlock = GeneratedCodeHelper.CreateRelationId(9174013);
        public static readonly RelationId DataBlock = GeneratedCodeHelper.CreateRelationId(9174014);
    }
}
