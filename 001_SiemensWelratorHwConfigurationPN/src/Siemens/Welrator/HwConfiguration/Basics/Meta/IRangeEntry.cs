namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    /// <summary>An inclusive range of values in the meta data of an object type (e.g. the block numbers a controller replaces).</summary>
    public interface IRangeEntry<T>
    {
        T MinValue { get; }

        T MaxValue { get; }
    }
}
