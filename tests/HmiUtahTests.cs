using System;
using System.IO;
using Siemens.Welrator.Hmi.Utah;
using Start;
using Xunit;

namespace Tests
{
    public class HmiUtahTests
    {
        static readonly string s_Settings = Path.Combine(AppContext.BaseDirectory, "HmiES.settings.json");

        [Fact]
        public void SettingsJobBindsTheSettingsFileAndTheCopyrightYears()
        {
            string shipped = File.ReadAllText(s_Settings);
            try
            {
                // A boolean and a semicolon-separated value are written so both value kinds can be
                // checked in the Key=Value output below.
                File.WriteAllText(s_Settings, "{ \"NortaVelSettings\": { \"EnableSmartStart\": true, \"BackgroundCompile_DeltaSteps\": \"1;2\" } }");

                string result = Host.Run("hmi-settings");

                Assert.Contains("EnableSmartStart=True", result);
                Assert.Contains("BackgroundCompile_DeltaSteps=1;2", result);
                Assert.StartsWith("Copyright © 2022-2026,", result);
            }
            finally
            {
                File.WriteAllText(s_Settings, shipped);
                // Re-initializing after the restore makes the loaded settings come from the
                // shipped file again rather than the test's JSON.
                NortaVelConfiguration.InitNortaVelSettings();
            }
        }

        [Fact]
        public void SettingsFileIsRequired()
        {
            string shipped = File.ReadAllText(s_Settings);
            File.Delete(s_Settings);
            try
            {
                Assert.Throws<FileNotFoundException>(() => NortaVelConfiguration.InitNortaVelSettings());
            }
            finally
            {
                File.WriteAllText(s_Settings, shipped);
            }
        }
    }
}
