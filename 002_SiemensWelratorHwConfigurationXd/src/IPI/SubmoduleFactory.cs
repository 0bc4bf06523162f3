/*
 * Maps a node type to its interface submodule handler, passing the module key, parent module and
 * submodule data straight into the handler's constructor.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI
{
    internal static class SubmoduleFactory
    {
        internal static IHardwareModule CreateInstance(object nodeType, string moduleKey, IConfigObject parentModule, IList<IDictionary<string, object>> interfaceSubmodulesData)
        {
            IHardwareModule interfaceHandler = null;
            // The boxed nodeType is unboxed to int, so it must hold an int or an int-based enum
            // value; null or any other type throws.
            switch ((int)nodeType)
            {
                case (int) NodeType.Mpi:
                    interfaceHandler = new MpiInterfaceModuleHandler(moduleKey, parentModule, interfaceSubmodulesData);
                    break;
                case (int) NodeType.Dp:
                    interfaceHandler = new ProfibusInterfaceModuleHandler(moduleKey, parentModule, interfaceSubmodulesData);
                    break;
                case (int) NodeType.Ie:
                    interfaceHandler = new ProfinetInterfaceModuleHandler(moduleKey, parentModule, interfaceSubmodulesData);
                    break;
            }
            // An unmatched node type returns null.
            return interfaceHandler;
        }
    }
}
