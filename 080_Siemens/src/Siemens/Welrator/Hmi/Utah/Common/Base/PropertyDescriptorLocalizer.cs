using System;
using System.Resources;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>The localized names of the properties of a type, from the resources of the type.</summary>
	public class PropertyDescriptorLocalizer
	{
		private readonly ResourceManager resourceManager;

		public PropertyDescriptorLocalizer(Type type)
		{
			this.resourceManager = new ResourceManager(type);
		}

		/// <summary>The string of the name; the name where the resources lack it.</summary>
		public string GetString(string name)
		{
			try
			{
				return this.resourceManager.GetString(name) ?? name;
			}
			catch (MissingManifestResourceException)
			{
				return name;
			}
		}
	}
}
