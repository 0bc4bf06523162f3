/*
 * Marks a class as a logical module, recording a subsystem name, a kind and an optional type of
 * required services; a null or empty name throws ArgumentNullException.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Tools
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage(System.AttributeTargets.Class)]
    sealed internal class LogicalModuleAttribute : Attribute
    {
        public LogicalModuleAttribute(string subsystemName, SubsystemKind kind, Type requiredServicesType = null)
        {
            if (string.IsNullOrEmpty(subsystemName))
                throw new ArgumentNullException("subsystemName");

            this.Name = subsystemName;
            this.Kind = kind;
            // Left null when no required services type is given.
            this.RequiredServicesType = requiredServicesType;
        }

        public string Name { get; }
        public SubsystemKind Kind { get; }
        public Type RequiredServicesType { get; }

    }
}
