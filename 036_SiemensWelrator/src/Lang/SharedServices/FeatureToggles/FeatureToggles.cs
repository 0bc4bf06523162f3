/*
 * Feature switches: compiler simulation has a global manual toggle and a per-PLC automated mode
 * whose simulation times are set, read and cleared by PLC and entity name. The file also holds
 * sub-feature enums and a parallel compile toggle.
 */
using System;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    public interface ISimulationFeature
    {
        bool IsManualConfigurableCompilerSimulationEnabled();
        void ToggleManualConfigurableCompilerSimulation();

        bool IsAutomatedLegacyBasedCompilerSimulationEnabled(string plcName);
        TimeSpan GetSimulationTime(string plcName, string name);
        void ToggleAutomatedLegacyBasedCompilerSimulation(string plcName);
        void ClearSimulationTimeMapping(string plcName);

        void AddSimulationTime(string plcName, string entityName, TimeSpan time);
    }

    /// <summary>
    /// None comes first, so it is the enum's default value, zero.
    /// </summary>
    public enum SubFeatureSystemNamedValueTypes
    {
        None,
        CreateSysLib,
        UsageBlockInterface,
        MergeSysLib,
        LibraryExportImport
    }

    public enum SubFeatureSymbolicMonitoring
    {
        FLGMonitoring,
        VATMonitoring
    }

    public interface IParallelBrivobexCompileFeature
    {
        bool IsEnabled();
        void Toggle();
    }
}
