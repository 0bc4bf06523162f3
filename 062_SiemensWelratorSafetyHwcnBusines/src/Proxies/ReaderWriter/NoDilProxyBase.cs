namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{
    public class NoDilProxyBase
    {
    }
}
