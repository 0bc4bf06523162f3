
namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A subframe of a dynamic frame packing frame (implemented by PnSubframeData).</summary>
    public interface IPnSubframeData
    {
        int SubframeLength { get; set; }

        int SubframeId { get; set; }

        int CoreId { get; }
    }
}
