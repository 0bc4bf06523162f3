using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A dynamic frame packing frame: a frame that carries subframes (implemented by PnDfpFrameData).</summary>
    public interface IPnDfpFrameData : IPnFrameData
    {
        SortedList<int, IPnSubframeData> Subframes { get; }

        bool SfCrc16 { get; set; }

        uint DistributedWdFactor { get; set; }

        uint DistributedRestartFactor { get; set; }

        bool DfpRedundantPathLayout { get; set; }
    }
}
