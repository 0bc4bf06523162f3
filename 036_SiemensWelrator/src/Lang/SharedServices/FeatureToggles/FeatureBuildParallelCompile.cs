using System;
using System.Collections.Concurrent;
using Siemens.Automation.CommonServices.Library.Core;
using Siemens.Automation.Features;
using Siemens.Welrator.PlcLanguages.PLCompiler;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Feature toggle for improvements of make when it comes to parallel code block compilation.
    /// </summary>
    public static class FeatureBuildParallelCompile
    {
        /// <summary>
        /// The feature objects are created on first access and chosen by the main toggle at that
        /// moment. Changing the main toggle later does not replace them.
        /// </summary>
        private static IParallelCodeBlockCompileFeature s_CodeBlockParallelCompile = null;
        private static IForegroundCompileFeature s_ForegroundCompileFeature = null;
        private static ICheckMakeLevelResetFeature s_CheckMakeLevelResetFeature = null;
        private static ICheckMakeConstraintsFeature s_CheckMakeConstraintsFeature = null;
        private static ISimulationFeature s_SimulationFeature = null;

        /// <summary>
        /// Test override; null means the real feature set is read.
        /// </summary>
        private static bool? s_MainFeatureEnabled = null;

        private static bool s_ParallelCompileEnabled = false;
        private static bool s_EnableLegacyMake = false;

        /// <summary>
        /// Only for unit tests! Only tests are allowed to override the main feature toggle.
        /// </summary>
        public static void OverrideMainFeatureEnabled(bool? enabled)
        {
            s_MainFeatureEnabled = enabled;
        }

        /// <summary>
        /// true to enable any features about make/compiler/parallel processing
        /// </summary>
        public static bool IsMainFeatureEnabled()
        {
            // A non-null override always wins over the feature set.
            if (s_MainFeatureEnabled != null) 
                return s_MainFeatureEnabled.Value;
            
            IFeatureSet featureSet = FeatureSet.Current;
            // Read on every call; nothing is cached.
            return featureSet != null && featureSet.IsEnabled("Welrator-Lang-Build-ParallelCompile");
        }

        /// <summary>
        /// m_ParallelCompileEnabled=true - parallel compilation will be used if enabled 
        /// m_ParallelCompileEnabled=false - classic compilation will be used without any parallel make, value from registry will be ignored
        /// </summary>
        public static bool ParallelCompile
        {
            get
            {
                // Both the main toggle and the local setting must be on; setting only
                // ParallelCompile to true has no effect while the main feature is off.
                return IsMainFeatureEnabled() && s_ParallelCompileEnabled;
            }
            set
            {
                s_ParallelCompileEnabled = value;
            }
        }

        /// <summary>
        /// Defines the number of used threads when parallel code block compilation is used;
        /// default is 4 - value from registry is used (only for debug purposes)
        /// </summary>
        public static int ParallelCompileThreads { get; set; } = 4;

        /// <summary>
        /// Feature for making compile via tasks in the Make strategy instead of partition queues. Partition queues will NO longer be supported as of TIA V17.
        /// </summary>
        public static bool EnableLegacyMake
        {
            get { return s_EnableLegacyMake; }
            set { s_EnableLegacyMake = value; }
        }

        /// <summary>
        /// Feature to parallel compile of code blocks (b13006, b13012; see [Features_PLC.config.xml][1]).
        /// </summary>
        /// <remarks>
        /// Code blocks can be started without compile order. Fix 24909 results from this. Bug 15234 requests that only code 
        /// blocks which are interconnected will be compiled in parallel. If we will support this or we need to change the logic
        /// of ordering code blocks while parallel compiling is a work for a bugfix @ TIA V15.
        /// 
        /// <code xml:space="preserve"><![CDATA[
        /// <feature name = "Welrator-Lang-Build-ParallelCompile-CodeBlockParallelCompile" featureDefault="false" target="PLC">
        ///     <title>Code Block Parallel Compile</title>
        ///     <description>Compile this code block in parallel if more than one code block is needed to be compiled. This removes the hard dependency of a wrapper around code block.</description>
        /// </feature>
        /// 
        /// <feature name="Welrator-Lang-Build-ParallelCompile-ForegroundCompile" featureDefault="false" target="PLC">
        ///     <title>MakeForeground TaskList</title>
        ///     <description>Use a MakeForeground for the compile phase of a build. Necessary, since a Background make with many big Make ShowProcessDialog messages freezes the IxsaLor.</description>
        /// </feature>
        /// 
        /// <feature name="Welrator-Lang-Build-ParallelCompile" featureDefault="false" target="PLC">
        ///   <title>Parallel Compile Phase (long runtime)</title>
        ///   <description>Enlightments the compile phase of a build. Necessary to save time when a properties are changed which cause a reload (Trigger RELBLD). This task is restricted to a limited number of free cores hardcoded in this method. Necessary, since too many threads which are started in parallel do not have to save time since many are blocked in waiting states (lock, wait states from e. g. integration services). </description>
        /// </feature>
        /// ]]></code>
        /// 
        /// </remarks>
        public static IParallelCodeBlockCompileFeature CodeBlockParallelCompile
        {
            get
            {
                if (s_CodeBlockParallelCompile == null)
                {
                    // This is decided only once. An override set after the first access has no
                    // effect on the cached object.
                    if (IsMainFeatureEnabled())
                    {
                        s_CodeBlockParallelCompile = new ParallelCodeBlockCompileFeature();
                    }
                    else
                    {
                        s_CodeBlockParallelCompile = new DisabledParallelCodeBlockCompileFeature();
                    }
                }

                return s_CodeBlockParallelCompile;
            }
        }

        /// <summary>
        /// Feature to use a foreground make for the compile phase of a build.
        /// </summary>
        public static IForegroundCompileFeature ForegroundCompile
        {
            get
            {
                if (s_ForegroundCompileFeature == null)
                {
                    if (IsMainFeatureEnabled())
                    {
                        s_ForegroundCompileFeature = new ForegroundCompileFeature();
                    }
                    else
                    {
                        s_ForegroundCompileFeature = new DisabledForegroundCompileFeature();
                    }
                }

                return s_ForegroundCompileFeature;
            }
        }

        internal class DisabledParallelCodeBlockCompileFeature : IParallelCodeBlockCompileFeature
        {
            public void Set(bool? value)
            {
                // The disabled variant rejects changes, so toggling while the main feature is off
                // throws.
                throw new NotSupportedException("You are trying to use a development feature!!!");
            }

            public bool IsEnabled()
            {
                return false;
            }

            public void Toggle()
            {
                throw new NotSupportedException("You are trying to use a development feature!!!");
            }
        }

        internal class ParallelCodeBlockCompileFeature : IParallelCodeBlockCompileFeature
        {
            private bool? m_Enabled;

            public void Set(bool? value)
            {
                m_Enabled = value;
            }

            /// <summary>
            /// Determine if CodeBlockParallelCompile feature is activated.
            /// </summary>
            public bool IsEnabled()
            {
                if (m_Enabled != null)
                    return m_Enabled.Value;

                IFeatureSet featureSet = FeatureSet.Current;
                if (featureSet == null)
                    return false;
                // The value is cached only when a feature set exists. Without one, false is
                // returned and the lookup is tried again on the next call.
                m_Enabled = featureSet.IsEnabled("Welrator-Lang-Build-ParallelCompile-CodeBlockParallelCompile");
                return m_Enabled.Value;
            }

            /// <summary>
            /// Inverted the toggle value of parallel code block compilation backup  
            /// </summary>
            public void Toggle()
            {
                // Before the first IsEnabled or Set, the current value is read from the feature set
                // and then inverted.
                m_Enabled = !IsEnabled();
            }
        }

        internal class DisabledForegroundCompileFeature : IForegroundCompileFeature
        {
            public void Set(bool? value)
            {
                // Unlike the parallel-compile variant, this one throws InvalidOperationException
                // instead of NotSupportedException.
                throw new InvalidOperationException("You are trying to use a development feature!!!");
            }

            public bool IsEnabled()
            {
                return false;
            }

            public void Toggle()
            {
                throw new InvalidOperationException("You are trying to use a development feature!!!");
            }
        }

        internal class ForegroundCompileFeature : IForegroundCompileFeature
        {
            private bool? m_Enabled;

            public void Set(bool? value)
            {
                m_Enabled = value;
            }

            public bool IsEnabled()
            {
                if (m_Enabled != null)
                    return m_Enabled.Value;

                IFeatureSet featureSet = FeatureSet.Current;
                if (featureSet == null)
                    return false;
                // The value is cached on the first successful read, the same way as the parallel
                // compile feature.
                m_Enabled = featureSet.IsEnabled("Welrator-Lang-Build-ParallelCompile-ForegroundCompile");
                return m_Enabled.Value;
            }

            /// <summary>
            /// Inverted the toggle value of MakeForeground compilation backup state
            /// </summary>
            public void Toggle()
            {
                // A toggle before the first read inverts the value read from the feature set.
                m_Enabled = !IsEnabled();
            }
        }

        /// <summary>
        /// MAKE_LEVEL_RESET toggle for check compile
        /// </summary>
        public static ICheckMakeLevelResetFeature CheckMakeLevelReset
        {
            get
            {
                if (s_CheckMakeLevelResetFeature == null)
                {
                    if (IsMainFeatureEnabled())
                    {
                        s_CheckMakeLevelResetFeature = new CheckMakeLevelResetFeature();
                    }
                    else
                    {
                        s_CheckMakeLevelResetFeature = new DisabledCheckMakeLevelResetFeature();
                    }
                }

                return s_CheckMakeLevelResetFeature;
            }
        }

        /// <summary>
        /// Disables MAKE_LEVEL_RESET (i.E. bug 43927 - SymbolServices: Performance problem: Delta.ApplyTo is called several times per tag CRUD operation)
        /// </summary>
        public static void DisableCheckMakeLevelReset()
        {
            // Turns the check off on the cached object; the disabled variant is already off.
            if (CheckMakeLevelReset.IsEnabled())
                CheckMakeLevelReset.Set(false);
        }

        internal class DisabledCheckMakeLevelResetFeature : ICheckMakeLevelResetFeature
        {
            public bool IsEnabled()
            {
                return false;
            }

            public void Set(bool value)
            {
                throw new NotSupportedException("You are trying to use a development feature!!!");
            }
        }

        internal class CheckMakeLevelResetFeature : ICheckMakeLevelResetFeature
        {
            public bool IsEnabled()
            {
                return m_Enabled;
            }

            public void Set(bool value)
            {
                m_Enabled = value;
            }

            /// <summary>
            /// Starts enabled, so the check is active until Set(false) is called.
            /// </summary>
            private bool m_Enabled = true;
        }

        /// <summary>
        /// Check make constraints
        /// </summary>
        public static ICheckMakeConstraintsFeature CheckMakeConstraints
        {
            get
            {
                if (s_CheckMakeConstraintsFeature == null)
                {
                    if (IsMainFeatureEnabled())
                    {
                        s_CheckMakeConstraintsFeature = new CheckMakeConstraintsFeature();
                    }
                    else
                    {
                        s_CheckMakeConstraintsFeature = new DisabledCheckMakeConstraintsFeature();
                    }
                }
                return s_CheckMakeConstraintsFeature;
            }
        }

        internal class CheckMakeConstraintsFeature : ICheckMakeConstraintsFeature
        {
            private bool? m_Enabled;

            /// <summary>
            /// Determine if CheckMakeConstraints feature is activated.
            /// </summary>
            public bool IsEnabled()
            {
                if (m_Enabled.HasValue)
                    return m_Enabled.Value;

                IFeatureSet featureSet = FeatureSet.Current;
                if (featureSet == null)
                    return false;
                // Uses the main parallel compile key, not a key of its own.
                m_Enabled = featureSet.IsEnabled("Welrator-Lang-Build-ParallelCompile");
                return m_Enabled.Value;
            }

            /// <summary>
            /// Inverted the toggle value of parallel code block compilation backup  
            /// </summary>
            public void Toggle()
            {
                // A toggle before the first read inverts the value read from the feature set.
                m_Enabled = !IsEnabled();
            }
        }

        internal class DisabledCheckMakeConstraintsFeature : ICheckMakeConstraintsFeature
        {
            public bool IsEnabled()
            {
                return false;
            }

            public void Toggle()
            {
                throw new NotSupportedException("You are trying to use a development feature!!!");
            }
        }

        /// <summary>
        /// Compiler simulation of the parallel make: a manual configurable mode, and per PLC an automated legacy based
        /// mode that replays the compile times stored per PLC and entity.
        /// </summary>
        public static ISimulationFeature Simulation
        {
            get
            {
                if (s_SimulationFeature == null)
                {
                    s_SimulationFeature = new SimulationFeature();
                }
                return s_SimulationFeature;
            }
        }

        internal class SimulationFeature : ISimulationFeature
        {
            private bool m_ManualConfigurable;
            private readonly ConcurrentDictionary<string, bool> m_AutomatedPlcs = new ConcurrentDictionary<string, bool>();
            private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, TimeSpan>> m_SimulationTimes =
                new ConcurrentDictionary<string, ConcurrentDictionary<string, TimeSpan>>();

            public bool IsManualConfigurableCompilerSimulationEnabled()
            {
                return m_ManualConfigurable;
            }

            public void ToggleManualConfigurableCompilerSimulation()
            {
                m_ManualConfigurable = !m_ManualConfigurable;
            }

            public bool IsAutomatedLegacyBasedCompilerSimulationEnabled(string plcName)
            {
                return m_AutomatedPlcs.ContainsKey(plcName);
            }

            public TimeSpan GetSimulationTime(string plcName, string name)
            {
                // An entity with no stored time compiles without delay.
                return m_SimulationTimes.TryGetValue(plcName, out var times) && times.TryGetValue(name, out var time) ? time : TimeSpan.Zero;
            }

            public void ToggleAutomatedLegacyBasedCompilerSimulation(string plcName)
            {
                if (!m_AutomatedPlcs.TryRemove(plcName, out _))
                {
                    m_AutomatedPlcs[plcName] = true;
                }
            }

            public void ClearSimulationTimeMapping(string plcName)
            {
                m_SimulationTimes.TryRemove(plcName, out _);
            }

            public void AddSimulationTime(string plcName, string entityName, TimeSpan time)
            {
                m_SimulationTimes.GetOrAdd(plcName, _ => new ConcurrentDictionary<string, TimeSpan>())[entityName] = time;
            }
        }

        public static string GetFeatureInformation(string scope, string buildParameter)
        {
            // Only the compile strategy is shown in the text; the other features are not.
            string parallelCompileText = "ParallelMake - ";
            if (FeatureBuildParallelCompile.ParallelCompile)
            {
                parallelCompileText += "Compile strategy: parallel";
            }
            else
            {
                parallelCompileText += "Compile strategy: sequence";
            }

            // For example, scope "ALL" with parameter "x" and parallel compile on gives
            // "(ParallelMake - Compile strategy: parallel - Scope: ALL - x)".
            return "(" + parallelCompileText + " - Scope: " + scope + " - " + buildParameter + ")";
        }


    }
}
