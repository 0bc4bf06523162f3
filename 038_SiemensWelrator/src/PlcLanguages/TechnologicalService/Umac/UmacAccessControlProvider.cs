/*
 * Maps a command to access-control operation info, which CommandTarget.GetService returns for
 * IAcpMappingProvider requests. The first command object's core object gives the root object,
 * named by its object type's full name followed by its subtype, and the command ID gives the
 * operation.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService.Umac
{
  internal class UmacAccessControlProvider : IAcpMappingProvider
  {
    public UmacAccessControlProvider()
    {
    }

    public IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
    {
      List<AcpOperationInfo> result = new List<AcpOperationInfo>();
      // An empty list results when the command is null, it has no objects, or its first object has
      // no ICoreObject interface. Only the first object is used, so the list holds at most one
      // entry.
      if (command != null && !command.CommandObjects.IsNullOrEmpty())
      {
        AcpRootObject rootObject = GetAcpRootObject(command.CommandObjects[0]);
        if (!rootObject.Equals(AcpRootObject.Empty))
        {
          AcpOperation operation = new AcpOperation(command.CommandID);
          result.Add(new AcpOperationInfo(rootObject, operation));
        }
      }

      return result;
    }

    private AcpRootObject GetAcpRootObject(object acpRootCoreObject)
    {
      ICoreObject coreObject = acpRootCoreObject.GetInterface<ICoreObject>();
      if (coreObject != null)
      {
        return new AcpRootObject(GetObjectType(coreObject));
      }
      return AcpRootObject.Empty;
    }

    private static string GetObjectType(ICoreObject acpRootCoreObject)
    {
      // For example, a type full name A.B with subtype C gives the root name A.B.C.
      return $"{acpRootCoreObject.GetObjectType().FullName}.{acpRootCoreObject.GetSubtype()}";
    }
  }
}
