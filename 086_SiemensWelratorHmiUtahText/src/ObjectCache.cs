namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Defines the caching behaveiour for TextObjects.
	/// </summary>
	public enum ObjectCache
	{
		// Use default caching mechanism. This mode should be equal to the default setting when having no ObjectCache defined.
		ObjectCacheDefault,

		// Force cache disabled. The system behaviour is just what we expect if we call the object query methods.
		ObjectCacheDisabled,

		// Force cache enabled. The system behaviour is just what we expect if we call the object query methods.
		//  Calling the object query methods the internal state of the object is actualized.
		ObjectCacheEnabled,
		AllManagerQueries,
		CacheNewInternalQueries
	};
}
