namespace Siemens.Welrator.Lang.CrossReference.Services.Transaction
{
	using System;
	using System.Collections.Generic;

	using Siemens.Automation.Basics.Browsing;
	using Siemens.Automation.XRef.Data;
	using Siemens.Automation.XRef.ExtensionContract.DataSource;

	/// <summary>
	/// Class implements transaction of changed cross reference data the pipe
	/// line.
	/// </summary>
	internal class IecplXRefDataSourceTransaction
	{
		/// <summary>
		/// List of added or deleted references from cross reference data
		/// </summary>
		private readonly IList<IAction> m_ActionList = new List<IAction>();

		/// <summary>
		/// Gets the xref data source pipe.
		/// </summary>
		/// <value>The xref data source pipe.</value>
		private readonly IXRefDataCollector m_XRefDataCollector;

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="IecplXRefDataSourceTransaction"/> class.
		/// </summary>
		/// <param name="xrefDataCollector">The xref data collector.</param>
		public IecplXRefDataSourceTransaction(IXRefDataCollector xrefDataCollector)
		{
			// The collector is not checked here; a null one only surfaces at commit, where the add
			// and delete actions throw ArgumentNullException and the remove actions fail on the
			// call.
			m_XRefDataCollector = xrefDataCollector;
		}

		/// <summary>
		/// Commit the transaction
		/// </summary>
		public void Commit()
		{
			// An empty queue returns without touching the collector, so committing with nothing
			// queued never reaches the null checks in the actions.
			if (m_ActionList.Count == 0)
			{
				return;
			}

			//traverse the complete list and propagate data to data source
			foreach (IAction action in m_ActionList)
			{
				// If an action throws, the remaining actions are not run and the list is not
				// cleared, so a later commit replays the actions that already succeeded.
				action.Commit(m_XRefDataCollector);
			}

			// Clearing only after every action succeeded lets the same transaction object be
			// reused for the next batch.
			m_ActionList.Clear();
		}

		/// <summary>
		/// Adds the location.
		/// </summary>
		/// <param name="sourceObject">The source object.</param>
		/// <param name="referenceObject">The reference object.</param>
		/// <param name="referenceInfo">Additional information for the reference</param>
		public void AddLocation(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referenceObject, ReferenceInfo referenceInfo)
		{
			// Nothing reaches the collector until Commit; queued actions keep references to the
			// passed objects, not copies made here.
			m_ActionList.Add(new ActionAdd(sourceObject, referenceObject, referenceInfo));
		}

		/// <summary>
		/// Deletes the location.
		/// </summary>
		/// <param name="sourceObject">The source object.</param>
		/// <param name="referenceObject">The reference object.</param>
		/// <param name="relationType">relationtype of source und reference</param>
		public void DeleteLocation(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referenceObject, XRefRelationType relationType)
		{
			m_ActionList.Add(new ActionDelete(sourceObject, referenceObject, relationType));
		}

		/// <summary>
		/// Deletes all references from the source object including location
		/// information.
		/// </summary>
		/// <param name="sourceObject">The source object.</param>
		public void DeleteSourceEntryWithLocation(IXRefHierarchyObject sourceObject)
		{
			m_ActionList.Add(new ActionDeleteWithLocation(sourceObject));
		}

		/// <summary>
		/// Removes the object.
		/// </summary>
		/// <param name="sourceObject">The source object.</param>
		internal void RemoveObject(IBrowsable sourceObject)
		{
			// Both overloads queue the same action type, which keeps the argument as object and
			// picks the collector overload by runtime type at commit.
			m_ActionList.Add(new ActionRemove(sourceObject));
		}

		/// <summary>
		/// Removes the object.
		/// </summary>
		/// <param name="sourceObject">The source object.</param>
		internal void RemoveObject(IXRefHierarchyObject sourceObject)
		{
			m_ActionList.Add(new ActionRemove(sourceObject));
		}

		/// <summary>
		/// Removes the reference of the parent source object.
		/// </summary>
		/// <param name="sourceObject">The source object.</param>
		internal void RemoveReferenceOfParentSourceObject(IBrowsable sourceObject)
		{
			m_ActionList.Add(new ActionRemoveReferenceOfParentSourceObject(sourceObject));
		}

		#region Interface IAction

		/// <summary>
		/// Each queued change is one deferred call on the collector, so the transaction can hold
		/// mixed additions and removals in a single ordered list.
		/// </summary>
		private interface IAction
		{
			/// <summary>
			/// Executes the pending action.
			/// </summary>
			/// <param name="xrefDataCollector">Xref Data Collector.</param>
			void Commit(IXRefDataCollector xrefDataCollector);
		}
		#endregion

		/// <summary>
		/// Shared base for actions keyed by a hierarchy object; the source object is set once in
		/// the constructor and read by the derived commit.
		/// </summary>
		private abstract class ActionBase : IAction
		{
			protected IXRefHierarchyObject SourceObject
			{
				get;
				private set;
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="ActionBase"/> class.
			/// </summary>
			/// <param name="sourceObject">The source object.</param>
			protected ActionBase(IXRefHierarchyObject sourceObject)
			{
				SourceObject = sourceObject;
			}

			public abstract void Commit(IXRefDataCollector xrefDataCollector);
		}

		/// <summary>
		/// Class collecting add informations
		/// </summary>
		private class ActionAdd : ActionBase
		{
			private ReferenceInfo m_ReferenceInfo;
			private readonly IXRefHierarchyObject m_ReferenceObject;

			/// <summary>
			/// Initializes a new instance of the <see cref="ActionAdd"/> class.
			/// </summary>
			/// <param name="sourceObject">The source object.</param>
			/// <param name="referenceObject">The reference object.</param>
			/// <param name="referenceInfo">The reference information</param>
			public ActionAdd(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referenceObject, ReferenceInfo referenceInfo)
				: base(sourceObject)
			{
				m_ReferenceObject = referenceObject;
				m_ReferenceInfo = referenceInfo;
			}

			/// <summary>
			/// Selects the method to affect.
			/// </summary>
			public override void Commit(IXRefDataCollector xrefDataCollector)
			{
				if (xrefDataCollector == null)
				{
					throw new ArgumentNullException("xrefDataCollector");
				}

				xrefDataCollector.AddReference(SourceObject, m_ReferenceObject, m_ReferenceInfo);
			}
		}

		/// <summary>
		/// Class collecting delete informations
		/// </summary>
		private class ActionDelete : ActionBase
		{
			private readonly IXRefHierarchyObject m_ReferenceObject;
			private readonly XRefRelationType m_RelationType;

			/// <summary>
			/// Initializes a new instance of the <see cref="ActionDelete"/> class.
			/// </summary>
			/// <param name="sourceObject">The source object.</param>
			/// <param name="referenceObject">The reference object.</param>
			/// <param name="relationType">The relation type of source and reference.</param>
			public ActionDelete(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referenceObject, XRefRelationType relationType)
				: base(sourceObject)
			{
				m_ReferenceObject = referenceObject;
				m_RelationType = relationType;
			}

			/// <summary>
			/// Executes the pending action.
			/// </summary>
			/// <param name="xrefDataCollector">xrefDataCollector</param>
			public override void Commit(IXRefDataCollector xrefDataCollector)
			{
				if (xrefDataCollector == null)
				{
					throw new ArgumentNullException("xrefDataCollector");
				}

				xrefDataCollector.RemoveReference(SourceObject, m_ReferenceObject, m_RelationType);
			}
		}

		/// <summary>
		/// Class collecting delete source entry with location
		/// informations.
		/// </summary>
		private class ActionDeleteWithLocation : ActionBase
		{
			/// <summary>
			/// Initializes a new instance of the
			/// <see cref="ActionDeleteWithLocation"/> class.
			/// </summary>
			/// <param name="sourceObject">The source object.</param>
			public ActionDeleteWithLocation(IXRefHierarchyObject sourceObject)
				: base(sourceObject)
			{ }

			/// <summary>
			/// Executes the pending action.
			/// </summary>
			/// <param name="xrefDataCollector">The xref data collector.</param>
			public override void Commit(IXRefDataCollector xrefDataCollector)
			{
				if (xrefDataCollector == null)
				{
					throw new ArgumentNullException("xrefDataCollector");
				}

				xrefDataCollector.RemoveReferencesOfSourceObjectWithLocation(SourceObject);
			}
		}

		/// <summary>
		/// Class collecting remove object informations.
		/// </summary>
		private class ActionRemove : IAction
		{
			/// <summary>
			/// Stored as object so one action covers both the hierarchy-object and the browsable
			/// removal paths.
			/// </summary>
			private readonly object m_SourceObject;

			/// <summary>
			/// Initializes a new instance of the <see cref="ActionRemove"/>
			/// class.
			/// </summary>
			/// <param name="sourceObject">The source object.</param>
			public ActionRemove(object sourceObject)
			{
				m_SourceObject = sourceObject;
			}

			/// <summary>
			/// Executes the pending action.
			/// </summary>
			/// <param name="xrefDataCollector">The xref data collector.</param>
			public void Commit(IXRefDataCollector xrefDataCollector)
			{

				// The hierarchy-object check comes first, so an object implementing both
				// interfaces is removed as a hierarchy object. An object matching neither,
				// including null, is skipped without error.
				if (m_SourceObject is IXRefHierarchyObject)
				{
					xrefDataCollector.RemoveObject((IXRefHierarchyObject)m_SourceObject);
				}
				else if (m_SourceObject is IBrowsable)
				{
					xrefDataCollector.RemoveObject((IBrowsable)m_SourceObject);
				}
			}
		}

		/// <summary>
		/// Class collecting ActionRemoveReferencesOfParentSourceObject
		/// informations.
		/// </summary>
		private class ActionRemoveReferenceOfParentSourceObject : IAction
		{
			/// <summary>
			/// Unlike the other actions this one does not check the collector for null before
			/// calling it.
			/// </summary>
			private readonly IBrowsable m_SourceBrowsable;

			/// <summary>
			/// Initializes a new instance of the
			/// <see cref="ActionRemoveReferenceOfParentSourceObject"/> class.
			/// </summary>
			/// <param name="sourceBrowsable">The source browsable.</param>
			public ActionRemoveReferenceOfParentSourceObject(IBrowsable sourceBrowsable)
			{
				m_SourceBrowsable = sourceBrowsable;
			}

			/// <summary>
			/// Executes the pending action.
			/// </summary>
			/// <param name="xrefDataCollector">The xref data collector.</param>
			public void Commit(IXRefDataCollector xrefDataCollector)
			{
				xrefDataCollector.RemoveReferencesOfParentSourceObject(m_SourceBrowsable);
			}
		}
	}
}
