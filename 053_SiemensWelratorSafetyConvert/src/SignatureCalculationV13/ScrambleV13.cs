namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13
{
	/// <summary>
	/// Algorithm for scrambling state in CRC-32 calculation.
	/// </summary>
	public static class ScrambleV13
	{
		/// <summary>
		/// Const value used for scrambling algorithm.
		/// </summary>
		private const uint SafetyA = 31541;

		/// <summary>
		/// Calculates the scrambled value based on the input parameter.
		/// </summary>
		/// <param name="inVal">The unscrambled value.</param>
		/// <returns>The scrambled value.</returns>
		public static uint Calc(uint inVal)
		{
			// The value is widened to ulong because tVal * SafetyA can exceed 32 bits; with an odd
			// tVal the product is odd, so subtracting 1 gives an even number before the shift.
			ulong tVal = inVal;
			// Thirty-two rounds each shift right once, so the result depends on every input bit.
			for (int i = 0; i < 32; ++i)
			{
				if ((tVal & 1) != 0U)
				{
					tVal = (((tVal * SafetyA) - 1) >> 1) + 0x80000000;
				}
				else
				{
					tVal = tVal >> 1;
				}
			}

			// The truncation keeps only the low 32 bits; the odd branch can push the value above
			// 32 bits.
			return (uint)tVal;
		}
	}
}
