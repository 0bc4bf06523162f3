/*
 * Reads a feature switch and flips it with Toggle.
 */
namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    public interface ICheckMakeConstraintsFeature
    {
        bool IsEnabled();
        void Toggle();
    }
}
