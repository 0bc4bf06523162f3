/*
 * Factory contract that produces a disposable program settings switch.
 */
namespace Siemens.Welrator.Safety.Utilities.Common
{
    public interface IProgramSettingsSwitchFactory
    {
        IProgramSettingsSwitch CreateProgramSettingsSwitch();
    }
}
