/*
 * Tracks, per core object id, how many nested edit sessions are open and whether adaptations made
 * during them keep the object's identifiers consistent. The first BeginEdit on an offline object
 * opens a timestamp interval on a ConsistencyChecker held by AdaptConsistencyService, and the
 * matching last EndEdit closes it. EndAdapt resets the type-consistency timestamp and moves the
 * checker's adapt timestamp. Objects the online service reports as online skip all tracking and
 * count as consistent. ConsistencyChanged subscribers are told when editing starts or ends, when
 * an undo flag is newly set, or when a checker reports a business-logic update.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.IdentConsistency
{
	using System;
	using System.Collections.Generic;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.Online;
	using Siemens.Welrator.PlcLanguages.Utilities;


	internal sealed class IdentConsistencyManager : IIdentConsistencyManager, IDisposable
	{
		/// <summary>
		/// Open edit count per object id; an entry exists only while the count is at least 1 and is
		/// removed when it drops back to 0.
		/// </summary>
		private readonly Dictionary<ObjectId, int> m_EditedObjects = new Dictionary<ObjectId, int>();
		/// <summary>
		/// Ids flagged by SetUndoKhpInconsistencyFlag; while an id is present, IsConsistentInternal
		/// reports false for that object whatever its checker says.
		/// </summary>
		private readonly HashSet<ObjectId> m_UndoKhpInconsistencyFlags = new HashSet<ObjectId>();
		private readonly AdaptConsistencyService m_AdaptConsistencyService;
		private readonly ISplOnlineService m_SplOnlineService;
		/// <summary>
		/// Backing delegate for the explicitly implemented interface event; OnChanged invokes it
		/// only when it has subscribers.
		/// </summary>
		private event EventHandler<IdentConsistencyChangedEventArgs> m_ConsistencyChanged;

		event EventHandler<IdentConsistencyChangedEventArgs> IIdentConsistencyManager.ConsistencyChanged
		{
			add => this.m_ConsistencyChanged += value;
			remove => this.m_ConsistencyChanged -= value;
		}

		public IdentConsistencyManager( AdaptConsistencyService adaptConsistencyService, ISplOnlineService onlineService )
		{
			if(adaptConsistencyService == null)
				throw new ArgumentNullException( nameof(adaptConsistencyService) );
			if(onlineService == null)
				throw new ArgumentNullException( nameof(onlineService) );

			m_AdaptConsistencyService = adaptConsistencyService;
			m_SplOnlineService = onlineService;
		}

		/// <summary>
		/// Nothing is recorded here; EndAdapt decides from its change flag and the current
		/// consistency alone.
		/// </summary>
		void IIdentConsistencyManager.BeginAdapt( IIECPLObject iecplObject, bool invalidIdents )
		{
			//intentionally left blank
		}

		void IIdentConsistencyManager.EndAdapt( IIECPLObject iecplObject, bool anythingChanged )
		{
			// An online object is left untouched, and this return comes before any validation.
			if(IsOnlineObject( iecplObject ))
				return;

			ValidateIecplObject( iecplObject );

			// Timestamps are refreshed when the adaptation changed something, or when nothing
			// changed but the object is still inconsistent, e.g. because an undo flag is set or
			// its checker fails.
			if(anythingChanged || !IsConsistentInternal( iecplObject ))
				EndAdaptInternal( iecplObject );
		}

		int IIdentConsistencyManager.BeginEdit( IIECPLObject iecplObject )
		{
			ValidateIecplObject( iecplObject );

			// Returns the new nesting depth; online objects always report 0 and are not counted.
			return IsOnlineObject( iecplObject ) ? 0 : BeginEditInternal( iecplObject );
		}

		int IIdentConsistencyManager.EndEdit( IIECPLObject iecplObject )
		{
			ValidateIecplObject( iecplObject );

			return IsOnlineObject( iecplObject ) ? 0 : EndEditInternal( iecplObject );
		}

		bool IIdentConsistencyManager.IsConsistent( IIECPLObject iecplObject )
		{
			ValidateIecplObject( iecplObject );

			return IsOnlineObject( iecplObject ) || IsConsistentInternal( iecplObject );
		}

		void IIdentConsistencyManager.SetUndoKhpInconsistencyFlag( IIECPLObject block )
		{
			if(block?.CoreObject == null)
				return;

			// The event fires only when the flag is newly added, so repeated calls for the same
			// block notify once.
			if(!this.m_UndoKhpInconsistencyFlags.Contains( block.CoreObject.Id ))
			{
				this.m_UndoKhpInconsistencyFlags.Add( block.CoreObject.Id );
				this.OnChanged( block );
			}
		}

		void IIdentConsistencyManager.RemoveUndoKhpInconsistencyFlag( IIECPLObject obj )
		{
			if(obj?.CoreObject == null)
				return;

			// Unlike setting, removing raises no event; an id that is not flagged is simply
			// ignored.
			this.m_UndoKhpInconsistencyFlags.Remove( obj.CoreObject.Id );
		}

		public void Dispose()
		{
			m_AdaptConsistencyService.Dispose();
		}


		
		/// <summary>
		/// Chooses the delegates by runtime type. Both kinds read the Modified timestamp. A user
		/// data type resets its type-consistency slot to default(DateTime), and a block sets a
		/// flush flag for type consistency. Any other object throws ArgumentException.
		/// </summary>
		private static TimestampAccessor GetTimestampAccessor( IIECPLObject iecplObject )
		{
			if(iecplObject is IUserDataType userDataType)
				return new TimestampAccessor( () => userDataType.TimeStamps.Modified,
				                              () => userDataType.TimeStamps.Set( Timestamps.idxTypeConsistency, default(DateTime) ) );

			if(iecplObject is IBlock block)
				return new TimestampAccessor( () => block.TimeStamps.Modified,
				                              () => block.SetFlushFlag( TimestampRelevance.TypeConsistency ) );

			throw new ArgumentException( "Could not resolve the TimestampAccessor for the specified Iecpl object.",
			                             nameof(iecplObject) );
		}

		private static DateTime GetCurrentTimestamp( IIECPLObject iecplObject )
		{
			return GetTimestampAccessor( iecplObject ).GetCurrentTimestamp();
		}

		private static void SetCurrentTimestamp( IIECPLObject iecplObject )
		{
			GetTimestampAccessor( iecplObject ).SetCurrentTimestamp();
		}

		private static void ValidateIecplObject( IIECPLObject iecplObject )
		{
			if(iecplObject == null)
				throw new ArgumentNullException( nameof(iecplObject) );
			if(iecplObject.CoreObject == null)
				throw new ArgumentException(
					"The provided object must provide its core object.", nameof(iecplObject) );
		}

		private void OnChanged( IIECPLObject iecplObject )
		{
			// Deleted objects produce no event; an object whose core object is null counts as
			// alive.
			if(m_ConsistencyChanged != null && IsAlive( iecplObject ))
				m_ConsistencyChanged( this, new IdentConsistencyChangedEventArgs( iecplObject ) );
		}

		private static bool IsAlive( IIECPLObject iecplObject )
		{
			var coreObject = iecplObject.CoreObject;
			return coreObject == null || coreObject.IsDeleted == false;
		}

		private bool IsOnlineObject( IIECPLObject iecplObject )
		{
			return m_SplOnlineService.IsOnlineObject( iecplObject.CoreObject );
		}

		private void EndAdaptInternal( IIECPLObject iecplObject )
		{
			SetCurrentTimestamp( iecplObject );
			// The timestamp is set first, so the checker receives the updated value. An object never
			// opened for editing has no checker and no interval to adapt.
			GetConsistencyChecker( iecplObject )?.ChangeAdaptTimestamp( GetCurrentTimestamp( iecplObject ) );
		}

		private int BeginEditInternal( IIECPLObject iecplObject )
		{
			var coreObject = iecplObject.CoreObject;
			int result;

			// Only the first BeginEdit for an id opens a checker interval and raises the event;
			// nested calls just increment, so three calls return 1, 2, 3.
			if(!m_EditedObjects.ContainsKey( coreObject.Id ))
			{
				if(IsOnlineObject( iecplObject ) == false)
				{
					// The new interval starts and ends at the object's current Modified timestamp.
					var timestamp = GetCurrentTimestamp( iecplObject );
					var editorInterval = new EditorIntervall( new DateTime?( timestamp ), new DateTime?( timestamp ) );
					GetOrCreateConsistencyChecker( iecplObject ).AddIntervall( editorInterval );
				}

				m_EditedObjects[coreObject.Id] = result = 1;

				OnChanged( iecplObject );
			}
			else
			{
				result = ++ m_EditedObjects[coreObject.Id];
			}

			return result;
		}

		private int EndEditInternal( IIECPLObject iecplObject )
		{
			var coreObject = iecplObject.CoreObject;
			int result;

			// An EndEdit without a matching BeginEdit throws InvalidOperationException.
			if(!m_EditedObjects.ContainsKey( coreObject.Id ))
			{
				var msg = string.Format( "The specified Iecpl object {0} is not edited currently.", iecplObject );
				throw new InvalidOperationException( msg );
			}
			
			// Only the call that brings the count to 0 closes the interval at the current
			// timestamp, drops the entry and raises the event; after two BeginEdit calls, EndEdit
			// returns 1 and then 0.
			if(0 == (result = --m_EditedObjects[coreObject.Id]))
			{
				if(!IsOnlineObject( iecplObject ))
				{
					var timestamp = GetCurrentTimestamp( iecplObject );
					GetConsistencyChecker( iecplObject ).CloseIntervall( timestamp );
				}

				m_EditedObjects.Remove( coreObject.Id );

				OnChanged( iecplObject );
			}

			return result;
		}

		private bool IsConsistentInternal( IIECPLObject iecplObject )
		{
			if(m_UndoKhpInconsistencyFlags.Contains( iecplObject.CoreObject.Id ))
				return false;
			// An object not being edited is consistent unless flagged; for an edited one the
			// checker decides, and it is created on demand if missing.
			return !m_EditedObjects.ContainsKey(iecplObject.CoreObject.Id) ||
			       GetOrCreateConsistencyChecker( iecplObject ).CheckAdaptConsistency();
		}

		private ConsistencyChecker GetConsistencyChecker( IIECPLObject iecplObject )
		{
			var coreObject = iecplObject.CoreObject;
			if(coreObject == null)
				throw new ArgumentException(
					"Cannot get a consistency checker for an Iecpl object without core object.", nameof(iecplObject) );
			// Returns whatever the service holds for the core object, which is null while no
			// checker has been created.
			return m_AdaptConsistencyService[coreObject];
		}

		private ConsistencyChecker GetOrCreateConsistencyChecker( IIECPLObject iecplObject )
		{
			var coreObject = iecplObject.CoreObject;
			if(coreObject == null)
				throw new ArgumentException(
					"Cannot create a consistency checker for an Iecpl object without core object.",
					nameof(iecplObject) );

			// A new checker is wired to this manager's timestamp and business-logic callbacks,
			// then looked up again through the indexer.
			if(m_AdaptConsistencyService[coreObject] == null)
			{
				m_AdaptConsistencyService.CreateConsistencyChecker(
					coreObject,
					OnGetCurrentTimestamp,
					OnUpdateBusinessLogic );
			}

			return m_AdaptConsistencyService[coreObject];
		}

		private void OnUpdateBusinessLogic( object sender, EventArgs e )
		{
			var coreObject = ((ConsistencyChecker)sender).CoreObject;
			// Callbacks for objects that are no longer being edited are ignored.
			if(!m_EditedObjects.ContainsKey(coreObject.Id))
				return;

			// The event is raised for the business-logic block of the checker's core object, which
			// is found through the utilities facade.
			var businessLogic =
				IecplUtilitiesFacade.Instance.GetBusinessLogicBlock( coreObject ) as IIECPLObject;
			OnChanged( businessLogic );
		}

		private void OnGetCurrentTimestamp( object sender, CurrentTimeStampEventArgs e )
		{
			var coreObject = ((ConsistencyChecker)sender).CoreObject;
			if(!m_EditedObjects.ContainsKey(coreObject.Id))
				return;

			var businessLogic =
				IecplUtilitiesFacade.Instance.GetBusinessLogicBlock( coreObject ) as IIECPLObject;
			// Gives the checker the business-logic block's Modified timestamp; when the object is
			// not being edited, e keeps its value.
			e.CurrentTimeStamp = GetCurrentTimestamp( businessLogic );
		}


		/// <summary>
		/// Pairs a timestamp reader with a timestamp reset, so callers need not branch on the
		/// object type.
		/// </summary>
		private class TimestampAccessor
		{
			private readonly Func<DateTime> m_GetCurrentTimestamp;
			private readonly Action m_SetCurrentTimestamp;
			
			public TimestampAccessor( Func<DateTime> getCurrentTimestamp, Action setCurrentTimestamp )
			{
				m_GetCurrentTimestamp = getCurrentTimestamp;
				m_SetCurrentTimestamp = setCurrentTimestamp;
			}
			
			public DateTime GetCurrentTimestamp()
			{
				return m_GetCurrentTimestamp();
			}
			
			public void SetCurrentTimestamp()
			{
				m_SetCurrentTimestamp();
			}
		}
		
	}
}
