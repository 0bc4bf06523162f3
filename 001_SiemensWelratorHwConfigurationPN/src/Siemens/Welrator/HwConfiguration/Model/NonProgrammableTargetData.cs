namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Object type of the hardware model; objects are asked whether they are of it.</summary>
    public static class NonProgrammableTargetData
    {
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.NonProgrammableTargetData";

        public static readonly RelationId Elements = GeneratedCodeHelper.CreateRelationId(221248);
    }
}
