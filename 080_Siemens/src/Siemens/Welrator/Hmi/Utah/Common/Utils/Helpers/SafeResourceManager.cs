using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers
{
	/// <summary>
	/// The resources of a type, read without failing: a missing string gives its name, a missing
	/// object gives null.
	/// </summary>
	public class SafeResourceManager : IDisposable
	{
		private readonly ResourceManager resourceManager;

		public SafeResourceManager(Type type)
		{
			this.resourceManager = new ComponentResourceManager(type);
		}

		public SafeResourceManager(ResourceManager resourceManager)
		{
			this.resourceManager = resourceManager;
		}

		public SafeResourceManager(SafeResourceManager other)
			: this(other.resourceManager)
		{
		}

		public string GetString(string name)
		{
			string text = null;
			try
			{
				text = this.resourceManager?.GetString(name, CultureInfo.CurrentUICulture);
			}
			catch (MissingManifestResourceException)
			{
			}
			return text ?? name;
		}

		/// <summary>The string of the name; the default text where the resources lack it.</summary>
		public string GetString(string name, string defaultText)
		{
			string text = this.GetString(name);
			return text == name ? defaultText : text;
		}

		public string GetFormatString(string name, params object[] args)
		{
			return string.Format(CultureInfo.CurrentCulture, this.GetString(name), args);
		}

		public object GetObject(string name)
		{
			try
			{
				return this.resourceManager?.GetObject(name, CultureInfo.CurrentUICulture);
			}
			catch (MissingManifestResourceException)
			{
				return null;
			}
		}

		/// <summary>Applies the resources stored for a component under its name.</summary>
		public void ApplyResources(object value, string objectName)
		{
			try
			{
				(this.resourceManager as ComponentResourceManager)?.ApplyResources(value, objectName);
			}
			catch (MissingManifestResourceException)
			{
			}
		}

		public void Dispose()
		{
			this.resourceManager?.ReleaseAllResources();
		}
	}
}
