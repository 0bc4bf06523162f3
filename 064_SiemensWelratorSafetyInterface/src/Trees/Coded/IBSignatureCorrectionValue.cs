namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Represents a BSignature Correction Value.
    /// With that, the BSignature can be shifted purposely.
    /// </summary>
    internal interface IBSignatureCorrectionValue : IValue
    {
        /// <summary>
        /// True when the correction keeps its default value and shifts nothing.
        /// </summary>
        bool IsDefault { get; }
    }
}
