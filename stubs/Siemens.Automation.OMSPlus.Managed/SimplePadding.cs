// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed struct SimplePadding, as the PLC languages name it:
// padded byte sizes of a structured type member in the classic and the old ("Nena") memory layout.
namespace Siemens.Automation.OMSPlus.Managed
{
    public struct SimplePadding
    {
        public uint SizeClassic { get; set; }

        public uint SizeNena { get; set; }
    }
}
