// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl.AcpOperationInfo:
// an operation on a root object that access control checks.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public class AcpOperationInfo
    {
        public AcpOperationInfo(AcpRootObject rootObject, AcpOperation operation)
        {
            RootObject = rootObject;
            Operation = operation;
        }

        public AcpRootObject RootObject { get; }
        public AcpOperation Operation { get; }

        public override string ToString() => RootObject + "." + Operation;
    }
}
