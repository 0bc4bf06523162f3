/*
 * Reports ProDiag availability for a feature set context: IsProDiagAvailableOnTarget is true
 * exactly when the context belongs to a 1500 target, without consulting the MDD or any flag.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;

    /// <summary>
    /// Helper class that holds ProDiag Sv feature specific features.
    /// </summary>
    internal sealed class ProDiagFeatureSet : FeatureSetBase, IProDiagFeatureSet
    {
        public ProDiagFeatureSet(FeatureSetContext context)
            : base(context)
        {
        }

        #region --- IProDiagFeatureSet ---

        bool IProDiagFeatureSet.IsProDiagAvailableOnTarget()
        {
            return this.Context.BelongsTo1500Target;
        }
        #endregion
    }
}
