using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using AccessPath = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessPath;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
	/// <summary> Repairs interface accesses of type library elements which ident path is wrong. </summary>
	internal class CheckRepairInterfaceAccessesOfTypeLibrary
	{
		private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;
		private readonly IIdentManager m_IdentManager;
		private IMemberDataView m_View;
		private readonly IList<IInterfaceAccess> m_InterfaceAccessesToRepair = new List<IInterfaceAccess>();

		public CheckRepairInterfaceAccessesOfTypeLibrary(IIdentManager identManager, IIdentManagerConsistencyLogger consistencyLogger)
		{
			m_IdentManager = identManager;
			m_ConsistencyLogger = consistencyLogger;
		}

		private IMemberDataView View
		{
			// The view is created lazily once for the context object and then reused by every
			// IgnoreReturnMember call on this instance.
			get { return m_View ?? (m_View = GetMemberDataView(m_IdentManager.ExternalContext.ContextObject)); }
		}

		/// <summary>
		/// In check mode, mismatches are only logged. In repair mode they are collected without
		/// logging and then rewritten.
		/// </summary>
		public bool Do(bool repair)
		{
			if (!repair)
				return Check();

			return Repair();
		}

		private bool Repair()
		{
			using (m_IdentManager.Register(IdentManagerRegisterMode.Force))
			{
				// This pass runs with logging off and only fills m_InterfaceAccessesToRepair. Its
				// result stays in retVal, so Repair returns false whenever the check found a
				// mismatch, even if every rewrite succeeds.
				bool retVal = Check(false);

				// All ID path rewrites happen inside one transaction opened after the collection
				// pass, so the check never sees partly repaired idents.
				using (m_IdentManager.OpenTransaction())
					retVal &= RepairInterfaceAccesses();

				return retVal;
			}
		}

		private bool RepairInterfaceAccesses()
		{
			bool retVal = true;

			foreach (IInterfaceAccess interfaceAccess in m_InterfaceAccessesToRepair)
				retVal &= RepairLibraryType(interfaceAccess);

			return retVal;
		}

		private bool Check(bool logCheckErrors = true)
		{
			// make sure it only runs in problem/monitor context
			if ((m_IdentManager.WorkingContext.WorkingContextEnvironment != WorkingContextEnvironment.ProblemContext)
				&& (m_IdentManager.WorkingContext.WorkingContextEnvironment != WorkingContextEnvironment.ForceMonitoring))
				return true;

			IIdentManagerContext context = m_IdentManager.ExternalContext;
			// Make sure that MasterCopies are excluded in all cases. Currently, there is no API to recognize
			// MasterCopy blocks as such. Therefore, this recognition is currently functionality based.
			if (context.ContextObject_IsABlock && context.ContextObject.IsInsideMasterCopies())
				return true;

			using (m_IdentManager.Register(IdentManagerRegisterMode.Force))
				return CheckInterfaceAccesses(logCheckErrors);
		}

		private bool CheckInterfaceAccesses(bool logCheckError)
		{
			// The non-short-circuit & keeps visiting every access after the first failure, so each
			// mismatch is logged and collected.
			return m_IdentManager.GetIdentsByType(typeof(IInterfaceAccess), true).Cast<IInterfaceAccess>()
									.Aggregate(true, (current, interfaceAccess) =>
												current & IsIdPathOfInterfaceAccessStillValid(interfaceAccess, logCheckError));
		}

		private bool IsIdPathOfInterfaceAccessStillValid(IInterfaceAccess interfaceAccess, bool logCheckError)
		{
			// deleted and temporary idents are not relevant. We only need to analyze post import idents
			if (!IsIdentStateValid(interfaceAccess))
				return true;

			// Check if name of referenced variable has changed (absolute interface access).
			// This is not the job of this check to repair this.
			// This is the job of "GenericBlockManager.Update_Asynchronous()" to repair this.
			// Reason: The variable does still exist in the data structure. Since we are in the
			// context of a import transaction it is not allowed to change the data structure.
			// This would create a broken data structure until aborting the import transaction.
			// Therefore, this check only detects and repairs disappeared variables.
			// Do NOT use "IsConnectionValid()" here! In this case regular, first level EFC
			// interface accesses are automatically repaired by "IsConnectionValid()" without
			// having added them to the repair list. Therefore, interface accesses to Global EFC
			// variables repair is not done with "RepairLibraryType()". It it done in steps later.
			// Expert note: conceptually, "IsConnectionValid()" should be repaired automatically
			// within the context of "InterfaceAccess.IsAbsoluteAccess == true". This is not done
			// because it would create problems with remote project compare. In this context the
			// library is not signaled. Therefore, the "IsConnectionValid()" property would
			// not be able to the repair upon remote project compare. Instead, listeners would
			// evtalin invalid object without being informed about the repair.
			if (IsAbsoluteAccess(interfaceAccess))
				return true;

			// interface accesses into the return section are not checked
			if (interfaceAccess.Section == Section.Return)
				return true;

			// In case the type library has a new return variable added, older versions treated this
			// interface access checking as wrong and applied the fix.
			// This fix is not needed anymore because of the corresponding
			// fix in 'AccessObjectExtension.GetMemberByName()'.
			if (IgnoreReturnMember(interfaceAccess) || !DetectNameChange(interfaceAccess))
				return true;

			// A mismatch whose variable cannot be found by name still makes the result false, but
			// it is neither logged nor queued for repair.
			if (CanGetMemberByName(interfaceAccess))
			{
				if (logCheckError)
					m_ConsistencyLogger.LogCheckError_InterfaceAccessOfTypeLibraryWithWrongIdPath(interfaceAccess.RefId, GetIdPathString(interfaceAccess.IdPath), interfaceAccess.Display());

				m_InterfaceAccessesToRepair.Add(interfaceAccess);
			}

			// Reached only when the access points into a member whose names differ from the stored
			// access objects.
			return false;
		}

        private bool IgnoreReturnMember(IInterfaceAccess interfaceAccess)
        {
            // don't support toplevel instructions
            uint[] idPath = interfaceAccess.IdPath;

            // A null path or a single ID is a top-level access and is never ignored here.
            if (idPath is null || idPath.Length == 1)
                return false;
            
            // only consider library variable in the return section
            IMemberDataView view = View;
            // The first ID of the path selects the root member, so only accesses rooted in the
            // return section go on.
            IMember rootMember = view?.Find(new MemberID(new uint[] { idPath[0] }));
            if (rootMember == null || rootMember.Section != Section.Return)
                return false;
            
            // instruction (created from Local tab) are treated as any other interface access
            if (!rootMember.TypeData.IsExternalType)
                return false;

            // simulate the name change and see whether the path is correct
            bool dontCare;
            // The root member name is put in front of the access path built from the access
            // objects. An ambiguous-name result marks the access as one to ignore.
            AccessResult lookupResult = view.Lookup(
                CreateAccessPath(rootMember.Name,IdentManagerInternalHelper.AccessObjects2AccessPath(interfaceAccess.AccessObjects, true, out dontCare, m_IdentManager).AccessPath));
            return lookupResult.State == AccessLookupResult.Invalid_AmbiguousNameAccess;
        }

        private static AccessPath CreateAccessPath(string name, AccessPath accessPath)
        {           
            // The given name becomes the first part, followed by the parts of accessPath in order.
            // For example, "Ret" plus "a.b" gives "Ret.a.b".
            List<AccessPathPart> parts = new List<AccessPathPart>{new AccessPathPart(name)};

            foreach (AccessPathPart accessPathPart in accessPath)
            {
                parts.Add(accessPathPart);
            }
            return new AccessPath(parts);
        }

        private static bool DetectNameChange(IInterfaceAccess interfaceAccess)
		{
			IMember member = interfaceAccess.GetMember();
			// A member that can no longer be resolved by ID counts as a name change, so it goes on
			// to the by-name lookup.
			if (member == null)
				return true;

			AccessPath accessPath = member.AccessPath;

			// check if the member path is deeper than the accessObjects
			if (accessPath.Depth != interfaceAccess.AccessObjects.Length)
				return true;

			// check if there are names that does not match
			for (int i = 0; i < interfaceAccess.AccessObjects.Length; i++)
			{
				// The names are compared by ordinal position with invariant culture, which is
				// case-sensitive.
				if (!interfaceAccess.AccessObjects[i].Name.Equals(accessPath[i].Name, System.StringComparison.InvariantCulture))
					return true;
			}

			return false;
		}

		private bool IsAbsoluteAccess(IInterfaceAccess interfaceAccess)
		{
			// An access with no access objects is treated as absolute and is skipped by the check.
			return interfaceAccess.AccessObjects.IsNullOrEmpty();
		}

		private string GetIdPathString(uint[] idPath)
		{
			StringBuilder idPathString = new StringBuilder();
			// For example, {3, 7} gives "[ 3 7 ]", and a null or empty path gives "[ ]".
			idPathString.Append("[ ");
			if (idPath != null)
			{
				foreach (uint id in idPath)
				{
					idPathString.Append(id);
					idPathString.Append(" ");
				}
			}
			idPathString.Append("]");

			return idPathString.ToString();
		}

		/// <summary> Get member of plc data type to which path referencing the type library.</summary>
		private static IMemberDataView GetMemberDataView(ICoreObject block)
		{
			// The return group is part of the view, so IgnoreReturnMember can find roots in
			// Section.Return.
			return MemberViewUtils.CreateMemberDataView(block, DefaultMemberViewSettings.RestoredVariantElements | ViewElements.LabeledMemberParts
					| ViewElements.InOutGroup | ViewElements.StatGroup | ViewElements.ReturnGroup | ViewElements.AllSymbolInfos);
		}

		private bool RepairLibraryType(IInterfaceAccess interfaceAccess)
		{
			var memberByName = ((InterfaceAccess) interfaceAccess).GetMemberByName();
			if (memberByName != null)
			{
				((SimaticStorage) interfaceAccess).IdPath = memberByName.MemberID.IdPath.ToArray();
				m_ConsistencyLogger.LogRepairSuccess_InterfaceAccessOfTypeLibraryWithWrongIdPath(interfaceAccess.RefId, GetIdPathString(interfaceAccess.IdPath), interfaceAccess.Display());
				return true;
			}
			// Returns false when the variable can no longer be found by name, and the access is
			// left unchanged.
			return false;
		}

		private static bool CanGetMemberByName(IInterfaceAccess interfaceAccess)
		{
			return ((InterfaceAccess) interfaceAccess).GetMemberByName() != null;
		}

		private bool IsIdentStateValid(IInterfaceAccess interfaceAccess)
		{
			// Only valid idents are checked. Deleted and temporary idents are passed over as
			// consistent.
			return interfaceAccess.IdentState == IdentStates.IdentState_Valid;
		}
	}
}
