/*
 * Wraps one named value type to give its fully qualified name and to report whether the failsafe
 * program's last compile used it. The set of used names is copied from the CPU when the wrapper is
 * built.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.Interface.SignatureService
{
    public class NvtInterfaceSignatureSupplement : WeakSupplementBase<INamedValueType>,
        INvtSignatureSupplement
    {
        private readonly IFCpu m_FCpu;
        private readonly IReadOnlyList<string> m_UsedNvtsFromLastCompile;

        private NvtInterfaceSignatureSupplement(INamedValueType baseObject, IFCpu fCpu)
            : base(baseObject)
        {
            m_FCpu = fCpu;
            // A snapshot is taken at construction, so later compiles are not seen by this
            // instance. With no CPU the list is empty and UsedInFProgram is always false.
            m_UsedNvtsFromLastCompile = m_FCpu != null
                ? m_FCpu.FailsafeProgram.UsedNvtsFromLastCompile.ToList()
                : new List<string>();
        }

        public static INvtSignatureSupplement Create(INamedValueType nvt, IFCpu fCpu)
        {
            return new NvtInterfaceSignatureSupplement(nvt, fCpu);
        }

        /// <summary>
        /// Matches the exact fully qualified string with the default string equality.
        /// </summary>
        public bool UsedInFProgram => m_UsedNvtsFromLastCompile.Contains(FullyQualifiedName);

        public string FullyQualifiedName
        {
            get
            {
                // Yields Namespace.Name, for example "Lib" and "Colors" give "Lib.Colors". A null
                // or empty namespace yields just the name.
                return !string.IsNullOrEmpty(Object.Namespace)
                    ? $"{Object.Namespace}.{Object.Name}"
                    : Object.Name;
            }
        }
    }

    static class NvtSignatureSupplementExtension
    {
        /// <summary>
        /// Builds the same name string from an INamedValueType directly, without needing a wrapper.
        /// </summary>
        public static string GetFullyQualifiedName(this INamedValueType nvt)
        {
            return !string.IsNullOrEmpty(nvt.Namespace)
                ? $"{nvt.Namespace}.{nvt.Name}"
                : nvt.Name;
        }
    }
}
