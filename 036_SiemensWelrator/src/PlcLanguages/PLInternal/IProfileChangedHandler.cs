using Siemens.Welrator.Lang.PlcLibrary.DOLInternal;

namespace Siemens.Welrator.PlcLanguages.PLInternal
{
    /// <summary>
    /// Notifies for the event 'Update library' after the changing of the CPU.
    /// </summary>
	public interface IProfileChangedHandler
	{
		/// <summary>
        /// Informs the subscribers about the changing of the CPU.
		/// </summary>
        void OnProfileChanged(VelvoTroLibTargetAccessInternal targetAccess);
	}
}
