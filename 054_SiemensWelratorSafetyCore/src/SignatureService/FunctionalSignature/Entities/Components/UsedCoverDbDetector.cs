/*
 * Lazily finds the failsafe module and the failsafe communication that one operand reaches through
 * a global data block. The first read of any property runs Resolve once and later reads reuse its
 * result. Only global data block member accesses can contribute, and any other access kind
 * resolves to nothing.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
	class UsedCoverDbDetector : IUsedCoverDbDetector, IIOModuleUsage, ICommunicationUsage
	{
		public UsedCoverDbDetector(IIdentDataAccess identDataAccess)
		{
			m_identDataAccess = identDataAccess;
		}

		public void Initialize(IIdentDataAccess identDataAccess)
		{
			m_identDataAccess = identDataAccess;
		}

		public bool UsesFModule
		{
			get
			{
				Resolve();
				// The sets stay null until something is added, so null here means no module was
				// found.
				return m_UsedFModules != null;
			}
		}

		/// <summary>
		/// Returns null, not an empty set, when nothing was found; the same holds for
		/// UsedFCommunications.
		/// </summary>
		public IEnumerable<IFModule> UsedFModules
		{
			get
			{
				Resolve();
				return m_UsedFModules;
			}
		}

		public bool UsesCommunications
		{
			get
			{
				Resolve();
				return m_Communications != null;
			}
		}

		public IEnumerable<IFCommunication> UsedFCommunications
		{
			get
			{
				Resolve();
				return m_Communications;
			}
		}

		/// <summary>
		/// Throws when no access object was given; otherwise it fills the sets and marks the result
		/// as resolved.
		/// </summary>
		private void Resolve()
		{
			if (!m_Resolved)
			{
				if (m_identDataAccess == null)
				{
					throw new FunctionalSignatureException("Access to an uninitialized UsedIoModuleDetector occured.");
				}

				if (m_identDataAccess is IGlobalDbMemberIdentDataAccess)
				{
					IFModule module;
					if ((m_identDataAccess as IGlobalDbMemberIdentDataAccess).TryGetAccessedFPeriphyOverDb(out module))
					{
						Add(module);
					}
					IFCommunication communication;
					if ((m_identDataAccess as IGlobalDbMemberIdentDataAccess).TryGetAccessedFCommunicationOverDb(out communication))
					{
						Add(communication);
					}
				}

				m_Resolved = true;
			}

		}

		void Add(IFCommunication fCommunication)
		{
			if (m_Communications == null)
			{
				m_Communications = new HashSet<IFCommunication>();
			}

			m_Communications.Add(fCommunication);
		}

		void Add(IFModule fModule)
		{
			if (m_UsedFModules == null)
			{
				m_UsedFModules = new HashSet<IFModule>();
			}

			m_UsedFModules.Add(fModule);
		}

		IIdentDataAccess m_identDataAccess;
		// note: this implementation assumes that(!) there is no identDataAccess that combines both components in certain operand. 
		HashSet<IFModule> m_UsedFModules;
		HashSet<IFCommunication> m_Communications;
		bool m_Resolved;
	}
}
