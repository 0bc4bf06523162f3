namespace Siemens.Welrator.HwConfiguration.Basics.SystemData
{
    /// <summary>Whether the cache held an entry.</summary>
    public enum CacheAccessCode
    {
        Found,
        NotFound
    }
}
