// Stand-in for the host framework: the model class of a target in an IPI file (its full name is the type of object an
// export creates for a device whose own IPI target type is not given).
namespace Siemens.Automation.CommonServices.IPI.BL
{
    public static class IPITargetData
    {
    }
}
