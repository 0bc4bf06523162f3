// Stands in for the framework's DLC manager where it hands a DLC of a plain class (one that carries a DlcServiceId and takes
// its services by constructor, no IDlc: 072's SafetyTelemetry, 050's SafetyCompileWorkflowAddIn) to a caller that asks for an
// IDlc: the class's instance inside a DLC of the project's context that gives it as a service (IServiceProvider), as the
// program reads it (064's service container asks such a DLC for the service it registered; 050's compile factory casts the
// load to IServiceProvider). One such DLC per instance.
using System;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics;

namespace Start.Entries
{
    public static partial class Dlc
    {
        static readonly ConditionalWeakTable<object, NetDlc> s_NetDlcs = new ConditionalWeakTable<object, NetDlc>();

        /// <summary>The DLC of a loaded class of the parts that is no IDlc itself; null for one of the stand-ins (the framework's
        /// own DLCs) and for nothing loaded.</summary>
        static IDlc OfPlainClass(object loaded)
        {
            return loaded == null || !Host.Parts.Contains(loaded.GetType().Assembly) ? null : s_NetDlcs.GetValue(loaded, l => new NetDlc(l));
        }

        sealed class NetDlc : IDlc, IServiceProvider
        {
            readonly object m_Instance;

            public NetDlc(object instance)
            {
                m_Instance = instance;
            }

            public IWorkingContext WorkingContext => Dlc.WorkingContext;

            public string ClassName => m_Instance.GetType().FullName;

            public PreDetachResults CanUnload => PreDetachResults.Allow;

            public object GetService(Type serviceType) => serviceType != null && serviceType.IsInstanceOfType(m_Instance) ? m_Instance : null;

            public bool Attach(IWorkingContext workingContext) => workingContext != null;

            public void PostAttach()
            {
            }

            public void PreDetach()
            {
            }

            public void Detach()
            {
            }

            public IDlc Clone(IWorkingContext workingContext) => this;
        }
    }
}
