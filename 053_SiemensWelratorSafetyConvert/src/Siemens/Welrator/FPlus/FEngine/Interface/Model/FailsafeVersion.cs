namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The older version's object type of a fail-safe version entry (IFailsafeVersion its attributes): its relation to
    /// the fail-safe information, through which the convert reaches the F-program settings, in the manner of the object
    /// frame's generated model types.
    /// </summary>
    public static class FailsafeVersion
    {
        public static readonly RelationId FInfo = GeneratedCodeHelper.CreateRelationId(9174061);
    }
}
