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
            Classic = 0;
        }

        public MultiInstanceOffset(uint classic, uint retain, uint @volatile)
        {
            Classic = classic;
            Retain = retain;
            Volatile = @volatile;
        }

        /// <summary>Where the instance starts in the classic area of its parent.</summary>
        public uint Classic { get; }

        public uint Retain { get; }

        public uint Volatile { get; }
    }
}
