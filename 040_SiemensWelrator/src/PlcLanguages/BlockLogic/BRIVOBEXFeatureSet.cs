namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.FeatureContracts;
    using Siemens.Welrator.PlcLanguages.BRIVOBEX;

    /// <summary>
    /// Helper class for the BRIVOBEX feature set.
    /// </summary>
    internal sealed class BRIVOBEXFeatureSet : FeatureSetBase, ISCLFeatureSet
    {
        /// <summary>
        /// Holds no BRIVOBEX specific members; the interface is satisfied by the base class.
        /// </summary>
        public BRIVOBEXFeatureSet(FeatureSetContext context)
            : base(context)
        {
        }
    }
}
