namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>
    /// A BL property that keeps a state of its own (its value, range or whether it can be written, as last
    /// worked out); views ask it to work that state out anew when what it depends on changed.
    /// </summary>
    public interface IStatefulBLProperty : IBLProperty
    {
        /// <summary>Works the state out anew; <paramref name="trigger"/> is what changed, or null when it is not known.</summary>
        void RefreshState(object trigger);
    }
}
