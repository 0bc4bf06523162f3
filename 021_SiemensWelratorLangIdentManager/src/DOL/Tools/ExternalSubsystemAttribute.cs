using System;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Tools
{
    /// <summary>
    /// In order to declare dependencies of an assembly to an external subsystem, the customer defines
    /// "Out of industry"-defined Idents.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal sealed class ExternalSubsystemAttribute : Attribute
    {
        public string ExternalSubsystemName { get; set; }

        public Type[] ExternalTypes { get; set; }

        /// <summary>
        /// The attribute may be applied several times per assembly, once per external subsystem;
        /// the types array is stored as passed, so it can be empty when no types are given.
        /// </summary>
        public ExternalSubsystemAttribute(string externalSubsystemName, params Type[] externalTypes)
        {
            ExternalSubsystemName = externalSubsystemName;
            ExternalTypes = externalTypes;
        }
    }
}
