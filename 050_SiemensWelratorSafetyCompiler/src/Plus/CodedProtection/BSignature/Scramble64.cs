/*
 * Mixes a 64-bit value in eight rounds, each folding the upper half into the lower with XOR and
 * then multiplying by a fixed odd constant modulo 2^64.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
	public class Scramble64 : IScramble64
	{
		public ulong Scramble(ulong sigcrc)
		{
			ulong scrambled = sigcrc;
			for (int i = 0; i < 8; i++)
			{
				scrambled = (scrambled ^ (scrambled >> 32)) * 7879097841454495881uL;
			}
			return scrambled;
		}
	}
}
