namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	///     Provides central R1 ring consistency check.
	/// </summary>
	public interface IR1CentralRingChecker
	{
		/// <summary>
		///     Checks the ring for consistency.
		/// </summary>
		/// <param name="mrpDto">The mrp dto.</param>
		bool IsConsistent(IMrpDto mrpDto);
	}
}
