/*
 * Finds structured tag access idents that have at least one access object and also a non-empty
 * name, logs them if asked, and on repair clears their names. Check rebuilds the shared list
 * m_IdentsWithWrongName on every call through InitializeMembers and CheckStructuredTagAccessName.
 * Repair first runs Check without logging to fill that list, and the rename and the repair logging
 * both read it afterwards. Repair returns true both when nothing needed changing and after
 * renaming.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
	internal class CheckRepairInvalidIdentNameInStruturedTagAccess
	{
		private readonly IIdentManager m_IdentManager;
		private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;
		/// <summary>
		/// Holds only the results of the most recent Check, because InitializeMembers clears it
		/// before each scan.
		/// </summary>
		private readonly IList<IStructuredTagAccess> m_IdentsWithWrongName;

		public CheckRepairInvalidIdentNameInStruturedTagAccess(IIdentManager identManager, IIdentManagerConsistencyLogger consistencyLogger)
		{
			m_IdentManager = identManager;
			m_ConsistencyLogger = consistencyLogger;
			m_IdentsWithWrongName = new List<IStructuredTagAccess>();
		}

		public bool Check(bool logErrors = true)
		{
			InitializeMembers();
			if (logErrors)
			{
				LogErrors();
			}

			return FoundNoInvalidStructuredTagAccess();
		}

		public bool Repair()
		{
			// A silent Check fills the list that the steps below use, and when it is empty no
			// transaction is opened at all.
			if (Check(false))
			{
				return true;
			}

			// The names are changed while the transaction returned by OpenTransaction is in scope,
			// and it is disposed when the block ends.
			using (var identManagerExternal = ((IIdentManagerExternal)m_IdentManager).OpenTransaction())
			{
				ModifyIdentNameOfErroneousIdents();
			}

			// Success is logged per ident from the same list after the transaction block has
			// ended.
			LogRepair();
			return true;
		}

		private void ModifyIdentNameOfErroneousIdents()
		{
			// The cast to the concrete StructuredTagAccess is what allows Name to be assigned
			// here; Cast throws InvalidCastException for an element of another type.
			foreach (StructuredTagAccess errorousIdent in m_IdentsWithWrongName.Cast<StructuredTagAccess>())
			{
				ModifyIdentNameOfErroneousIdent(errorousIdent);
			}
		}

		private void ModifyIdentNameOfErroneousIdent(StructuredTagAccess ident)
		{
			// With an empty name, IdentContainsWrongIdentName returns false for this ident on any
			// later Check.
			ident.Name = string.Empty;
		}

		private bool FoundNoInvalidStructuredTagAccess()
		{
			return !m_IdentsWithWrongName.Any();
		}

		private void InitializeMembers()
		{
			// Clearing first keeps repeated Check calls from adding the same ident twice.
			m_IdentsWithWrongName.Clear();
			foreach (IStructuredTagAccess structuredTagIdent in ((IIdentManagerExternal)m_IdentManager).GetIdentsByType(typeof(IStructuredTagAccess), false, IdentSearchMode.IdentManager).Cast<IStructuredTagAccess>())
			{
				CheckStructuredTagAccessName(structuredTagIdent);
			}
		}

		private void CheckStructuredTagAccessName(IStructuredTagAccess structuredTagIdent)
		{
			if (IdentContainsWrongIdentName(structuredTagIdent))
			{
				SaveErroneousStructuredTagAccess(structuredTagIdent);
			}
		}

		private void SaveErroneousStructuredTagAccess(IStructuredTagAccess structuredTagIdent)
		{
			m_IdentsWithWrongName.Add(structuredTagIdent);
		}

		private bool IdentContainsWrongIdentName(IStructuredTagAccess structuredTagIdent)
		{
			// Example: an ident with two access objects and name "a" is wrong, while one with no
			// access objects, or with access objects and a null or empty name, passes.
			return structuredTagIdent.AccessObjects.Count() > 0 &&
			                   !string.IsNullOrEmpty(structuredTagIdent.Name);
		}

		private void LogErrors()
		{
			foreach (IStructuredTagAccess errorousIdent in m_IdentsWithWrongName)
			{
				LogError(errorousIdent);
			}
		}

		private void LogError(IStructuredTagAccess ident)
		{
			m_ConsistencyLogger.LogCheckError_StructuredTagAccessWithWrongIdentName(ident);
		}

		private void LogRepair()
		{
			foreach (IStructuredTagAccess errorousIdent in m_IdentsWithWrongName)
			{
				LogRepair(errorousIdent);
			}
		}

		private void LogRepair(IStructuredTagAccess ident)
		{
			m_ConsistencyLogger.LogRepairSuccess_StructuredTagAccessWithWrongIdentName(ident);
		}
	}
}
