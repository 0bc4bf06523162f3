/*
 * Supplies the factory through which part library proxies are obtained.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy
{
    public interface IPartLibProxyFactoryProvider
    {
        IFLDPartLibProxyFactory GetFactory();
    }
}
