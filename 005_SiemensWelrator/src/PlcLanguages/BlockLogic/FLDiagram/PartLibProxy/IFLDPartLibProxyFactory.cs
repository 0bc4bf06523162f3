/*
 * Hands out the part library proxy for a given controller target.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy
{
    public interface IFLDPartLibProxyFactory
    {
        IFLDPartLibProxy GetFLDPartLibProxy(VELVOTROInfo controllerTarget);
    }
}
