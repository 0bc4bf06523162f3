// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface IInstanceObject, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library
{
    public interface IInstanceObject : ILogicObject
    {
        /// <summary>The instances that depend on this one.</summary>
        System.Collections.Generic.IEnumerable<IInstanceObject> GetDependents();

        /// <summary>The instances this one depends on.</summary>
        System.Collections.Generic.IEnumerable<IInstanceObject> GetDependencies();
    }
}
