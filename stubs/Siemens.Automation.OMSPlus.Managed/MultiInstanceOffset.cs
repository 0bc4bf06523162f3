// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed struct MultiInstanceOffset, as the PLC
// languages name it: where a multi-instance starts in the retain and in the volatile area of its parent.
namespace Siemens.Automation.OMSPlus.Managed
{
    public struct MultiInstanceOffset
    {
        public MultiInstanceOffset(uint retain, uint @volatile)
        {
            Retain = retain;
            Volatile = @volatile;
        }

        public uint Retain { get; }

        public uint Volatile { get; }
    }
}
