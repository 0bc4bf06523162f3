/*
 * Turns block interface notifications into one failsafe change event. OnInterfaceChanged drops
 * calls while inactive or inside an undo, and drops blocks that are neither DB, FC, UDT, FB nor
 * classified as in the failsafe domain. It converts deleted, added and changed entries into change
 * information and raises ObjectChanged with a single changed object that holds them. Activate and
 * Deactivate only flip the shared m_Active flag. OnPostAttach must run before IsSafetyRelevant,
 * because it registers the IClassifier that IsSafetyRelevant resolves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Changes;
using Siemens.Automation.Platform.Core;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;
using BlockInterfaceAddedEventArgs = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AddedEventArgs;
using BlockInterfaceChangedEventArgs = Siemens.Welrator.PlcLanguages.Public.BlockInterface.ChangedEventArgs;
using BlockInterfaceDeletedEventArgs = Siemens.Welrator.PlcLanguages.Public.BlockInterface.DeletedEventArgs;
using MemberProperty = Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty;
using MemberUtilities = Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberUtilities;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventSources
{
	/// <summary>
	/// Represents a plugin that reports changed Failsafe Block Interface objects
	/// </summary>
	internal class FailsafeBlockInterfaceEventSource : AbstractDlc, IEventBroadcast, IFailsafeEventSourcePlugin
	{
		/// <summary>
		/// Starts false, so notifications are ignored until Activate is called.
		/// </summary>
		private bool m_Active;
		#region IClassPlugin Members

		/// <summary>
		/// Unique identifier of this Plugin
		/// </summary>
		public string UniqueIdentifier => "FailsafeBlockInterfaceEventSource";

		/// <summary>
		/// Event to receive FailsafeInterfaceChanges
		/// </summary>
		public event EventHandler<FailsafeChangeEventArgs> ObjectChanged;

		public void Deactivate()
		{
			m_Active = false;
		}

		public void Activate()
		{
			m_Active = true;
		}
		#endregion

		private FailsafeBlockInterfaceEventSource()
		{
		}

		protected override void OnPostAttach()
		{
			Register<IClassifier>(Dlcs.FailsafeClassifierService);
		}

		protected override void OnPreDetach()
		{
		}

		#region IEventBroadcast Members

		/// <summary>
		/// The null check runs before the active check, so a null object throws even while
		/// inactive. A null collection counts as empty. If the filters pass, the event is raised
		/// even when every entry came from undo and the list is empty.
		/// </summary>
		public void OnInterfaceChanged(IIECPLObject iecplObject, bool insideUndo, ICollection<BlockInterfaceDeletedEventArgs> deletedEventArgs, ICollection<BlockInterfaceAddedEventArgs> addedEventArgs, ICollection<BlockInterfaceChangedEventArgs> changedEventArgs)
		{
			if (iecplObject == null)
				throw new ArgumentNullException("iecplObject");
			if (!m_Active)
				return;
			if (insideUndo)
				return;
			if (!IsPropagationNeeded(iecplObject))
				return;
			// ToList runs the conversion once, before any handler sees the result. It is built
			// even when nobody is subscribed.
			List<IBlockInterfaceChangeInformation> blockInterfaceChangeInformations =
				CreateBlockInterfaceChangeInformation(deletedEventArgs ?? Enumerable.Empty<BlockInterfaceDeletedEventArgs>(),
													  addedEventArgs ?? Enumerable.Empty<BlockInterfaceAddedEventArgs>(),
													  changedEventArgs ?? Enumerable.Empty<BlockInterfaceChangedEventArgs>()).ToList();
			if (ObjectChanged != null)
			{
				BlockInterfaceChangedObject blockInterfaceChangedObject = new BlockInterfaceChangedObject(iecplObject.CoreObject.Id, iecplObject.CoreObject,
																												blockInterfaceChangeInformations);
				ObjectChanged(this, new FailsafeBlockInterfaceChangedEventArgs(blockInterfaceChangedObject));
			}
		}

		/// <summary>
		/// The four listed block classes pass without asking the classifier. The || short-circuits,
		/// so the classifier is consulted only for other block types.
		/// </summary>
		private bool IsPropagationNeeded(IIECPLObject iecplObject)
		{
			return (iecplObject.Blocktype == global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB ||
					iecplObject.Blocktype == global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC ||
					iecplObject.Blocktype == global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT ||
					iecplObject.Blocktype == global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB ||
					IsSafetyRelevant(iecplObject));
		}

		private IEnumerable<IBlockInterfaceChangeInformation> CreateBlockInterfaceChangeInformation(IEnumerable<BlockInterfaceDeletedEventArgs> deletedEventArgs,
																									IEnumerable<BlockInterfaceAddedEventArgs> addedEventArgs,
																									IEnumerable<BlockInterfaceChangedEventArgs> changedEventArgs)
		{
			// The result lists deletions first, then additions, then modifications. Each entry
			// flagged IsFromUndoAction is dropped on its own, separately from the insideUndo check
			// on the whole call.
			return deletedEventArgs.Where(t => !t.IsFromUndoAction).Select(DeletedEventArgsToChangeInformation)
				.Concat(
					addedEventArgs.Where(t => !t.IsFromUndoAction).Select(AddedEventArgsToChangeInformation)
						.Concat(changedEventArgs.Where(t => !t.IsFromUndoAction).SelectMany(ChangedEventArgsToChangeInformations)));
		}

		private IEnumerable<IBlockInterfaceChangeInformation> ChangedEventArgsToChangeInformations(BlockInterfaceChangedEventArgs changedEventArgs)
		{
			// Each single flag of MemberProperty that is set in ChangedProperty yields one Modify
			// entry, leaving out the two combined values. For example, two flags set give two
			// entries with the same old and new values. EditingLanguage is named "EditingLanguage"
			// only when EventCause includes SetEditingLanguage; otherwise MemberUtilities.AsString
			// names it. A null Member gives an empty name.
			return from MemberProperty flag in
					   Enum.GetValues(typeof(MemberProperty)).Cast<MemberProperty>().Except(new[] { MemberProperty.AllChangableProperties, MemberProperty.AllProperties })
				   where (changedEventArgs.ChangedProperty & flag) != 0
				   select flag == MemberProperty.EditingLanguage && changedEventArgs.EventCause.HasFlag(Siemens.Welrator.PlcLanguages.Public.BlockInterface.EventCause.SetEditingLanguage) ? "EditingLanguage" : MemberUtilities.AsString(flag)
						   into _name
						   select new BlockInterfaceChangeInformation(changedEventArgs.Member?.Name ?? string.Empty, ChangeOperation.Modify, _name, changedEventArgs.OldValue, changedEventArgs.NewValue);
		}

		private IBlockInterfaceChangeInformation AddedEventArgsToChangeInformation(BlockInterfaceAddedEventArgs addedEventArgs)
		{
			// The added member is reported under the property name "Position", with its position
			// as text.
			return new BlockInterfaceChangeInformation(addedEventArgs.Member.Name, ChangeOperation.Add, "Position", addedEventArgs.Position.ToString());
		}

		private IBlockInterfaceChangeInformation DeletedEventArgsToChangeInformation(BlockInterfaceDeletedEventArgs deletedEventArgs)
		{
			// A nested path is flattened with dots, for example the path Struct1, Field gives
			// "Struct1.Field".
			string memberName = string.Join(".", deletedEventArgs.MemberNamePath);
			return new BlockInterfaceChangeInformation(memberName, ChangeOperation.Delete);
		}

		private bool IsSafetyRelevant(IIECPLObject iecplObject)
		{
			// Only ClassifierResult.InDomain counts; every other result is treated as not safety
			// relevant.
			if (Resolve<IClassifier>().IsInDomain(iecplObject.CoreObject) == ClassifierResult.InDomain)
				return true;
			return false;
		}

		#endregion
	}
}
