// Stands in for the host framework's Siemens.Automation.DomainModel.OnlineControllerTargetData.
namespace Siemens.Automation.DomainModel
{
    public static class OnlineControllerTargetData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.OnlineControllerTargetData";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700005);
    }
}
