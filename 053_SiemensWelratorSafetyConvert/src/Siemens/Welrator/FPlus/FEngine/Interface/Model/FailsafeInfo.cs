namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The older version's object type of the F-program's fail-safe information: the object the information extension's
    /// relation leads to, whose counterpart in the current model takes the extension's links; its relation to the
    /// F-program settings, in the manner of the object frame's generated model types.
    /// </summary>
    public static class FailsafeInfo
    {
        public static readonly RelationId FailsafeProgramSettings = GeneratedCodeHelper.CreateRelationId(9174056);
    }
}
