// Stands in for the host framework's Siemens.Automation.DomainModel class WelratorConstantTagData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class WelratorConstantTagData
    {
        /// <summary>The full name of the object type: the one of its older name, whose type it is.</summary>
        public const string FullName = SimaticConstantTagData.FullName;

        /// <summary>The type id of a global constant of a tag table (its older name is <see cref="SimaticConstantTagData"/>).</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = SimaticConstantTagData.TypeId;
    }
}
