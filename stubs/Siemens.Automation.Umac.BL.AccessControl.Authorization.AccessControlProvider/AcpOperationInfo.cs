// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider.AcpOperationInfo:
// an operation on a root object that access control checks.
using Siemens.Automation.CommonServices.AccessControl;
namespace Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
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
