namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>Object type of the hardware model; objects are asked whether they are of it.</summary>
    public static class ConfigControllerTargetData
    {
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.ConfigControllerTargetData";

        /// <summary>The relation to the objects the controller target logically depends on. The meta model's number is not in this tree; this one is free in it.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId LogicallyDependentOn = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7743252);
    }
}
