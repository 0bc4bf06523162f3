// Stands in for the host framework's Siemens.Automation.DomainModel.OnlineTargetData: the type of an online target.
namespace Siemens.Automation.DomainModel
{
    public static class OnlineTargetData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.OnlineTargetData";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700534);
    }
}
