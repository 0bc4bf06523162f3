/*
 * Pairs an instance name with its type name. The check that uses it groups on both and passes them
 * as warning arguments.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection
{
    internal class MissingInstanceReference
    {
        public MissingInstanceReference(string instanceName, string typeName)
        {
            InstanceName = instanceName;
            TypeName = typeName;
        }

        public string InstanceName { get; }

        public string TypeName { get; }
    }
}
