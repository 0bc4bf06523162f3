/*
 * Marks an interface with a Type, which the constructor stores in the read-only
 * ModuleStaticBoundaryType property; the attribute can target only interfaces and is excluded from
 * code coverage.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Tools
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Microsoft.Performance", "CA1813", Justification = "Set as sealed allow us to skip virtual method invocation, performance improvement.")]
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Interface)]
    internal sealed class BoundaryInterfaceAttribute : Attribute
    {
        public BoundaryInterfaceAttribute(Type type)
        {
            this.ModuleStaticBoundaryType = type;
        }

        public Type ModuleStaticBoundaryType { get; }
    }
}
