namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using System;
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

	/// <summary>
	/// There's no code documentation yet.
	/// </summary>
	[PublicUse]
	public interface IDebugBreakData : IDisposable
	{
		/// <summary>
		/// Get the program counter value.
		/// </summary>
		/// <param name="codeAddressNumber"></param>
		/// <returns></returns>
		IDebugCodeAddress GetCodeAddress(CodeAddressNumber codeAddressNumber);

		/// <summary>
		/// Initialize a register mask.
		/// </summary>
		/// <returns></returns>
		RegisterMask GetRegisterMask();

		/// <summary>
		/// Get the value of a register.
		/// </summary>
		/// <param name="register"></param>
		/// <returns></returns>
		IDebugValue GetRegister(RegisterMask register);

		/// <summary>
		/// Get a job based on the break job list.
		/// </summary>
		IDebugBreakJob Job
		{
			// Get-only, so break data cannot replace its job. The job is configured through its
			// own SetCodeAddress, SetDataAddress and AppendValue.
			get;
		}

		/// <summary>
		/// Get the value of the job.
		/// </summary>
		/// <param name="replaceValues"></param>
		/// <returns></returns>
		IDebugValueList GetValueList(bool replaceValues);
	}
}
