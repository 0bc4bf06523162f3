// Stands in for the host framework's Siemens.Automation.DomainModel class ConstantTagData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class ConstantTagData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.ConstantTagData";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7743106);
    }
}
