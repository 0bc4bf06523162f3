namespace Siemens.Welrator.Safety.Interface.Common
{
	/// <summary>
	/// The muxable function is defined as concatenation of two components (in a structure), e.g.:
	/// CrcOf(XCpu) + 31540 * CrcOf(XCpu)
	/// (identical to GetFirstSignature() and GetSecondSignature()
	/// 
	/// Because multiple functions, that are muxable should use using the same data, they are deflated into two
	/// components, which should use the same data.
	/// To transform these two values back into a single signature, we use the given Calc.
	/// </summary>
	/// <remarks>
	/// Rational behind this calculation is, that "a" and "a^-1" provides better mixing properties than adding.
	/// </remarks>
	public static class Inflate
	{
		/// <summary>
		/// this is an input parameter to create a inverted multiplication
		/// </summary>
		private const uint SafetyA = 0x7B35;

		/// <summary>
		/// used to invert multiplication by SafetyA (= Inverse(A))
		/// </summary>
		private const uint SafetyAInverted = 0xEF203F1D;

		/// <summary>
		/// reincarnates the result of CrcOf(XCpu) + 31540 * CrcOf(XCpu) to CrcOf(XCpu)
		/// </summary>
		public static uint Calc(uint firstPart, uint secondPart)
		{
			// All arithmetic wraps modulo 2^32; SafetyA - 1 is 31540, matching the factor in the
			// summary.
			return ((firstPart + (SafetyA - 1) * secondPart) * SafetyAInverted);
		}
	}
}
