using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// The wizard that makes the screens of the motion controller's technology objects from the
	/// screen module types of the axes library. It asks the workbench for the technology objects of
	/// the controller; the workbench's object server is not here, so running it ends in a
	/// NotSupportedException, which the screen module handler reports as a failed screen creation.
	/// </summary>
	public class WizardStart
	{
		private readonly IOEMSimotion simotion;

		public WizardStart(IOEMSimotion simotion)
		{
			this.simotion = simotion;
		}

		public void DoRun()
		{
			throw new NotSupportedException("The workbench's object server is not here.");
		}
	}
}
