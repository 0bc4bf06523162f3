using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>The predefined selections of tags the tag manager builds.</summary>
	public enum DefaultTagSelectors
	{
		Tags,
		SingleTagSelector,
		FlatTagSelector,
		NoArrayTagsSelector,
		NoMultiplexing,
		ProToolTagSelector,
		DefaultTagSelectorExcludeStructMembers
	}
}
