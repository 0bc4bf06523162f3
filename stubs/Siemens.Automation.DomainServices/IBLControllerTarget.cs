// Stand-in for the host framework: Siemens.Automation.DomainServices.IBLControllerTarget, the business logic of a
// controller target (the PLC's software side) as the hardware configuration's converters set it.
namespace Siemens.Automation.DomainServices
{
    public interface IBLControllerTarget
    {
        /// <summary>Sets the ids of the data types the PLC supports (its language's and its hardware's).</summary>
        void SetSupportedDataTypeIds(int[] dataTypeIds);
    }
}
