// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed struct FunctionBlockPadding, as the PLC languages name it:
// byte sizes of a function block's classic, retain and volatile areas.
namespace Siemens.Automation.OMSPlus.Managed
{
    public struct FunctionBlockPadding
    {
        public uint SizeClassic { get; set; }

        public uint SizeRetain { get; set; }

        public uint SizeVolatile { get; set; }
    }
}
