/*
 * Reads a feature switch and sets it to an explicit value.
 */
namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
	public interface ICheckMakeLevelResetFeature
	{
		bool IsEnabled();
		void Set(bool value);
	}
}
