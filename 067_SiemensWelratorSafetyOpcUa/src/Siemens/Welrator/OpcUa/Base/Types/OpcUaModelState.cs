/*
 * Declares a model state enum whose only value is InstanceRestored.
 */
namespace Siemens.Welrator.OpcUa.Base.Types
{
    public enum OpcUaModelState
    {
        InstanceRestored
    }
}
