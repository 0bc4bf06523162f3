/*
 * Wraps one manifest resource of an assembly by name. Open returns a fresh stream each time, and
 * the debugger shows the type and Name.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Siemens.Welrator.Safety.Interface.Extensions;

namespace Siemens.Welrator.Safety.Flx.Parsing
{
    [DebuggerDisplay("{DebugString(),nq}")]
    public class ResourceFile : IResourceFile
    {
        private readonly Assembly m_HostingAssembly;

        public ResourceFile(string name, Assembly hostingAssembly)
        {
            // Both arguments are required; either null throws ArgumentNullException, and an empty
            // name is accepted.
            m_HostingAssembly = hostingAssembly ?? throw new ArgumentNullException(nameof(hostingAssembly));
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public Stream Open()
        {
            // GetManifestResourceStream returns null for an unknown name. The caller owns, and
            // must dispose, the stream it gets.
            return m_HostingAssembly.GetManifestResourceStream(Name);
        }

        public string Name { get; }

        protected virtual string DebugString() => GetType().GetCompactName() + " Name=" + this.Name;
    }
}
