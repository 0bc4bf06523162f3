namespace Siemens.Welrator.HwConfiguration.Basics.SystemData
{
    /// <summary>How long an entry of the cache service lives.</summary>
    public enum CacheScope
    {
        /// <summary>Until the configuration changes.</summary>
        PerConfig,

        /// <summary>Until the session ends.</summary>
        Session,

        /// <summary>As long as the working context.</summary>
        WorkingContext
    }
}
