/*
 * Adapts an HMI object collection to the grid's IViewData interface: each row is a collection
 * object's base HMI object, and each column identifier maps to a property name on it. Columns come
 * from the caller or are derived from the collection's prototype properties. Area requests are
 * resolved into explicit row and column lists, and cells are built on demand and cached through
 * weak references. Row and column edits go to the collection while event subscriptions are paused,
 * and the prior subscription state is restored afterwards. Collection notifications become
 * MatrixChangedEvent calls, and device type or filter changes drop the cell cache.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies
{
	/// <summary>
	/// Keeps the ordered column identifiers, a table from identifier to column and a weak cell
	/// cache. The protected hooked flag records whether collection events are subscribed, and each
	/// edit method puts it back as it found it.
	/// </summary>
	public class HmiObjectViewData : IViewData, IDisposable
	{
		/// <summary>
		/// Sets LoadContainedChildren before the columns are built and events hooked, so the
		/// collection must not be null. InitializeColumns reads property descriptors through this
		/// collection when no columns are given.
		/// </summary>
		public HmiObjectViewData(IHmiObjectCollection collection, HmiObjectColumn[] columns, HmiObjectRowHeaderColumn rowHeaderColumn, bool loadChildren)
		{
			this.collection = collection;
			this.collection.LoadContainedChildren = loadChildren;
			InitializeColumns(columns);
			InitializeRowHeaderColumn(rowHeaderColumn);
			HookEvents();
		}

		/// <summary>
		/// Loads contained children by default.
		/// </summary>
		public HmiObjectViewData(IHmiObjectCollection collection, HmiObjectColumn[] columns, HmiObjectRowHeaderColumn rowHeaderColumn)
			: this(collection, columns, rowHeaderColumn, true)
		{
		}

		/// <summary>
		/// A null row header column makes InitializeRowHeaderColumn create a default one bound to
		/// this view.
		/// </summary>
		public HmiObjectViewData(IHmiObjectCollection collection, HmiObjectColumn[] columns)
			: this(collection, columns, (HmiObjectRowHeaderColumn)null)
		{
		}

		/// <summary>
		/// A null column array makes InitializeColumns derive the columns from the collection's
		/// properties.
		/// </summary>
		public HmiObjectViewData(IHmiObjectCollection collection)
			: this(collection, (HmiObjectColumn[])null)
		{
		}

		public event MatrixChangedEventHandler MatrixChangedEvent;

		/// <summary>
		/// Row indices used throughout this class are positions in the collection, so valid indices
		/// run from 0 to this count minus 1.
		/// </summary>
		public virtual int GetRowCount()
		{
			return collection.Count;
		}

		public virtual bool ContainsColumn(string columnIdent)
		{
			bool retVal = false;
			// The left-most and right-most markers count only when at least one real column
			// exists. The row header and category markers are accepted further down even when
			// there are no columns.
			if(null != columnIdentifiers && 0 != columnIdentifiers.Length)
			{
				if("_mostleftcolumn_" == columnIdent || "_mostrightcolumn_" == columnIdent)
					retVal = true;
				else
				{
					bool cacheCreated;
					// With more than 50 columns a lookup cache answers the query. Otherwise a
					// linear search of the identifier array is used.
					if(UsingCachedIndices(out cacheCreated))
						retVal = -1 < indexCache[columnIdent];
					else
						retVal = -1 < Array.IndexOf(columnIdentifiers, columnIdent);
				}
			}
			// The row header and category pseudo-columns always exist, whatever the column list
			// holds.
			if("_rowheadercolumn_" == columnIdent || "_categorycolumn_" == columnIdent)
				retVal = true;

			return retVal;
		}

		/// <summary>
		/// ResolveColumns rewrites the request's column identifiers in place before the rows are
		/// chosen. A starting row or the AllRows marker selects a range read; any other request is
		/// treated as an explicit row list.
		/// </summary>
		public virtual IAreaData RetrieveAreaData(AreaDescription areaDescription)
		{
			ResolveColumns(areaDescription);

			if(null != areaDescription.StartingRowIdentifier || AreaDescription.AllRows == areaDescription.RowIdentifiers)
				return RetrieveRowsSequential(areaDescription);

			return RetrieveRowsRandom(areaDescription);
		}

		/// <summary>
		/// Asks CreateEvent subscribers to create the new object, then places it in the collection
		/// next to the resolved starting row. Returns null when no handler supplied an object.
		/// </summary>
		public virtual IAreaData InsertRow(object startingRowIdent, bool directionFlag, object newRowIdent, CreationHints creationHints)
		{
			object oldStartRowId = startingRowIdent;
			int alternativeIndex = -1;

			// Special row markers are resolved to a real row first. TopRow and BottomRow map
			// through IndexFromRow. DefaultRow yields -1 there, so it falls back to the last row;
			// with 5 rows that is index 4, and on an empty collection index 0 is used.
			if(startingRowIdent == AreaDescription.TopRow || startingRowIdent == AreaDescription.BottomRow || startingRowIdent == AreaDescription.DefaultRow)
			{
				int index = IndexFromRow(startingRowIdent);
				if(-1 < index)
					startingRowIdent = RowFromIndex(index);
				else
				{
					int tmp = GetRowCount() - 1;
					if(0 > tmp)
						tmp = 0;
					startingRowIdent = RowFromIndex(tmp);
				}
			} 
			alternativeIndex = GetRowCount() - 1;
			if(IndexFromRow(oldStartRowId) == alternativeIndex)
				++alternativeIndex;
			else
				alternativeIndex = -1;

            HmiObjectViewDataCreateEventArgs createArgs = new HmiObjectViewDataCreateEventArgs(startingRowIdent, directionFlag, creationHints);

			// The local copy remembers whether events were subscribed on entry, so only that state
			// is restored at the end.
			bool hooked = this.hooked;
			if(hooked)
				UnhookEvents();

            // Handlers may replace StartingRowId and DirectionFlag in the arguments. The values
            // read after this call, not the ones passed in, decide where the object goes.
            OnCreate(createArgs);

            HmiObjectAreaData retVal = null; 
            if(null != createArgs.NewObject)
            {
                retVal = new HmiObjectAreaData(this);
			    int index = IndexFromRow(createArgs.StartingRowId);

                // Only non-dynamic collections are changed here. A true DirectionFlag inserts
                // after the start row. A start row that is not found appends the object at the
                // end.
                if (!collection.Dynamic)
                {
                    if(-1 < index)
                    {
                        if (createArgs.DirectionFlag)
						    ++index;
					    collection.Insert(index, createArgs.NewObject);
				    }
				    else
					    index = collection.Add(createArgs.NewObject);
                }

                // The returned area lists every current column and the single new row, identified
                // by its base HMI object.
                retVal.ContainedArea = new AreaDescription(ColumnIdentifiers, new object[] { createArgs.NewObject.BaseHmiObject });
            }
			
			if(hooked)
			{
				// Delayed events are flushed while this view is still unsubscribed, so they are
				// not turned into MatrixChangedEvent calls here. The caller learns of the new row
				// from the returned area data.
				FlushDelayedEvents();
				HookEvents();
			}

			return retVal;
		}

		/// <summary>
		/// A null array does nothing. Non-dynamic collections remove the whole range in one call;
		/// for dynamic collections each row's object is deleted on its own, and identifiers that do
		/// not convert are skipped.
		/// </summary>
		public void DeleteRows(object[] rowIdents)
		{
			if(null != rowIdents)
			{
				bool hooked = this.hooked;
				if(hooked)
					UnhookEvents();
				if (!collection.Dynamic)
					((IHmiObjectCollection2)collection).RemoveRange(rowIdents);
				else
				{
					foreach(object rowIdent in rowIdents)
					{
						IHmiObject dpro = ConvertToIHmiObject(rowIdent);
						if(null != dpro)
							dpro.Delete();
					}
				}
				if(hooked)
				{
					FlushDelayedEvents();
					HookEvents();
				}
			}
		}

		/// <summary>
		/// Accepts a new identifier only if it names a property of the row type or has the form
		/// Name[index]. For example, "Path[0]" splits into "Path" and "0]" and passes the check.
		/// Returns null when the check fails or the starting column is unknown.
		/// </summary>
		public virtual IAreaData InsertColumn(string startingColumnIdent, bool directionFlag, string newColumnIdent)
		{
			if(null == newColumnIdent)
				return null;

			PropertyDescriptor pd = GetProperties().Find(newColumnIdent, false);
			if (null == pd)
			{
				// might be a drop of an array, try HmiObject.Path[0] syntax
				string[] propParts = newColumnIdent.Split( '[' );
				if(null == propParts || ( 2 != propParts.Length || !propParts[1].EndsWith( "]" ) ) )
					return null;
			}

			int index = -1;
			// The right-most marker gives the last index, so a true directionFlag moves it one
			// past the end and appends. With columns A, B, C, starting at B with directionFlag
			// true, index becomes 2 and the result is A, B, X, C.
			if(startingColumnIdent == "_mostleftcolumn_")
				index = 0;
			else if(startingColumnIdent == "_mostrightcolumn_")
				index = columnIdentifiers.Length - 1;
			else
				index = Array.IndexOf(columnIdentifiers, startingColumnIdent);

			if(-1 == index)
				return null;

			string[] newIdent = new string[columnIdentifiers.Length + 1];
			if(directionFlag)
				++index;
			if(0 < index)
				Array.Copy(columnIdentifiers, newIdent, index);
			if(index < columnIdentifiers.Length)
				Array.Copy(columnIdentifiers, index, newIdent, index + 1, columnIdentifiers.Length - index);
			newIdent[index] = newColumnIdent;

			this.columnIdentifiers = newIdent;
			bool cacheCreated;
			// A cache built inside this call already reflects the new array. Otherwise an existing
			// cache must be rebuilt so its indices follow the shifted columns.
			if(UsingCachedIndices(out cacheCreated) && !cacheCreated)
				BuildCachedIndices();

			// The new column's property name is its identifier, so Name[index] forms are passed to
			// the cell code as they are. Hashtable.Add throws if the identifier is already in the
			// table.
			HmiObjectColumn column = new HmiObjectColumn(newColumnIdent, newColumnIdent);
			columns.Add(newColumnIdent, column);

			HmiObjectAreaData retVal = new HmiObjectAreaData(this);
			string[] anarr = new string[1];
			anarr[0] = newColumnIdent;
			retVal.ContainedArea = new AreaDescription(anarr, null);

			return retVal;
		}

		public virtual void DeleteColumns(string[] columnIdents)
		{
			// The AllColumns marker empties the identifier array and the column table.
			if(AreaDescription.AllColumns == columnIdents)
			{
				this.columnIdentifiers = new string[0];
				columns.Clear();
				return;
			}
			int count = 0;
			// Every requested identifier is removed from the column table, but only those found in
			// the identifier array are counted. The count sizes the shrunken array, so duplicate
			// identifiers in the request would be counted more than once.
			foreach(string colIdent in columnIdents)
			{
				if(-1 < Array.IndexOf(columnIdentifiers, colIdent))
					++count;
				columns.Remove(colIdent);
			}

			if(0 < count)
			{
				int control = 0;
				string[] newColumnIdents = new string[columnIdentifiers.Length - count];
				// Copies the surviving identifiers in their existing order.
				for(int ctrl = 0; ctrl < columnIdentifiers.Length; ++ctrl)
				{
					if(-1 < Array.IndexOf(columnIdents, columnIdentifiers[ctrl]))
						continue;

					newColumnIdents[control++] = columnIdentifiers[ctrl];
				}
				columnIdentifiers = newColumnIdents;

				bool cacheCreated;
				if(UsingCachedIndices(out cacheCreated) && !cacheCreated)
					BuildCachedIndices();
			}
		}

		/// <summary>
		/// Returns null when there is no collection; otherwise it passes through the collection's
		/// selector.
		/// </summary>
		public IHmiObjectMemberSelector MemberSelector
		{
			get 
			{ 
				if(null == collection)
					return null;

				return collection.MemberSelector;
			}
		}
			
		/// <summary>
		/// TopRow maps to 0 even when the collection is empty, while BottomRow maps to count minus
		/// 1, which is -1 when empty. Other identifiers are looked up by object Id, and anything
		/// that does not convert gives -1 after an error is logged.
		/// </summary>
		public virtual int IndexFromRow(object rowIdent)
		{
			int retVal = -1;
			if(AreaDescription.TopRow == rowIdent)
				retVal = 0;
			else if(AreaDescription.BottomRow == rowIdent)
				retVal = GetRowCount() - 1;
			else
			{
				IHmiObject dpro = ConvertToIHmiObject(rowIdent);
				if(null != dpro)
				{
					retVal = collection.IndexOf(dpro.Id);
				}
			}

			return retVal;
		}

		/// <summary>
		/// A negative index gives null, and so does an index whose slot holds no object. The value
		/// returned is the base HMI object, which is the form this view uses as a row identifier.
		/// </summary>
		public virtual object RowFromIndex(int index)
		{
			if(0 > index)
				return null;
			
			IHmiObject dpro = collection[index];
			if(null == dpro)
				return null;

			return dpro.BaseHmiObject;
		}

        /// <summary>
        /// Writes to the debug output channel with the current stack trace appended, so each
        /// conversion failure records where it was called from.
        /// </summary>
        protected static void LogError(object originator, string errorText)
        {
            ErrorService.AddMessage(originator,
									OutputChannels.DebugOutput,
									0,
									MessageLevels.Error,
									errorText + "\n" + Environment.StackTrace,
									null,
									null,
									null,
									null,
									null);
        }

        /// <summary>
        /// A row identifier is an IHmiObject that is its own base object; wrappers whose base
        /// object differs do not qualify.
        /// </summary>
        public static bool IsRowIdentifier(object rowIdent)
        {
            return rowIdent is IHmiObject && ((IHmiObject)rowIdent).BaseHmiObject == (IHmiObject)rowIdent;
        }

        /// <summary>
        /// The static converters need a non-null context, log with an empty originator and return
        /// null on every failure. The special row markers are rejected because they stand for no
        /// object.
        /// </summary>
        public static IHmiObject ConvertToIHmiObject(object rowIdent, IContext context)
        {
            IHmiObject hmiObject = null;

            if (null == rowIdent)
                hmiObject = null;
            else if (rowIdent == AreaDescription.TopRow
                || rowIdent == AreaDescription.BottomRow
                || rowIdent == AreaDescription.DefaultRow)
            {
                LogError(string.Empty, "trying to convert a special row identifier (e.g. AreaDescription.TopRow) to HmiObject");
            }
            else if (!(rowIdent is IHmiObject))
            {
                LogError(string.Empty, "type of rowIdent is incorrect");
            }
            else if (null == context)
            {
                LogError(string.Empty, "context is null");
            }
            else
            {
                hmiObject = ((IHmiObject)rowIdent).BaseHmiObject;
            }

            return hmiObject;
        }

        /// <summary>
        /// Returns HmiObjectHandle.Empty for null input, for special markers and for anything that
        /// is not an IHmiObject, logging every case except null.
        /// </summary>
        public static HmiObjectHandle ConvertToHmiObjectHandle(object rowIdent, IContext context)
        {
            HmiObjectHandle handle = HmiObjectHandle.Empty;

            if (null == rowIdent)
                handle = HmiObjectHandle.Empty;
            else if (rowIdent == AreaDescription.TopRow
                || rowIdent == AreaDescription.BottomRow
                || rowIdent == AreaDescription.DefaultRow)
            {
                LogError(string.Empty, "trying to convert a special row identifier (e.g. AreaDescription.TopRow) to HmiObject");
            }
            else if (!(rowIdent is IHmiObject))
            {
                LogError(string.Empty, "type of rowIdent is incorrect");
            }
            else if (null == context)
            {
                LogError(string.Empty, "context is null");
            }
            else
            {
        		handle = ((IHmiObject)rowIdent).Handle;
            }

            return handle;
        }

        /// <summary>
        /// Same checks as the static overload without the context test, and errors are logged with
        /// this view as the originator.
        /// </summary>
        public IHmiObject ConvertToIHmiObject(object rowIdent)
        {
			IHmiObject hmiObject = null;

			if (null == rowIdent)
			   	hmiObject = null;
			else if (rowIdent == AreaDescription.TopRow
					|| rowIdent == AreaDescription.BottomRow
					|| rowIdent == AreaDescription.DefaultRow)
			{
				LogError(this, "trying to convert a special row identifier (e.g. AreaDescription.TopRow) to HmiObject");
			}
			else if (!(rowIdent is IHmiObject))
			{
				LogError(this, "type of rowIdent is incorrect");
			}
			else
			{
				hmiObject = ((IHmiObject)rowIdent).BaseHmiObject;
			}

        	return hmiObject;
        }

        /// <summary>
        /// Instance form of the handle conversion; failures return HmiObjectHandle.Empty.
        /// </summary>
        public HmiObjectHandle ConvertToHmiObjectHandle(object rowIdent)
        {
            HmiObjectHandle handle = HmiObjectHandle.Empty;

            if (null == rowIdent)
                handle = HmiObjectHandle.Empty;
            else if (rowIdent == AreaDescription.TopRow
                || rowIdent == AreaDescription.BottomRow
                || rowIdent == AreaDescription.DefaultRow)
            {
                LogError(this, "trying to convert a special row identifier (e.g. AreaDescription.TopRow) to HmiObject");
            }
            else if (!(rowIdent is IHmiObject))
            {
                LogError(this, "type of rowIdent is incorrect");
            }
            else
            {
                handle = ((IHmiObject)rowIdent).Handle;
            }

            return handle;
        }

        /// <summary>
        /// Normalises any HMI object to its base object, the form used as a row identifier. A null
        /// input logs an error and returns null.
        /// </summary>
        public static object ConvertToRowIdentifier(IHmiObject hmiObject)
        {
			IHmiObject dpro = null;
			if(null == hmiObject)
				LogError(string.Empty,"hmiObject is null");
			else
				dpro = hmiObject.BaseHmiObject;
			return dpro;
        }

        /// <summary>
        /// Resolves the handle through the given context. An empty handle or a null context logs an
        /// error and returns null.
        /// </summary>
        public static object ConvertToRowIdentifier(HmiObjectHandle handle, IContext context)
        {
            IHmiObject hmiObject = null;

            if (handle.IsEmpty)
                LogError( string.Empty, "handle is empty" );
            else if (null == context)
                LogError(string.Empty, "context is null");
            else 
                hmiObject = handle.GetHmiBaseObject(context);

            return hmiObject;
        }

        /// <summary>
        /// Every element must be an IHmiObject, because the foreach casts each one. The list holds
        /// each element's InstanceProxy, and null is returned when either argument is null.
        /// </summary>
        public static ICollection ConvertToIHmiObjectDeviceProxyCollection(ICollection rowIdentCollection, IContext context)
        {
			ArrayList collection = null;
			if(null == rowIdentCollection)
				LogError(string.Empty, "rowIdentCollection is null");
			else if(null == context)
				LogError(string.Empty, "context is null");
			else
			{
				collection = new ArrayList();
				foreach(IHmiObject dpro in rowIdentCollection)
					collection.Add (dpro.InstanceProxy);
			}

			return collection;
        }

        /// <summary>
        /// Returns the input unchanged, since row identifiers are already HMI objects; the checks
        /// only log.
        /// </summary>
        public static ICollection ConvertToIHmiObjectCollection(ICollection rowIdentCollection, IContext context)
        {
			if(null == rowIdentCollection)
				LogError(string.Empty, "rowIdentCollection is null");
			else if(null == context)
				LogError(string.Empty, "context is null");

			return rowIdentCollection;
        }

        public ICollection ConvertToIHmiObjectCollection(ICollection rowIdentCollection)
        {
			if(null == rowIdentCollection)
				LogError(this, "rowIdentCollection is null");

			return rowIdentCollection;
        }

        /// <summary>
        /// The list is created on the first element, so an empty input returns null rather than an
        /// empty list. Elements that fail conversion add HmiObjectHandle.Empty, so output positions
        /// match input positions.
        /// </summary>
        public static ICollection ConvertToHmiObjectHandleCollection(ICollection rowIdentCollection, IContext context)
        {
			ArrayList collection = null;
			if(null == rowIdentCollection)
				LogError(string.Empty,"rowIdentCollection is null");
			else if(null == context)
				LogError(string.Empty,"context is null");
			else
			{
				foreach(object rowIdent in rowIdentCollection)
				{
					HmiObjectHandle handle = ConvertToHmiObjectHandle(rowIdent, context);
                    if (null == collection)
                    {
                        collection = new ArrayList();
                    }
					collection.Add(handle);
				}
			}

			return collection;
        }

        /// <summary>
        /// The setter keeps the array as given. Setting it also rebuilds the index cache when one
        /// is in use, so the cache always matches the current array.
        /// </summary>
        public string[] ColumnIdentifiers
        {
			get
			{
				return columnIdentifiers;
			}
			set
			{
				columnIdentifiers = value;
				bool cacheCreated;
				if(UsingCachedIndices(out cacheCreated) && !cacheCreated)
					BuildCachedIndices();
			}
        }

		/// <summary>
		/// The same table this view edits, keyed by column identifier; changes made by callers
		/// affect property lookup for cells.
		/// </summary>
		public Hashtable Columns
		{
			get
			{
				return columns;
			}
		}

		public IHmiObjectCollection Collection
		{
			get
			{
				return collection;
			}
		}

		public HmiObjectRowHeaderColumn RowHeaderColumn
		{
			get
			{
				return rowHeaderColumn;
			}
			set
			{
				rowHeaderColumn = value;
			}
		}

        /// <summary>
        /// Only collections implementing IHmiObjectCollectionEvents2 hold delayed events; for
        /// others this does nothing.
        /// </summary>
        public void FlushDelayedEvents()
		{
			IHmiObjectCollectionEvents2 collectionEvents = collection as IHmiObjectCollectionEvents2;
			if(null != collectionEvents)
				collectionEvents.FlushDelayedEvents();
		}

		public event HmiObjectViewDataCreateEventHandler CreateEvent;

		/// <summary>
		/// Disposes the cells still alive, then empties the cache. Cells already collected are
		/// skipped, and the next GetCell builds fresh ones.
		/// </summary>
		public void ClearCells()
		{
			if(0 < cells.Count)
			{
				foreach(string colIdent in cells.Keys)
				{
					WeakReference weak = cells[colIdent] as WeakReference;
					if(null != weak)
					{
						CellDescription cell = weak.Target as CellDescription;
						if(null != cell)
							cell.Dispose();
					}
				}
				cells.Clear();
			}
		}

		public EventTypes RowHeaderEventTypes
		{
			get
			{
				return this.rowHeaderEventTypes;
			}
			set
			{
				this.rowHeaderEventTypes = value;
			}
		}

		public string RowHeaderChangedProperties
		{
			get
			{
				return this.rowHeaderChangedProperties;
			}
			set
			{
				this.rowHeaderChangedProperties = value;
			}
		}

		#region IDisposable Members
		/// <summary>
		/// There is no finalizer, so subscriptions and cells are released only when Dispose is
		/// called.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Unhooks first so that no collection events arrive while the collection and cells are
		/// being released.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				UnhookEvents();
				if(null != collection)
					collection.DisposeIfNoListener();
				ClearCells();
			}
		}
		#endregion

		private EventTypes rowHeaderEventTypes;
		private string rowHeaderChangedProperties;
		/// <summary>
		/// Column count above which identifier lookups switch from a linear search to the index
		/// cache.
		/// </summary>
		private const int limitUseCachedIndices = 50;
		private bool usingCachedIndices = false;
		/// <summary>
		/// Set once a cache build fails; from then on the cache is never tried again.
		/// </summary>
		private bool abortedCacheIndices = false;
		protected bool hooked = false;
		private IHmiObjectCollection collection;
		private string[] columnIdentifiers;
		private Hashtable columns;
		private HmiObjectRowHeaderColumn rowHeaderColumn;
		/// <summary>
		/// Maps a column identifier joined with an object Id to a WeakReference, so cached cells
		/// can be collected while the view lives.
		/// </summary>
		private Hashtable cells = new Hashtable();
		private IndexCache indexCache = new IndexCache();

		/// <summary>
		/// DefaultRow has no cells. The row header column is served by the row header column
		/// object, and other cells are cached per column and object Id. A dead weak reference is
		/// refilled in place instead of adding a second entry.
		/// </summary>
		internal CellDescription GetCell(string colIdent, object rowIdent)
		{
			if(rowIdent == AreaDescription.DefaultRow)
				return null;
			
			if("_rowheadercolumn_" == colIdent)
				return rowHeaderColumn[rowIdent];
			
			IHmiObject dpro = ConvertToIHmiObject(rowIdent);
			if(null != dpro)
			{
				string colIdIdent = colIdent + dpro.Id.ToString();
				WeakReference weakReference = cells[colIdIdent] as WeakReference;
				CellDescription retVal = null;
				if(null != weakReference)
					retVal = weakReference.Target as CellDescription;
				if(null == retVal)
				{
					retVal = GetCellDescription(colIdent, rowIdent);
					if(null != weakReference)
						weakReference.Target = retVal;
					else
						cells.Add(colIdIdent, new WeakReference(retVal));
				}
				return retVal;
			}

			return null;
		}
		
		/// <summary>
		/// Cells are read-only through this view; any call throws.
		/// </summary>
		internal void SetCell(string colIdent, object rowIdent, CellDescription cell)
		{
			throw new NotImplementedException("HmiObjectViewData.SetCell: Setting a cell is not supported");
		}

		/// <summary>
		/// A column without an entry in the table uses its identifier as the property name. Columns
		/// added by InsertColumn use the identifier both ways.
		/// </summary>
		protected string GetPropertyName(string colIdent)
		{
			HmiObjectColumn column = null != colIdent ? columns[colIdent] as HmiObjectColumn : null;
			if(null == column)
				return colIdent;

			return column.PropertyName;
		}

		protected IDictionary GetReferredProperty2Property(string colIdent)
		{
			HmiObjectColumn column = null != colIdent ? columns[colIdent] as HmiObjectColumn : null;
			if(null == column)
				return null;

			return column.ReferredProperty2Property;
		}

		/// <summary>
		/// Subscribes only when the collection implements IHmiObjectCollectionEvents, and hooked
		/// becomes true only then. Non-dynamic collections connect the named events and get batched
		/// delayed handlers; dynamic collections get immediate per-object handlers. The device type
		/// change event and member selector changes are subscribed in both cases.
		/// </summary>
		public virtual void HookEvents()
		{
			if(!hooked)
			{
				IHmiObjectCollectionEvents collectionEvents = collection as IHmiObjectCollectionEvents;
				if(null != collectionEvents)
				{
					if (!collection.Dynamic)
					{
						((IHmiObjectCollectionEvents2)collection).ConnectToEvent("ObjectCreated");
						((IHmiObjectCollectionEvents2)collection).ConnectToEvent("ObjectDeleted");
						((IHmiObjectCollectionEvents2)collection).ConnectToEvent("ObjectMoved");
						((IHmiObjectCollectionEvents2)collectionEvents).DelayedObjectAddedEvent += new RecordDelayEventHandler(this.HandleDelayedObjectAdded);
						((IHmiObjectCollectionEvents2)collectionEvents).DelayedObjectRemovedEvent += new RecordDelayEventHandler(this.HandleDelayedObjectRemoved);
						((IHmiObjectCollectionEvents2)collectionEvents).DelayedHierarchyChangedEvent += new RecordDelayEventHandler(this.HandleDelayedHierarchyChanged);
					}
					else
					{
						collectionEvents.ObjectAddedEvent += new HmiObjectEventHandler(this.HandleObjectAdded);
						collectionEvents.ObjectRemovedEvent += new HmiObjectEventHandler(this.HandleObjectRemoved);
						collectionEvents.ObjectPositionChangedEvent += new HmiObjectEventHandler(this.HandleObjectPositionChanged);
					}
					if(null != collection.Manager)
					{
						IEventManager eventManager = collection.Manager.Context.GetService(typeof(IEventManager)) as IEventManager;
						if(null != eventManager)
						{
							IEvent evt = eventManager["DeviceTypeChanging"];
							if(null != evt)
								evt.Targets += new DeviceTypeChangeEventHandler(this.HandleDeviceTypeChanging);
						}
					}
					if(null != collection.MemberSelector)
						collection.MemberSelector.MemberSelectorChanged += new MemberSelectorChangedEventHandler(this.HandleMemberSelectorChanged);

					hooked = true;
				}
			}
		}

		/// <summary>
		/// Must take the same Dynamic branch as HookEvents. Removing a newly built delegate works
		/// because delegates compare equal when target and method match.
		/// </summary>
		public virtual void UnhookEvents()
		{
			if(hooked)
			{
				IHmiObjectCollectionEvents collectionEvents = collection as IHmiObjectCollectionEvents;
				if(null != collectionEvents)
				{
					if (!collection.Dynamic)
					{
						((IHmiObjectCollectionEvents2)collection).DisconnectFromEvent("ObjectCreated");
						((IHmiObjectCollectionEvents2)collection).DisconnectFromEvent("ObjectDeleted");
						((IHmiObjectCollectionEvents2)collection).DisconnectFromEvent("ObjectMoved");
						((IHmiObjectCollectionEvents2)collectionEvents).DelayedObjectAddedEvent -= new RecordDelayEventHandler(this.HandleDelayedObjectAdded);
						((IHmiObjectCollectionEvents2)collectionEvents).DelayedObjectRemovedEvent -= new RecordDelayEventHandler(this.HandleDelayedObjectRemoved);
						((IHmiObjectCollectionEvents2)collectionEvents).DelayedHierarchyChangedEvent -= new RecordDelayEventHandler(this.HandleDelayedHierarchyChanged);
					}
					else
					{
						collectionEvents.ObjectAddedEvent -= new HmiObjectEventHandler(this.HandleObjectAdded);
						collectionEvents.ObjectRemovedEvent -= new HmiObjectEventHandler(this.HandleObjectRemoved);
						collectionEvents.ObjectPositionChangedEvent -= new HmiObjectEventHandler(this.HandleObjectPositionChanged);
					}
					if(null != collection.Manager)
					{
						IEventManager eventManager = collection.Manager.Context.GetService(typeof(IEventManager)) as IEventManager;
						if(null != eventManager)
						{
							IEvent evt = eventManager["DeviceTypeChanging"];
							if(null != evt)
								evt.Targets -= new DeviceTypeChangeEventHandler(this.HandleDeviceTypeChanging);
						}
					}
					if(null != collection.MemberSelector)
						collection.MemberSelector.MemberSelectorChanged -= new MemberSelectorChangedEventHandler(this.HandleMemberSelectorChanged);

					hooked = false;
				}
			}
		}

		private void HandleObjectAdded(object sender, HmiObjectEventArgs args)
		{
			DoHandleObjectAdded(sender, args);
		}

		/// <summary>
		/// Collects the base objects of every valid entry in the batch and reports them in one Rows
		/// change. The element count equals the number of objects collected, and nothing is raised
		/// when none are valid.
		/// </summary>
		private void HandleDelayedObjectAdded(object sender, RecordEventArgs args)
		{
			// Post a matrix change event
			if(null != MatrixChangedEvent)
			{
				MatrixChangeEventArgs changeArgs = new MatrixChangeEventArgs();
				changeArgs.EventType  = MatrixChangeEventArgs.MatrixChangeType.Rows;
				changeArgs.NumOfElements = 0;
				
				System.Collections.IList addedItems = new System.Collections.ArrayList();

				for(int index = 0; index < args.Args.Count; index++)
				{
					HmiObjectEventArgs objArgs = args.Args[index] as HmiObjectEventArgs;
					if(null != objArgs && null != objArgs.Object)
					{
						addedItems.Add(objArgs.Object.BaseHmiObject);
						++changeArgs.NumOfElements;
					}
				}

				if(0 < addedItems.Count)
				{
					object[] rowIdent = new object[addedItems.Count];
					addedItems.CopyTo(rowIdent, 0);
					changeArgs.Identifiers = rowIdent;

					MatrixChangedEvent(changeArgs);
				}
			}
		}

		/// <summary>
		/// A collection event argument overrides the element count of 1 with its own Count, while
		/// only the event's single object is listed as the identifier.
		/// </summary>
		private void DoHandleObjectAdded(object sender, HmiObjectEventArgs args)
		{
			// fire any events
			if(null != MatrixChangedEvent && null != args && null != args.Object)
			{
				MatrixChangeEventArgs changeArgs = new MatrixChangeEventArgs();
				changeArgs.EventType  = MatrixChangeEventArgs.MatrixChangeType.Rows;
				changeArgs.NumOfElements = 1;

				if(args is HmiObjectCollectionEventArgs)
					changeArgs.NumOfElements = ((HmiObjectCollectionEventArgs)args).Count;
				changeArgs.Identifiers = new object[] { args.Object.BaseHmiObject };

				MatrixChangedEvent(changeArgs);
			}
		}
		private void HandleObjectRemoved(object sender, HmiObjectEventArgs args)
		{
			DoHandleObjectRemoved(sender, args);
		}

		/// <summary>
		/// Removals are reported as a negative element count. For example, three removed objects
		/// give NumOfElements -3 with three identifiers.
		/// </summary>
		private void HandleDelayedObjectRemoved(object sender, RecordEventArgs args)
		{
			// Post a matrix change event
			if( null != MatrixChangedEvent)
			{
				MatrixChangeEventArgs changeArgs = new MatrixChangeEventArgs();
				changeArgs.EventType  = MatrixChangeEventArgs.MatrixChangeType.Rows;
				changeArgs.NumOfElements = 0;
				
				System.Collections.IList removedItems = new System.Collections.ArrayList();

				for(int index = 0; index < args.Args.Count; index++)
				{
					HmiObjectEventArgs objArgs = args.Args[index] as HmiObjectEventArgs;
					if(null != objArgs && null != objArgs.Object)
					{
						removedItems.Add(objArgs.Object.BaseHmiObject);
						--changeArgs.NumOfElements;
					}
				}

				if(0 < removedItems.Count)
				{
					object[] rowIdent = new object[removedItems.Count];
					removedItems.CopyTo(rowIdent, 0);
					changeArgs.Identifiers = rowIdent;

					MatrixChangedEvent(changeArgs);
				}
			}

		}

		/// <summary>
		/// Hierarchy changes are reported as Values changes, so the grid refreshes the listed rows
		/// instead of adding or removing them.
		/// </summary>
		private void HandleDelayedHierarchyChanged(object sender, RecordEventArgs args)
		{
			// Post a matrix change event
			if( null != MatrixChangedEvent)
			{
				MatrixChangeEventArgs changeArgs = new MatrixChangeEventArgs();
				changeArgs.EventType  = MatrixChangeEventArgs.MatrixChangeType.Values;
				changeArgs.NumOfElements = 0;
				
				System.Collections.IList changedItems = new System.Collections.ArrayList();

				for(int index = 0; index < args.Args.Count; index++)
				{
					HmiObjectEventArgs objArgs = args.Args[index] as HmiObjectEventArgs;
					if(null != objArgs && null != objArgs.Object)
					{
						changedItems.Add(objArgs.Object.BaseHmiObject);
						++changeArgs.NumOfElements;
					}
				}

				if(0 < changedItems.Count)
				{
					object[] rowIdent = new object[changedItems.Count];
					changedItems.CopyTo(rowIdent, 0);
					changeArgs.Identifiers = rowIdent;

					MatrixChangedEvent(changeArgs);
				}
			}
		}

		private void DoHandleObjectRemoved(object sender, HmiObjectEventArgs args)
		{
			// fire any events
			if(null != MatrixChangedEvent && null != args && null != args.Object)
			{
				MatrixChangeEventArgs changeArgs = new MatrixChangeEventArgs();
				changeArgs.EventType  = MatrixChangeEventArgs.MatrixChangeType.Rows;
				// A single removal is signalled by an element count of -1.
				changeArgs.NumOfElements = -1;

				changeArgs.Identifiers = new object[] { args.Object.BaseHmiObject };

				MatrixChangedEvent(changeArgs);
			}
		}

		private void HandleObjectPositionChanged(object sender, HmiObjectEventArgs args)
		{
			DoHandleObjectPositionChanged(sender, args);
		}

		private void DoHandleObjectPositionChanged(object sender, HmiObjectEventArgs args)
		{
			// Fire any events
			if(null != MatrixChangedEvent && null != args && null != args.Object)
			{
				MatrixChangeEventArgs changeArgs = new MatrixChangeEventArgs();
				// A move is reported as a value change of the moved row, not as a removal and
				// re-insertion.
				changeArgs.EventType = MatrixChangeEventArgs.MatrixChangeType.Values;
				changeArgs.NumOfElements = 1;
				changeArgs.Identifiers = new object[] { args.Object.BaseHmiObject };

				MatrixChangedEvent(changeArgs);
			}
		}

		/// <summary>
		/// Cached cells are discarded because they were built for the previous device type.
		/// </summary>
		protected virtual void HandleDeviceTypeChanging(object sender, DeviceTypeChangeEventArgs args)
		{
			ClearCells();
		}

		/// <summary>
		/// Lets derived classes raise the event; null arguments are ignored.
		/// </summary>
		protected void FireMatrixChangedEvent(MatrixChangeEventArgs matrixChangeArgs)
		{
			if(null != this.MatrixChangedEvent && null != matrixChangeArgs)
				this.MatrixChangedEvent(matrixChangeArgs);
		}

		private void HandleMemberSelectorChanged(object sender, MemberSelectorChangedEventArgs args)
		{
			// Only a change that includes the Filter flag clears the cells; other selector changes
			// keep them.
			if(null != args && MemberSelectorChangeFlags.Filter == (args.Flags & MemberSelectorChangeFlags.Filter))
				ClearCells();
		}

		protected virtual void OnCreate(HmiObjectViewDataCreateEventArgs args)
		{
			if (this.CreateEvent != null)
			{
				this.CreateEvent(this, args);
            }
		}

		/// <summary>
		/// Objects that implement IPropertyAccess get a PropertyAttribute; all others use the
		/// general ObjectAttribute.
		/// </summary>
		public virtual ObjectAttribute ObjectAttributeFactory(object referredObject, string member)
		{
			if(referredObject is IPropertyAccess)
				return new PropertyAttribute(referredObject, member);
			return new ObjectAttribute(referredObject, member);
		}

		protected virtual ItemHashtable GetItemHash(string colIdent)
		{
			HmiObjectColumn column = null != colIdent ? columns[colIdent] as HmiObjectColumn : null;
			if(null == column)
				return null;

			return column.ItemHash;
		}

		/// <summary>
		/// Binds the cell to the object's InstanceProxy when it has one, otherwise to the object
		/// itself, using the column's property name, item table and referred-property map.
		/// </summary>
		protected virtual CellDescription GetCellDescription(string colIdent, object rowIdent)
		{
			IHmiObject dpro = ConvertToIHmiObject(rowIdent);
			if (null == dpro)
				return null;

			return new HmiObjectCellDescription(ObjectAttributeFactory(null != dpro.InstanceProxy?dpro.InstanceProxy:dpro, GetPropertyName(colIdent)), GetItemHash(colIdent), GetReferredProperty2Property(colIdent));
		}

		/// <summary>
		/// AllColumns is replaced by the view's own identifier array, not a copy. Otherwise the
		/// request array is rewritten in place: edge markers become the first or last identifier,
		/// unknown identifiers become null, and the row header and category markers are left as
		/// they are.
		/// </summary>
		private void ResolveColumns(AreaDescription areaDescription)
		{
			if(AreaDescription.AllColumns == areaDescription.ColumnIdentifiers)
			{
				areaDescription.ColumnIdentifiers = columnIdentifiers;
				return;
			}

			// test them
			for(int ctrl = 0; ctrl < areaDescription.ColumnIdentifiers.Length; ++ctrl)
			{
				if("_mostleftcolumn_" == areaDescription.ColumnIdentifiers[ctrl])
					areaDescription.ColumnIdentifiers[ctrl] = columnIdentifiers[0];
				else if("_mostrightcolumn_" == areaDescription.ColumnIdentifiers[ctrl])
					areaDescription.ColumnIdentifiers[ctrl] = columnIdentifiers[columnIdentifiers.Length - 1];
				else
				{
					if("_rowheadercolumn_" == areaDescription.ColumnIdentifiers[ctrl])
						continue;
					if("_categorycolumn_" == areaDescription.ColumnIdentifiers[ctrl])
						continue;
					if(0 > Array.IndexOf(columnIdentifiers, areaDescription.ColumnIdentifiers[ctrl]))
						areaDescription.ColumnIdentifiers[ctrl] = null;
				}
			}
		}

		/// <summary>
		/// Only the TopRow and BottomRow markers are replaced, in place, by real rows. Other
		/// identifiers are passed on unchecked, and on an empty collection both markers resolve to
		/// null.
		/// </summary>
		private IAreaData RetrieveRowsRandom(AreaDescription areaDescription)
		{
			HmiObjectAreaData retVal = new HmiObjectAreaData(this);
			retVal.ContainedArea = areaDescription;

			for(int ctrl = 0; ctrl < ((object[])areaDescription.RowIdentifiers).Length; ++ctrl)
			{
				object rowIdent = ((object[])areaDescription.RowIdentifiers)[ctrl];
				if(rowIdent == AreaDescription.TopRow)
					((object[])areaDescription.RowIdentifiers)[ctrl] = RowFromIndex(0);
				if(rowIdent == AreaDescription.BottomRow)
					((object[])areaDescription.RowIdentifiers)[ctrl] = RowFromIndex(GetRowCount() - 1);
			}

			return retVal;
		}

		/// <summary>
		/// Turns a start row plus NumOfRows into an explicit row list. With no start row, index 0
		/// and count 0 make LoadObjects return every row.
		/// </summary>
		private IAreaData RetrieveRowsSequential(AreaDescription areaDescription)
		{
			
			int index = 0, count = 0;
			bool invert = false;
			object checkObj = null;
			if(null != areaDescription.StartingRowIdentifier)
			{
				if(areaDescription.StartingRowIdentifier == AreaDescription.DefaultRow 
					|| areaDescription.StartingRowIdentifier == AreaDescription.TopRow 
					|| areaDescription.StartingRowIdentifier == AreaDescription.BottomRow)
				{
					object rowId = areaDescription.StartingRowIdentifier;
					if(AreaDescription.DefaultRow == rowId)
						return GetEmptyAreaData(areaDescription);
					else if(AreaDescription.TopRow == rowId)
					{
						index = 0;
						count = areaDescription.NumOfRows;
						// From TopRow, int.MaxValue - 2 or a negative count gives only the top
						// row, int.MaxValue - 1 gives count 0, which means every row, and n gives
						// n + 1 rows. For example, n = 3 returns rows 0 to 3.
						if(int.MaxValue - 2 == count)
							count = 1;
						else if(int.MaxValue - 1 == count)
							count = 0;
						else if(0 > count)
							count = 1;
						else
							++count;
					}
					else if(AreaDescription.BottomRow == rowId)
					{

						index = GetRowCount() - 1;
						count = areaDescription.NumOfRows;
						// From BottomRow, int.MaxValue - 1 or a positive n gives only the last
						// row, and int.MaxValue - 2 returns every row in reverse. A negative n
						// steps back: with 10 rows and n = -2, index 7 and count 3 return rows 9,
						// 8 and 7.
						if(int.MaxValue - 1 == count)
							count = 1;
						else if(int.MaxValue - 2 == count)
						{
							index = 0;
							count = 0;
							invert = true;
						}
						else if(0 < count)
							count = 1;
						else
						{
							index += count;
							count = -count + 1;
							invert = true;
						}
					}
					else
						return GetEmptyAreaData(areaDescription);

				}
				else
				{
					// The start row's base object is kept for the check after loading.
					checkObj = areaDescription.StartingRowIdentifier;
            		IHmiObject rowDescr = areaDescription.StartingRowIdentifier as IHmiObject;
					if(null != rowDescr)
						checkObj = rowDescr.BaseHmiObject;
					index = IndexFromRow(areaDescription.StartingRowIdentifier);
					if(0 <= index)
					{
						count = areaDescription.NumOfRows;
						// int.MaxValue - 2 returns the start row and every row before it, last first.
						// Example: start at index 4 gives count 5 and rows 4, 3, 2, 1, 0.
						if(int.MaxValue - 2 == count)
						{
							count = index + 1;
							index = 0;
							invert = true;
						}
						else if(int.MaxValue - 1 == count)
							count = GetRowCount() - index;
						else if (0 > count)
						{
							// Example: start at index 5 with n = -2 gives index 3 and count 3, so
							// rows 5, 4 and 3 are returned. The index is clamped at 0, and the
							// count is reduced to match.
							index += count;
							count = -count + 1;
							if(0 > index)
							{
								count += index;
								index = 0;
							}
							invert = true;
						}
						else
							++count;
					}
				}
			}

			// A start row that was not found yields an empty row list.
			if(0 > index)
				areaDescription.RowIdentifiers = new object[0];
			else
			{
				areaDescription.RowIdentifiers = LoadObjects(index, count, invert);
				// When the first returned row is not the requested start row, the whole result is
				// dropped, so callers never get rows that are not anchored at their start.
				if(null != checkObj && 0 != ((object[])areaDescription.RowIdentifiers).Length && checkObj != ((object[])areaDescription.RowIdentifiers)[0])
					areaDescription.RowIdentifiers = new object[0];
			}
			// The request is rewritten to describe explicit rows only, so the grid does not apply
			// the range again.
			areaDescription.StartingRowIdentifier = null;
			areaDescription.NumOfRows = 0;

			HmiObjectAreaData retVal = new HmiObjectAreaData(this);
			retVal.ContainedArea = areaDescription;
			return retVal;
		}

		private IAreaData GetEmptyAreaData(AreaDescription areaDescription)
		{
			HmiObjectAreaData retVal = new HmiObjectAreaData(this);
			areaDescription.StartingRowIdentifier = null;
			areaDescription.NumOfRows = 0;
			areaDescription.RowIdentifiers = new object[0];
			retVal.ContainedArea = areaDescription;

			return retVal;
		}

		/// <summary>
		/// A count of zero or less, or one above the collection size, means all rows.
		/// LoadContainedChildren is switched off for batches larger than the page size and switched
		/// back on afterwards only if it was on.
		/// </summary>
		private object[] LoadObjects(int startIndex, int numRows, bool invert)
		{
			if(0 > startIndex)
				return new object[] {};

			if(0 >= numRows || numRows > GetRowCount())
				numRows = GetRowCount();

			bool old = collection.LoadContainedChildren;
			if(old && numRows > collection.PageSize)
				collection.LoadContainedChildren = false;

			int requested = numRows;
			object[] retArr = new object[numRows];
			for(int ctrl = startIndex; 0 < requested; ++ctrl)
			{
				object dpro = null;
				int tmpIdx = ctrl;
                // Stack overflow and out-of-memory are rethrown. Any other failure in the indexer
                // ends the read as though the collection had ended.
                try
                {
    				dpro = collection[tmpIdx];
                }
				catch (StackOverflowException)
				{
					throw;
				}
                catch (OutOfMemoryException)
				{
					throw;
				}
				catch(Exception)
				{
                    dpro = null;
				}
                dpro = dpro == null ? null : ((IHmiObject)dpro).BaseHmiObject;
				if(null == dpro)
					break;

				// Inverted reads are stored back to front. For example, start 3 with 3 rows puts
				// rows 5, 4 and 3 into slots 0, 1 and 2, so the start row comes last.
				if(!invert)
					retArr[ctrl - startIndex] = dpro;
				else
					retArr[numRows - (ctrl - startIndex) - 1] = dpro;

				--requested;
			}

			if(old)
				collection.LoadContainedChildren = true;

			return retArr;
		}

		/// <summary>
		/// With no columns given, one column per property of the row type is created. Properties
		/// declared on a type named HmiObject are dropped, except Name, and the rest are sorted
		/// with Name first. Duplicate identifiers make Hashtable.Add throw.
		/// </summary>
		private void InitializeColumns(HmiObjectColumn[] columns)
		{
			if(null == columns || 0 == columns.Length)
			{
				ArrayList propertyDescriptors = new ArrayList(GetProperties());
				for(int index = 0; index < propertyDescriptors.Count; ++index)
				{
					PropertyDescriptor propDescr = propertyDescriptors[index] as PropertyDescriptor;
					if(null != propDescr)
					{
						if((Type)null != propDescr.ComponentType)
						{
							PropertyInfo prop = propDescr.ComponentType.GetProperty(propDescr.Name);
							// The decrement keeps the loop index on the element that moved into
							// the removed slot.
							if ((PropertyInfo)null != prop && prop.DeclaringType.Name == "HmiObject" && prop.Name != "Name")
								propertyDescriptors.RemoveAt(index--);
						}
					}
				}
				propertyDescriptors.Sort(new PropertyDescriptorComparer());
				columns = new HmiObjectColumn[propertyDescriptors.Count];
				for(int ctrl = 0; ctrl < propertyDescriptors.Count; ++ctrl)
				{
					PropertyDescriptor pd = propertyDescriptors[ctrl] as PropertyDescriptor;
					columns[ctrl] = new HmiObjectColumn(pd.Name, pd.Name);
				}
			}

			columnIdentifiers = new String[columns.Length];
			for(int ctrl = 0; ctrl < columns.Length; ++ctrl)
				columnIdentifiers[ctrl] = columns[ctrl].ColumnIdentifier;

			bool cacheCreated;
			if(UsingCachedIndices(out cacheCreated) && !cacheCreated)
				BuildCachedIndices();

			this.columns = new Hashtable();
			for(int ctrl = 0; ctrl < columns.Length; ++ctrl)
				this.columns.Add(columns[ctrl].ColumnIdentifier, columns[ctrl]);
		}

		/// <summary>
		/// Expects the full new column array, whose last element is the added column, while the
		/// current identifier array is one shorter. For example, 3 identifiers and 4 columns copy
		/// the 3 and set the fourth.
		/// </summary>
		protected void RunTimeAddColumn(HmiObjectColumn[] columns)
		{
			if(null != columnIdentifiers)
			{
				string[] colIdent = new String[columns.Length - 1];
				columnIdentifiers.CopyTo(colIdent, 0);
				columnIdentifiers = new String[columns.Length];
				colIdent.CopyTo(columnIdentifiers, 0);
			}
			else if(null == columnIdentifiers && 0 != columns.Length)
				columnIdentifiers = new String[columns.Length];

			if(null != columnIdentifiers)
				columnIdentifiers[columns.Length - 1] = columns[columns.Length - 1].ColumnIdentifier;

			bool cacheCreated;
			if(UsingCachedIndices(out cacheCreated) && !cacheCreated)
				BuildCachedIndices();

			if(null == this.columns)
				this.columns = new Hashtable();
			this.columns.Add(columns[columns.Length - 1].ColumnIdentifier, columns[columns.Length - 1]);
		}

		/// <summary>
		/// Linear search by exact name; -1 when no property matches.
		/// </summary>
		private int IndexOfProperty(PropertyInfo[] properties, string name)
		{
			for(int ctrl = 0; ctrl < properties.Length; ++ctrl)
				if(name == properties[ctrl].Name)
					return ctrl;

			return -1;
		}

		private void InitializeRowHeaderColumn(HmiObjectRowHeaderColumn rowHeaderColumn)
		{
			if(null == rowHeaderColumn)
				rowHeaderColumn = new HmiObjectRowHeaderColumn(this);
			this.rowHeaderColumn = rowHeaderColumn;
		}

		/// <summary>
		/// Prefers the manager's prototype instance, so instance-level descriptors are used. It
		/// falls back to the collection's HmiType and returns null when neither is available.
		/// </summary>
		private PropertyDescriptorCollection GetProperties()
		{
			PropertyDescriptorCollection propDescrColl = null;
            if (null != collection && null != collection.Manager)
				propDescrColl = TypeDescriptor.GetProperties(collection.Manager.GetHmiPrototype());
			if(null == propDescrColl)
			{
				if(null != collection && (Type)null != collection.HmiType)
					propDescrColl = TypeDescriptor.GetProperties(collection.HmiType);
			}

			return propDescrColl;

		}

		/// <summary>
		/// Rows form a flat list, so every row is at level 0 and none has a parent.
		/// </summary>
		public virtual int GetHierarchyLevel(object rowIdent)
		{
			return 0;
		}

		public virtual object GetParent(object rowIdent)
		{
			return null;
		}

		/// <summary>
		/// Categories are not supported by this view, so insertion returns null.
		/// </summary>
		public virtual IAreaData InsertCategory(object startingCategoryIdent, bool directionFlag, object newCategoryIdent, object categoryDescriptor)
		{
			return null;
		}

		public virtual void DeleteCategory(object[] categoryIdents)
		{
		}

		public virtual System.Collections.IList CategoryList
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// The cache is first built when the column count exceeds 50. cacheCreated tells callers
		/// that this call just built it, so they skip a second build. The method expects
		/// columnIdentifiers to be set.
		/// </summary>
		private bool UsingCachedIndices(out bool cacheCreated)
		{
			cacheCreated = false;

			if (abortedCacheIndices)
				return false;

			if (false == usingCachedIndices && limitUseCachedIndices < columnIdentifiers.GetLength(0))
			{
				if (BuildCachedIndices())
				{
					usingCachedIndices = true;
					cacheCreated = true;
				}
			}

			return usingCachedIndices;
		}

		/// <summary>
		/// A failed build disables caching for the rest of the view's life.
		/// </summary>
		private bool BuildCachedIndices()
		{
			bool worked = indexCache.BuildIndices(columnIdentifiers);

			if (false == worked)
				abortedCacheIndices = true;

			return worked;
		}

		/// <summary>
		/// Sorts Name before every other property. A null descriptor sorts before a non-null one,
		/// and the rest compare by name using String.Compare's culture-sensitive ordering.
		/// </summary>
		private class PropertyDescriptorComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				PropertyDescriptor px = x as PropertyDescriptor;
				PropertyDescriptor py = y as PropertyDescriptor;

				if(null != px && "Name" == px.Name)
				{
					if(px != py)
						return -1;
					else
						return 0;
				}
				else
				{
					if(null != py && "Name" == py.Name)
					{
						if(px != py)
							return 1;
						else
							return 0;
					}
				}

				if(null == px ^ null == py)
				{
					if(null != px)
						return 1;
					return -1;
				}

				if(null != px)
					return String.Compare(px.Name, py.Name);

				return 0;
			}
		}
	}
}
