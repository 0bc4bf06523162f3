using System;

namespace Siemens.Welrator.Hmi.Utah.Modules.ScreenModules
{
	/// <summary>An attribute an extender offers for screen module types: its name and the name the user sees.</summary>
	public class ScreenModuleExtenderEntry
	{
		public ScreenModuleExtenderEntry(IScreenModuleExtender extender, string name, string displayName)
		{
			Extender = extender;
			Name = name;
			DisplayName = displayName;
		}

		public IScreenModuleExtender Extender { get; }

		public string Name { get; }

		public string DisplayName { get; }
	}
}
