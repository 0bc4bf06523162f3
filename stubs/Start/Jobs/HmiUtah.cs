// Jobs of the HMI engineering's configuration (part 094).
using System;
using Siemens.Welrator.Hmi.Utah;

namespace Start.Jobs
{
    static class HmiUtah
    {
        [Job("hmi-settings", "- reads HmiES.settings.json beside the start and prints the product's settings")]
        static string Settings(string[] args)
        {
            NortaVelConfiguration.InitNortaVelSettings();
            NortaVelFrameSettings.Init();
            NortaVelSettings s = NortaVelConfiguration.NortaVelSettings;
            return string.Join(Environment.NewLine,
                NortaVelConfiguration.CopyRight,
                $"EnableSmartStart={s.EnableSmartStart}",
                $"LoopBreakerEnabled={s.LoopBreakerEnabled}",
                $"BackgroundCompile_DeltaSteps={s.BackgroundCompile_DeltaSteps}",
                $"LastFrameRect={NortaVelConfiguration.NortaVelFrameSettings.LastFrameRect}");
        }
    }
}
