

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A subframe of a dynamic frame packing frame (implemented by PnSubframeData).</summary>
    public interface IPnSubframeData
    {

    }
}
