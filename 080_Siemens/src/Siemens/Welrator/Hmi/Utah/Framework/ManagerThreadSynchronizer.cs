using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The synchronizer of the managers' thread: the thread that initializes it (the main thread).
	/// </summary>
	public static class ManagerThreadSynchronizer
	{
		private static Control marshalingControl;

		/// <summary>The managers' calls go to the calling thread from now on.</summary>
		public static void Initialize()
		{
			if (marshalingControl == null)
			{
				marshalingControl = new Control();
				marshalingControl.CreateControl();
			}
		}

		public static System.ComponentModel.ISynchronizeInvoke Synchronizer
		{
			get { return marshalingControl; }
		}
	}
}
