namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of a hardware (process) event of a device item.</summary>
    public static class HwProcessEvent
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.HwProcessEvent";

        /// <summary>The description (constant tag) of the event, which goes with the event.</summary>
        public static readonly RelationId ConstantTag = GeneratedCodeHelper.CreateRelationId(221520);

        /// <summary>The device item whose channel raises the event.</summary>
        public static readonly RelationId EventSource = GeneratedCodeHelper.CreateRelationId(221521);
    }
}
