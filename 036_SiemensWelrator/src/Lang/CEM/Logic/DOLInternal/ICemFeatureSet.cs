/*
 * Adds to IFeatureSet a parameterless check of availability on the target.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal
{
    public interface ICemFeatureSet : IFeatureSet
    {
        bool IsCemAvailableOnTarget();
    }
}
