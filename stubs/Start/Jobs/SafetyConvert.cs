// Jobs of the safety convert part (053): the F-convert service, as the framework's project upgrade calls it on each
// cycle of its conversion hooks (through 073's release management), on the open project with its Project root object.
// The start does the framework's part: its convert info gives the version the safety model had in the project and the
// hook cycles passed, and records what the convert asks of it.
extern alias SafetyGroup;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Model;
using Start.Entries;
using Dlcs = SafetyGroup::Siemens.Welrator.Safety.Interface.Dlcs;
using IFConvertService = SafetyGroup::Siemens.Welrator.Safety.Interface.FConvert.IFConvertService;

namespace Start.Jobs
{
    static class SafetyConvert
    {
        [Job("safety-upgrade", "VERSION CYCLE - converts the open project (its root object Project) with the F-convert service, as the framework's upgrade calls it, "
            + "from the safety model version VERSION (e.g. 19.0.0.1) in the hook cycle CYCLE (1 registration, 2 pre-convert, 3 main convert, 4 and on post-convert); "
            + "prints the version the upgrade resolves, what the convert asked of the upgrade and its result")]
        static string Upgrade(string[] args)
        {
            var info = new FrameworkConvertInfo(Version.Parse(args[0]), int.Parse(args[1], CultureInfo.InvariantCulture));
            var persistence = (ICorePersistence)Dlc.Load(Dlcs.CorePersistence);
            if (persistence.RootObjects.GetObject("Project", false) == null)
            {
                ICoreObject project = persistence.ProjectContext.CreateObject(ProjectData.TypeId, null, null);
                ((RootObjectCollection)persistence.RootObjects).Add("Project", project);
            }
            // The resolver the upgrade asks which version the project converts from (053's, internal: reached by name).
            Type resolverType = typeof(IFConvertService).Assembly.GetType("Siemens.Welrator.Safety.Convert.UpgradeController.V14AndAboveVersionResolver", true);
            object resolver = Activator.CreateInstance(resolverType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { persistence }, null);
            object from = resolverType.GetMethod("ResolveUpgradeVersion").Invoke(resolver, new object[] { info });
            info.Asked.Clear();
            // As when the framework opens a project to upgrade it, the service is made anew for the project's controllers as they are now.
            Dlc.Unload(Dlc.Load(Dlcs.FConvertService));
            var service = (IFConvertService)Dlc.Load(Dlcs.FConvertService);
            bool converted = service.Convert(info);
            var lines = new List<string> { $"converts from: {from}" };
            lines.AddRange(info.Asked);
            lines.Add($"Convert: {converted}");
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>The framework's convert info of one hook cycle: the safety model's old version, the cycles passed; what is asked of it is recorded.</summary>
        sealed class FrameworkConvertInfo : IConvertInfo, IConvertStates
        {
            readonly Version m_OldVersion;
            readonly int m_Cycle;

            public FrameworkConvertInfo(Version oldVersion, int cycle)
            {
                m_OldVersion = oldVersion;
                m_Cycle = cycle;
            }

            public List<string> Asked { get; } = new List<string>();

            public void Output(MessageType messageType, MultiLanguageString message) => Asked.Add($"  output {messageType}: {message}");

            public Version GetOldVersion(IObjectTypeInfo objectType)
            {
                Asked.Add($"  old version of {objectType?.Name ?? "(no type)"}: {m_OldVersion}");
                return m_OldVersion;
            }

            public Version GetNewVersion(IObjectTypeInfo objectType) => typeof(FailsafeInfo).Assembly.GetName().Version;

            public IConvertStates GetConvertStates() => this;

            public int GetAlreadyPassedHookCycle(ICoreObject coreObject)
            {
                Asked.Add($"  hook cycles passed: {m_Cycle}");
                return m_Cycle;
            }

            /// <summary>The PLC languages' conversion has not finished in this cycle.</summary>
            public bool IsFinished(string convertState)
            {
                Asked.Add($"  finished {convertState}: False");
                return false;
            }

            public int SetAvailable(string convertState) => 0;

            public void SetFinished(int cookie)
            {
            }
        }
    }
}
