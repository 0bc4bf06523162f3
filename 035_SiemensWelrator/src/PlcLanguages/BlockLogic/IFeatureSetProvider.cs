using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for providing feature sets.
    /// </summary>
    [PublicUse]
    public interface IFeatureSetProvider
    {
        /// <summary>
        /// Gets the feature set error.
        /// </summary>
        /// <returns>The feature set error.</returns>
        FeatureSetError GetFeatureSetError();

        /// <summary>
        /// Gets the feature set of the given type.
        /// </summary>
        /// <typeparam name="TFeatureSet">The feature set type.</typeparam>
        /// <returns>The feature set.</returns>
        TFeatureSet GetFeatureSet<TFeatureSet>() where TFeatureSet : class, IFeatureSet;
    }
}
