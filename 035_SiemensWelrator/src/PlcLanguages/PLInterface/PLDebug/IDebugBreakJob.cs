namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

	/// <summary>
	/// There is no code documentation yet.
	/// </summary>
	[PublicUse]
	public interface IDebugBreakJob : IDebugJob
	{
		/// <summary>
		/// Assign a code address to trigger event and mode.
		/// </summary>
		/// <param name="triggerMode"></param>
		/// <param name="triggerEvent"></param>
		/// <param name="codeAddress"></param>
		/// <param name="registerMask"></param>
		void SetCodeAddress(TriggerMode triggerMode, TriggerEvent triggerEvent, IDebugCodeAddress codeAddress, RegisterMask registerMask);

		/// <summary>
		/// Assign a data address to trigger event and mode.
		/// </summary>
		/// <param name="triggerMode"></param>
		/// <param name="triggerAccess"></param>
		/// <param name="dataAddress"></param>
		/// <param name="registerMask"></param>
		void SetDataAddress(TriggerMode triggerMode, TriggerAccess triggerAccess, IDebugDataAddress dataAddress, RegisterMask registerMask);

		/// <summary>
		/// Append a value. The value will be overwritten in the first call of the IDebugBreakData.GetValueList.
		/// </summary>
		/// <param name="dataAddress"></param>
		/// <returns></returns>
		IDebugValue AppendValue(IDebugDataAddress dataAddress);
	}
}
