namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// A service of the HMI side that is told when a snap-in of the workbench closes (e.g. the
	/// output window drops the messages that snap-in wrote).
	/// </summary>
	public interface IOEMSimotionSnapInsChanged
	{
		void SnapInClosed(MCOEMWorkbenchLib.IMCOEM_SnapIn snapIn);
	}
}
