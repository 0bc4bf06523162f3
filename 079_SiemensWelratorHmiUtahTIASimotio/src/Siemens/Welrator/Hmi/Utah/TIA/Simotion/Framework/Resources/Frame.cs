using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion.Framework.Resources
{
	/// <summary>
	/// A frame of the HMI editors that the workbench shows in one of its wrappers; the snap-in hands the
	/// wrapper (an MCOEMWorkbenchLib.IOEMSimotionWrapper) the item text and the tab icon of the frame.
	/// </summary>
	public class Frame : Siemens.Welrator.Hmi.Utah.Framework.Resources.FrameControl
	{
		public Frame(Siemens.Welrator.Hmi.Utah.Framework.Resources.FrameManager frameManager, string resourceName)
			: base(frameManager, resourceName)
		{
		}

		/// <summary>The workbench's wrapper that shows the frame (null while it is shown in none).</summary>
		public object SimotionWrapper { get; set; }
	}
}
