namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The cookie that keeps a block's debug ident cache alive (implemented by DebugBlockIdentCacheCookie).
    /// </summary>
    public interface IDebugBlockIdentCacheCookie
    {
        IDebugBlockIdentCache DebugBlockIdentCache { get; }

        int Unregister();

        int CookieValue { get; }

        void Dispose();
    }
}
