using System.Resources;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The resources (texts and images) of the program's main window, set up once before the first
	/// main window is built.
	/// </summary>
	public static class NortaVelResourceManager
	{
		private static readonly object syncRoot = new object();

		public static ResourceManager Resources { get; private set; }

		public static void Initialize()
		{
			lock (syncRoot)
			{
				if (Resources == null)
				{
					Resources = new ResourceManager(typeof(WorkbenchFrame));
				}
			}
		}
	}
}
