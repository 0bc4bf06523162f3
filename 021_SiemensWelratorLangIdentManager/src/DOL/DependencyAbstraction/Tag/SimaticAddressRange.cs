namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag
{
    /// <summary>
    /// The address area of a tag address (inputs, outputs, markers, timers, counters); None for the
    /// areas without a Simatic address range.
    /// </summary>
    public enum SimaticAddressRange
    {
        None,
        Input,
        Output,
        Marker,
        Timer,
        Counter,
    }
}
