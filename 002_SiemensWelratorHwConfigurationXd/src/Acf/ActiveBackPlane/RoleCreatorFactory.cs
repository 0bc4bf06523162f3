using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane
{
    /// <summary>
    /// Creates the roles of device items for the slot width calculation: a module role or a rack role, from a
    /// configured device item or from its type.
    /// </summary>
    internal class RoleCreatorFactory : IRoleCreatorFactory
    {
        public T CreateRole<T>(IConfigBase deviceItem)
        {
            if (typeof(T) == typeof(IModuleRole))
            {
                return (T)(object)new ModuleRole(deviceItem);
            }
            if (typeof(T) == typeof(IRackRole))
            {
                return (T)(object)new RackRole(deviceItem);
            }
            throw new NotSupportedException("No role of the type " + typeof(T).Name + ".");
        }

        public T CreateRole<T>(IConfigObjectTypeInfo deviceItem)
        {
            if (typeof(T) == typeof(IModuleRole))
            {
                return (T)(object)new ModuleRole(deviceItem);
            }
            if (typeof(T) == typeof(IRackRole))
            {
                return (T)(object)new RackRole(deviceItem);
            }
            throw new NotSupportedException("No role of the type " + typeof(T).Name + ".");
        }
    }
}
