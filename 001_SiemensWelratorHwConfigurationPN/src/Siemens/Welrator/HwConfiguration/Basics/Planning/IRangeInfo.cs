namespace Siemens.Welrator.HwConfiguration.Basics.Planning
{
    /// <summary>A range of allowed values (as the catalog writes them; equal ends give one value).</summary>
    public interface IRangeInfo
    {
        object MinValue { get; }

        object MaxValue { get; }
    }
}
