using System;
namespace Siemens.Welrator.Lang.Infrastructure.ComponentContracts
{
    /// <summary>
    /// Attribute indicating the version of the PublicAPI of an assembly.
    /// This is used in the case RoutingHooks and only if NOT ALL depending artifacts
    /// have a corresponding version indication.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    [PublicUse]
    // @tag=attribute.AssemblyPublicAPIVersion.doc; Attribute indicating the version of the PublicAPI of an assembly
    public class AssemblyPublicAPIVersion : System.Attribute
    {
        /// <summary>
        /// The version text is stored as given, with no null check or format check, and no public
        /// member exposes it.
        /// </summary>
        readonly string m_Version;
        public AssemblyPublicAPIVersion(string txt)
        {
            m_Version = txt;
        }
    }
}
