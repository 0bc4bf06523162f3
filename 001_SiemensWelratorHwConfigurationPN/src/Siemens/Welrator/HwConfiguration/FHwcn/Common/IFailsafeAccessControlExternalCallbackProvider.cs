namespace Siemens.Welrator.HwConfiguration.FHwcn.Common
{
    public interface IFailsafeAccessControlExternalCallbackProvider
    {
        /// <summary>
        /// Raised when a hardware change of an F-relevant object needs the safety access control (073's hardware event
        /// source passes the object on as changed).
        /// </summary>
        event System.EventHandler<FailsafeAccessControlRequiredEventArgs> OnAccessControlRequired;
    }
}
