using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// What the resource generators share: the ids of the global commands and the localizable
	/// values (texts, images) of the resources as they stand in the current language.
	/// </summary>
	public static class GeneratorHelper
	{
		private static readonly ArrayList globalCommandIDs = new ArrayList();
		private static readonly Hashtable currentLocalizableResources = new Hashtable();

		public static ArrayList GlobalCommandIDs
		{
			get { return globalCommandIDs; }
		}

		/// <summary>The localizable values of the resources, by resource id.</summary>
		public static Hashtable CurrentLocalizableResources
		{
			get { return currentLocalizableResources; }
		}
	}
}
