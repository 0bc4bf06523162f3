// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface IVersionObject, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.Library
{
    public interface IVersionObject : ILogicObject
    {
        new ICoreObject CoreObject { get; }

        /// <summary>The library type the version belongs to.</summary>
        ITypeObject GetTypeObject();

        /// <summary>The versions (of other types) this version depends on.</summary>
        System.Collections.Generic.IEnumerable<IVersionObject> GetDependencies();

        /// <summary>The names under which the version's parts refer to its dependencies.</summary>
        DependencyIdentifierCollection DependencyIdentifiers { get; }

        /// <summary>The identity of the version.</summary>
        System.Guid Guid { get; }

        /// <summary>Whether the version is the one its type instantiates by default.</summary>
        bool IsDefaultVersion();

        /// <summary>Whether the version can be instantiated at the target.</summary>
        bool CanInstantiate(Siemens.Automation.Basics.Browsing.IBrowsable target);

        /// <summary>Makes an instance of the version at the target.</summary>
        IInstanceObject Instantiate(Siemens.Automation.Basics.Browsing.IBrowsable target);

        /// <summary>Releases the version (in work to released).</summary>
        void Release();

        /// <summary>Drops the version (one in work).</summary>
        void Discard();
    }
}
