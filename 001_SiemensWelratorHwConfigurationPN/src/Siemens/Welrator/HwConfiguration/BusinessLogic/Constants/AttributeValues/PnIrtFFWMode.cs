namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the PnIrtFFWMode attribute: when an interface forwards IRT frames fast (0, the default: never).</summary>
    public enum PnIrtFFWMode : uint
    {
        Never = 0,

        /// <summary>When at most one of its ports is active.</summary>
        Automatic = 1,

        Always = 2
    }
}
