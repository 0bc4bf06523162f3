// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface ITypeObject, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library
{
    public interface ITypeObject : ILogicObject
    {
        Siemens.Automation.ObjectFrame.ICoreObject CoreObject { get; }

        /// <summary>The type's versions.</summary>
        System.Collections.Generic.IList<IVersionObject> GetVersions();

        /// <summary>The highest version (also one in work).</summary>
        IVersionObject GetMaxVersion();

        /// <summary>The version the type instantiates by default; false when it has none.</summary>
        bool TryGetDefaultVersion(out IVersionObject version);

        /// <summary>Sets the highest version that is not in work; false (version unchanged) when there is none.</summary>
        bool TryGetMaxVersionNotInWork(ref IVersionObject version);

        /// <summary>The identity of the type.</summary>
        System.Guid Guid { get; }

        /// <summary>The namespace the type's name stands in (empty when none).</summary>
        string Namespace { get; }
    }
}
