// Stands in for the host framework's Siemens.Automation.DomainModel class SimaticConstantTagData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class SimaticConstantTagData
    {
        /// <summary>The type id of a global constant (the older name of <see cref="WelratorConstantTagData"/>).</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = WelratorConstantTagData.TypeId;
    }
}
