namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface of the feature set.
    /// </summary>
    public interface IExternalFeatureSet : IFeatureSet
    {
        /// <summary>
        /// Determines if the online tag table is supported.
        /// </summary>
        bool IsOnlineTagTableSupported { get; }

        /// <summary>
        /// Returns true if the <see cref="FeatureSetTypeDefinitions.CAPABILITY_ALLOWS_DINT_ARRAYINDEX"/> is set in
        /// the TestSet.xml.
        /// </summary>
        bool IsDIntArrayIndexSupported();

        /// <summary>
        /// Returns true if the <see cref="FeatureSetTypeDefinitions.CAPABILITY_PROG_UNIT"/> flag is set in
        /// the TestSet.xml, false otherwise.
        /// </summary>
        bool IsProgUnitSupported();
    }
}
