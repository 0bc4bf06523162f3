/*
 * Reads four signatures of an F-CPU's safety program. Each getter returns its value only when the
 * CPU is valid and the program has compilation info, and returns 0 otherwise.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Openness
{
	internal class SafetyProgramSignatureExtractor : ISafetyProgramSignatureExtractor
	{
		private readonly Siemens.Welrator.Safety.Interface.FOM.IFCpu m_FCpu;
		/// <summary>
		/// Returned whenever IsSafetyProgramValid is false, so a result of 0 cannot be told apart
		/// from an unavailable signature.
		/// </summary>
		private const ulong DefaultSignatureReturnValue = 0;

		public SafetyProgramSignatureExtractor(Siemens.Welrator.Safety.Interface.FOM.IFCpu plc)
		{
			m_FCpu = plc ?? throw new ArgumentNullException(nameof(plc));
		}

		public ulong GetCollectiveFunctionalSignature()
		{
			if (IsSafetyProgramValid())
			{
				return m_FCpu.FailsafeProgram.OverallSignature;
			}

			return DefaultSignatureReturnValue;
		}

		public ulong GetSoftwareFunctionalSignature()
		{
			if (IsSafetyProgramValid())
			{
				return m_FCpu.FunctionalSoftwareSignatureActual;
			}

			return DefaultSignatureReturnValue;
		}

		public ulong GetHardwareFunctionalSignature()
		{
			if (IsSafetyProgramValid())
			{
				return m_FCpu.FunctionalHardwareSignatureActual;
			}

			return DefaultSignatureReturnValue;
		}

		public ulong GetCommunicationAddressFunctionalSignature()
		{
			if (IsSafetyProgramValid())
			{
				return m_FCpu.CommunicationAddressSignature;
			}

			return DefaultSignatureReturnValue;
		}

		private bool IsSafetyProgramValid()
		{
			// IsValid is tested first, and the && short-circuits, so FailsafeProgram is never read
			// on an invalid CPU.
			return m_FCpu.IsValid && m_FCpu.FailsafeProgram.HasCompilationInfo;
		}

	}
}
