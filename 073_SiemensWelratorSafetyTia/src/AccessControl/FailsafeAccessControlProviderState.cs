/*
 * Holds the shared access-control state for one transaction: the per-PLC manager objects keyed by
 * string, the PLC IDs modified during the transaction, and those whose access was already decided.
 * It also tracks the highest access right seen, whether any PLC was denied, and the last
 * transaction id. RegisterNeedsPwRequest fills the modified set and SetLastTransactionAccessRight
 * fills the decided set. PlcsNeedsPwRequest yields their difference, and TransactionIdentifier
 * joins them into a string. ResetTransaction clears everything, and OnPreDetach disposes every
 * stored manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ObjectIdAddress;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.SafetyAdvancedConversion;
using Siemens.Welrator.Safety.Tia.Common.Interfaces;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
	internal class FailsafeAccessControlProviderState : AbstractDlc, IFailsafeAccessControlProviderState
	{
		private FailsafeAccessControlProviderState()
		{
			// Field initializers run before this body, so the sets already exist when
			// ResetTransaction clears them and sets the right to Read.
			ResetTransaction();
		}

		// True, if for at least on PLC the access was denied in the current transaction; false otherwise
		private bool m_AtLeastOnePlcAccessDenied = false;

		/// <summary>
		/// Only raised by SetLastTransactionAccessRight and set back to Read by either reset
		/// method, so within one transaction it never decreases.
		/// </summary>
		public AccessRight LastTransactionAccessRight { get; private set; }

		private readonly IDictionary<string, IFailsafeAccessControlProviderPlcManager> m_PlcManagers = new Dictionary<string, IFailsafeAccessControlProviderPlcManager>();

		#region Failsafe access control data container handling

		public bool ContainsPlc(string key)
		{
			return m_PlcManagers.ContainsKey(key);
		}

		public void AddPlc(string key, IFailsafeAccessControlProviderPlcManager failsafeAccessControlProviderPlcManager)
		{
			// Dictionary.Add throws ArgumentException on a duplicate key, so callers are expected
			// to check ContainsPlc first.
			m_PlcManagers.Add(key, failsafeAccessControlProviderPlcManager);
		}

		public void RemovePlc(string key)
		{
			// Removing a missing key is a no-op. The removed manager is not disposed by this call.
			m_PlcManagers.Remove(key);
		}

		public bool TryGetPlc(string key, out IFailsafeAccessControlProviderPlcManager failsafeAccessControlProviderPlcManager)
		{
			return m_PlcManagers.TryGetValue(key, out failsafeAccessControlProviderPlcManager);
		}

		#endregion

		/// <summary>
		/// Identifier of the last transaction.
		/// </summary>
		private string m_LastTransactionId = string.Empty;

		/// <summary>
		/// IDs of plcs that where requested in the current transaction.
		/// </summary>
		private readonly HashSet<string> m_PlcsExplicitlyRequestedInCurrentTransaction = new HashSet<string>();

		/// <summary>
		/// IDs of plcs that where modified in the current transaction.
		/// </summary>
		private readonly HashSet<string> m_PlcsModifiedInCurrentTransaction = new HashSet<string>();

		/// <summary>
		/// Stays true for a PLC until SetLastTransactionAccessRight records it in the current
		/// transaction.
		/// </summary>
		public bool IsTransactionAuthorizationNeeded(string cpuIdentifier)
		{
			return !m_PlcsExplicitlyRequestedInCurrentTransaction.Contains(cpuIdentifier);
		}

		public string TransactionIdentifier
		{
			get
			{
				// Example: modified {"A","B"} and last id "C" gives "Safety#A,B,C", in HashSet
				// order. If the last id is already in the set it appears once. With both empty,
				// the result is an empty string.
				if (m_PlcsModifiedInCurrentTransaction.Any() || !string.IsNullOrEmpty(m_LastTransactionId))
				{
					var identifier = new HashSet<string>(m_PlcsModifiedInCurrentTransaction);
					if (!string.IsNullOrEmpty(m_LastTransactionId))
					{
						identifier.Add(m_LastTransactionId);
					}
					return "Safety#" + string.Join(",", identifier);
				}

				return string.Empty;
			}
		}

		public void RegisterNeedsPwRequest(string cpuIdentifier)
		{
			// HashSet ignores a repeated identifier, so registering twice has no extra effect.
			m_PlcsModifiedInCurrentTransaction.Add(cpuIdentifier);
		}

		public IEnumerable<string> PlcsNeedsPwRequest
		{
			get
			{
				// Once any PLC was denied in this transaction, no password requests are offered
				// for the rest.
				if (m_AtLeastOnePlcAccessDenied)
				{
					return Enumerable.Empty<string>();
				}

				// Deferred query over the live sets: enumerating later reflects changes made after
				// this getter returned.
				return m_PlcsModifiedInCurrentTransaction.Where(t => !m_PlcsExplicitlyRequestedInCurrentTransaction.Contains(t));
			}
		}

		public void SetLastTransactionAccessRight(string cpuIdentifier, AccessRight accessRight)
		{
			// Compares enum values, so only a right that compares greater replaces the stored one.
			if ( LastTransactionAccessRight < accessRight )
			{
				LastTransactionAccessRight = accessRight;
			}
			m_PlcsExplicitlyRequestedInCurrentTransaction.Add(cpuIdentifier);

			// Sticky: a later grant in the same transaction does not clear the denial flag.
			m_AtLeastOnePlcAccessDenied = m_AtLeastOnePlcAccessDenied || ( accessRight == AccessRight.NoAccess);
		}

		public void ResetLastOpennessMultiCommandAccessRight()
		{
			// Unlike ResetTransaction, this keeps the modified set and the last transaction id.
			LastTransactionAccessRight = AccessRight.Read;
			m_PlcsExplicitlyRequestedInCurrentTransaction.Clear();
			m_AtLeastOnePlcAccessDenied = false;
		}

		public void ResetTransaction()
		{
			LastTransactionAccessRight = AccessRight.Read;
			m_LastTransactionId = string.Empty;
			m_PlcsModifiedInCurrentTransaction.Clear();
			m_PlcsExplicitlyRequestedInCurrentTransaction.Clear();
			m_AtLeastOnePlcAccessDenied = false;
		}

		public void SetTransactionIdentifier(string cpuIdentifier)
		{
			// Null is stored as "", which TransactionIdentifier treats as no last id.
			m_LastTransactionId = cpuIdentifier ?? "";
		}

		protected override void OnPostAttach()
		{
		}

		protected override void OnPreDetach()
		{
			// Disposes every manager still in the dictionary when the DLC is detached.
			foreach (var fFailsafeAccessControlProviderPlcManager in m_PlcManagers.Values)
			{
				fFailsafeAccessControlProviderPlcManager.Dispose();
			}
		}
	}
}
