namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The older version's object type of the F-program's compilation information extension (IFailsafeCompilationInfoExtension
    /// its attributes): its relation to the compilation information the convert moves its attributes to, in the manner of
    /// the object frame's generated model types.
    /// </summary>
    public static class FailsafeCompilationInfoExtension
    {
        public static readonly RelationId FailsafeCompilationInfoExtensionToFailsafeCompilationInfo = GeneratedCodeHelper.CreateRelationId(9174041);
    }
}
