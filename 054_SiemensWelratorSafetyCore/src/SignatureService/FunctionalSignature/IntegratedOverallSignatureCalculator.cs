using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
	internal class IntegratedOverallSignatureCalculator
	{
		// ### FS = Sum(FS-Signatur + factor * PL-Signatur)
		//
		// Faktor fs_plain: 5
		// Faktor fs_coded: 11
		// Faktor ss plain: 17
		// Faktor ss coded: 2^32 - 17
		// Modul: 2^32
		//
		// programSignature: Überbegriff für die verschiedenen FunctionalSignatures eines Programmteils.
		// Einer "Sorte" wie z.B. fs_coded, ss_plain, ...
		// 
		// FS = ((factor fs_plain * fs_plain) + (factor fs_coded * fs_coded)) / 16
		//      + (factor ss plain * ss plain) + (factor ss coded * ss coded) % Modul
		// ##
		private const ulong FactorFSPlain = 5UL;
		private const ulong FactorFSCoded = 11UL;
		private const ulong FactorSSPlain = 17UL;
		/// <summary>
		/// 2^32 is exact as a double, so the cast gives 4294967296.
		/// </summary>
		private static readonly ulong s_Module = (ulong)Math.Pow(2, 32);
		/// <summary>
		/// Multiplying by 2^32 - 17 is, modulo 2^32, the same as subtracting 17 times the value.
		/// </summary>
		private static readonly ulong s_FactorSSCoded = s_Module - 17;

        /// <summary>
        /// All products are in ulong; each factor times a uint stays below 2^64, but the sum of the
        /// four terms is reduced only by the final modulo, so ulong wrap-around of the sum also
        /// works modulo 2^32. The division by 16 applies to the functional part only.
        /// </summary>
        public uint Calculate(IFCpu cpu, IFunctionalSignaturesData<uint> functionalSignaturesData)
		{
			return (uint) (
				((FactorFSPlain * functionalSignaturesData.OverallFunctionalSignature + FactorFSCoded * cpu.FailsafeProgram.OverallSignature) / 16UL
                + FactorSSPlain * functionalSignaturesData.OverallSystemSignature + s_FactorSSCoded * cpu.FailsafeProgram.OverallSystemSignature) % s_Module);
		}
	}
}
