namespace Siemens.Welrator.HwConfiguration.Online.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and type id of an online target that holds no program (the PLC download skips it).</summary>
    public static class NonProgrammableOnlineTargetData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Online.Model.NonProgrammableOnlineTargetData";

        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(221411);
    }
}
