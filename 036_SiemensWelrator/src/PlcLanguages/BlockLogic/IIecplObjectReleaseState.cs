namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
    /// Access The Current Release Count of a <see cref="IIECPLObject"/>.
	/// </summary>
    public interface IIecplObjectReleaseState
	{
		/// <summary>
		/// Gets the current release count. 
		/// </summary>
		int GetCurrentReleaseCount();
	}
}
