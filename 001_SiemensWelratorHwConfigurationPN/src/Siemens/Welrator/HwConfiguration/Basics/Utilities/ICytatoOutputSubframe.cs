namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>A subframe of a DFP frame as the Cytato planner puts it out: its id, length and padding.</summary>
    public interface ICytatoOutputSubframe
    {
        int SubframeId { get; set; }

        int Length { get; set; }

        int Padding { get; set; }
    }
}
