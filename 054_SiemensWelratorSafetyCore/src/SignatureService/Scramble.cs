/*
 * Mixes the bits of 32-bit signature values in a 64-bit accumulator and returns its low 32 bits.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService
{
    public static class Scramble
    {
        const uint SafetyA = 0x7B35;

        /// <summary>
        /// Runs eight rounds of XOR with the value shifted right by 16, then multiplication by a
        /// fixed factor.
        /// </summary>
        public static uint Calc(uint inVal)
        {
            ulong val = inVal;

            for ( int i = 0; i < ( 128 / 16 ); i++ )
            {
                val = ( val ^ ( val >> 16 ) ) * 2950845;
            }
            return (uint) val;
        }

        /// <summary>
        /// Runs 32 rounds. Odd values are multiplied by SafetyA, reduced by 1, halved and increased
        /// by 0x80000000, and even values are halved. An input of 0 returns 0.
        /// </summary>
        public static uint CalcV13( uint inVal )
        {
            ulong val = inVal;

            for ( int i = 0; i < 32; i++ )
            {
                if ( (val & 1) != 0 )
                {
                    val = ( ( val * SafetyA ) - 1 ) >> 1;
                    val += 0x80000000;
                }
                else
                {
                    val >>= 1;
                }
            }
            return (uint)val;
        }
    }
}
