/*
 * Answers UMAC queries for a project working context by forwarding them to an authorization
 * service, and passes protection-state event subscriptions on to an eventing service. Both
 * services are given to the constructor and must not be null. Read-only mode is the only value
 * worked out here rather than forwarded: it is on just when the project is protected and the user
 * lacks the safety right.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;

namespace Siemens.Welrator.Safety.UI.AccessControl.UMAC
{
	internal class SafetyUmacUIService : ISafetyUmacUI, ISafetyUmacEventing, ISafetyUmac, ISafetyUmacPLC
	{
		private readonly ISafetyUmacAuthorization m_SafetyUmacAuthorization;

		private readonly ISafetyUmacEventing m_SafetyUmacEventing;

		public bool IsProjectProtected => m_SafetyUmacAuthorization.IsProjectProtected;

		/// <summary>
		/// Example: a protected project with HasUserSafetyRight false gives true. An unprotected
		/// project gives false without the right ever being queried.
		/// </summary>
		public bool IsUmacReadOnlyActive
		{
			get
			{
				if (m_SafetyUmacAuthorization.IsProjectProtected)
				{
					return !m_SafetyUmacAuthorization.HasUserSafetyRight();
				}
				return false;
			}
		}

		internal SafetyUmacUIService(ISafetyUmacAuthorization safetyUmacAuthorization, ISafetyUmacEventing safetyUmacEventing)
		{
			m_SafetyUmacAuthorization = safetyUmacAuthorization ?? throw new System.ArgumentNullException("safetyUmacAuthorization");
			m_SafetyUmacEventing = safetyUmacEventing ?? throw new System.ArgumentNullException("safetyUmacEventing");
		}

		/// <summary>
		/// Always true, because the event is forwarded here rather than rejected as in
		/// SafetyUmacUINoProjectScopeService.
		/// </summary>
		public bool IsUseableInCurrentWorkingContext()
		{
			return true;
		}

		/// <summary>
		/// Handlers are attached to the wrapped eventing service itself, so that service raises
		/// them, and removal needs the same delegate that was added.
		/// </summary>
		public event System.EventHandler<UmacProtectionStateChangedEventArgs> UmacProtectionStateChanged
		{
			add
			{
				m_SafetyUmacEventing.UmacProtectionStateChanged += value;
			}
			remove
			{
				m_SafetyUmacEventing.UmacProtectionStateChanged -= value;
			}
		}

		public bool IsUmacAtPlcSupported(IUnspecificCpu cpu)
		{
			return m_SafetyUmacAuthorization.IsUmacAtPlcSupported(cpu);
		}

		public UmacMode GetUmacMode(IUnspecificCpu cpu)
		{
			return m_SafetyUmacAuthorization.GetUmacMode(cpu);
		}
	}
}
