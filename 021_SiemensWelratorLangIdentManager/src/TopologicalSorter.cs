/*
 * Orders idents so that each one follows the idents it depends on, using a depth-first walk over
 * the dependencies reported by idents that implement IIdentPrivate. A stack holds the idents
 * currently being visited and detects cycles, and a dictionary keyed by RefId records idents
 * already emitted. This state lives in the instance, so a second call on the same sorter appends
 * to the list returned earlier and skips idents already sorted.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.PlcLanguages.IdentManager;
using System.Collections.Generic;
using System.Linq;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
						
namespace	Siemens.Welrator.Lang.IdentManager				.DOL				.Utilities
{
	internal class				TopologicalSorter
	{
		/// <summary>
		/// Keyed by RefId, so a second ident with an already emitted RefId is skipped.
		/// </summary>
		private						PEDictionary<int, DOLExternal.Ident.IIdent>		m_IdentLookUpDictionary;
		private						Stack<DOLExternal.Ident.IIdent>					m_WorkingStack;
		private						IList<DOLExternal.Ident.IIdent>					m_SortedIdents;

		internal					TopologicalSorter				()
		{
			m_WorkingStack											= new Stack<DOLExternal.Ident.IIdent>();
			m_IdentLookUpDictionary									= new PEDictionary<int, DOLExternal.Ident.IIdent>();
			m_SortedIdents											= new List<DOLExternal.Ident.IIdent>();
		}

		internal					IEnumerable<DOLExternal.Ident.IIdent>			SortIdentsByDependencies			(IEnumerable<DOLExternal.Ident.IIdent> unsortedIdents)
		{
			SortIdents												(unsortedIdents);
			return					m_SortedIdents;
		}

		private						void								SortIdents							(IEnumerable<DOLExternal.Ident.IIdent> unsortedIdents)
		{
			foreach						(var				ident			  in					unsortedIdents)
			{
				if						(IsIdentAlreadyInResult							(ident))
					continue;
				if						(IsIdentAlreadyInWorkingStack					(ident))
				{
					// Meeting an ident that is still on the stack means the walk returned to it
					// through its own dependencies.
					throw new			IdentManagerException					($"There is a cyclic reference at context[{GetContextObjectkName(ident)}] for IdentRefId[{ident.RefId}] that depends on IdentRefIds[{WorkingStackRefIdsToString(m_WorkingStack)}]. This should not happen!");
				}
				
				m_WorkingStack.Push										(ident);

				var					dependingIdents					= ((ident as DOL.IdentBl.Interfaces	.IIdentPrivate)?
																															.GetIdents_ThisIdent_DependsOn				(true));
				if						(dependingIdents != null
					&&	dependingIdents.Count	> 0)
					SortIdents(dependingIdents);

				// Recursive calls pop exactly what they push, so this is the ident pushed above;
				// adding it after its dependencies gives post-order.
				var					poppedIdent						= m_WorkingStack.Pop();
				m_IdentLookUpDictionary.Add								(poppedIdent.RefId, poppedIdent);
				m_SortedIdents.Add										(poppedIdent);
			}
		}

		private						bool						IsIdentAlreadyInResult				(DOLExternal.Ident.IIdent ident)
		{
			return						m_IdentLookUpDictionary.ContainsKey	(ident.RefId);
		}

		private						bool						IsIdentAlreadyInWorkingStack		(DOLExternal.Ident.IIdent ident)
		{
			return						m_WorkingStack.Contains(ident);
		}

		private						string						GetContextObjectkName				(DOLExternal.Ident.IIdent ident)
		{
			return						((IBaseIdentManagerPrivate)ident.IdentManager).Context.ContextObjectName;
		}

		private						string						WorkingStackRefIdsToString			(Stack<DOLExternal.Ident.IIdent> workingStack)
		{
			// Example: with RefId 3 on top of 1 the stack gives ", 3, 1", Remove drops the first
			// comma and TrimStart(null) the leading space, leaving "3, 1"; it is only called with
			// a non-empty stack.
			return						workingStack.Aggregate(string.Empty, (current, ident1) => current + $", {ident1.RefId}")
																.Remove(0, 1)
																.TrimStart(null);
		}
	}
}
