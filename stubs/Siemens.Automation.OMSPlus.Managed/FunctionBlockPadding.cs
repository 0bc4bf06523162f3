// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class FunctionBlockPadding, as the PLC languages name it:
// the byte sizes of the classic, retain and volatile areas of one function block instance (an element of a multi-instance array).
namespace Siemens.Automation.OMSPlus.Managed
{
    public class FunctionBlockPadding
    {
        public uint SizeClassic { get; set; }

        public uint SizeRetain { get; set; }

        public uint SizeVolatile { get; set; }
    }
}
