namespace Siemens.Welrator.HwConfiguration.FHwcn.Common
{
    public interface IFailsafeAccessControlExternalCallbackProvider
    {
    }
}
