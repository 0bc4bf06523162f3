// Stands in for the host framework's Siemens.Automation.Rse.AwlCodeGeneration.InstancesForInterfaces, the STL code
// generator's table of the instances it generates for interfaces; here it holds no configuration to set.
namespace Siemens.Automation.Rse.AwlCodeGeneration
{
    public static class InstancesForInterfaces
    {
        /// <summary>Reads the generator's configuration of instances for interfaces.</summary>
        public static void SetConfigurationInformation()
        {
        }
    }
}
