/*
 * Extension helpers on core objects. One fetches the business logic object from a named factory
 * and casts it to T. The other two go from the parent to its file target's file access service and
 * look up an instance or a type by id, giving null if any step yields null.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.IPI.File.BL;
using Siemens.Welrator.Lang.IPI.Utilities;
using System;

namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    internal static class IpiTargetObjectProxyExtensions
    {
        public static T GetBusinessLogic<T>(this ICoreObject coreObject) => (T)((IBusinessLogicConnector)coreObject).GetBusinessLogic("Siemens.Welrator.Lang.IPI.Target.BL.BusinessLogicObjectFactory");

        public static IIpiObject GetCoPersistenceInstance(this ICoreObject coreObject, Guid id) => coreObject.GetParent()?.GetFileTargetFromDeviceProxy()?.GetIpiFileAccessService()?.GetInstanceById(id);

        public static IIpiObject GetCoPersistenceType(this ICoreObject coreObject, Guid id) => coreObject.GetParent()?.GetFileTargetFromDeviceProxy()?.GetIpiFileAccessService()?.GetTypeById(id);
    }
}
