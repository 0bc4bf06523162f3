/*
 * Lists the upgrade phases; None is zero, so it is the enum's default value.
 */
namespace Siemens.Welrator.Safety.Convert.Interfaces
{
    internal enum UpgradePhase
    {
        None,
        Registration,
        PreConvert,
        MainConvert,
        PostConvert
    }
}
