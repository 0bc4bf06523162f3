/*
 * Returns the functional signature of one failsafe block, but only when the block is valid, up to
 * date and used in the F-program; otherwise it returns 0.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Openness
{
	internal class BlockSignatureExtractor : IBlockSignatureExtractor
	{
		private readonly IFBlock m_FBlock;

		public BlockSignatureExtractor(IFBlock fblock)
		{
			// A null block is rejected here, so GetFunctionalSignature never checks m_FBlock for
			// null.
			m_FBlock = fblock ?? throw new ArgumentNullException(nameof(fblock));
		}

		public ulong GetFunctionalSignature()
		{
			ulong collectiveSignature = 0;

			if (m_FBlock.IsValid && m_FBlock.IsUpToDate && m_FBlock.UsedInFProgram)
			{
				collectiveSignature = m_FBlock.GetSupplement<Siemens.Welrator.Safety.Interface.SignatureService.IBlockSignatureSupplement>().FunctionalSignature.Value;
			}

			return collectiveSignature;
		}
	}
}
