/*
 * Supplies grid data listing the process events that trigger a block, one row per event, with
 * Source, Channel, Event, Tag and Priority columns plus a row header column. The collection
 * constructor calls InsertRow once per event. Each of those calls takes the next event through the
 * shared Index cursor and wraps it in a GridTriggerData that becomes the row identifier.
 * GridTriggerData finds the working context from the event's project, loads a hardware facade
 * once, and asks it for the event's channel data, keeping placeholder texts when the call reports
 * failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource.Core;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic;

public sealed class GridTriggerViewData : ViewData
{
	private readonly MultiLanguageString m_SourceColumnString = new MultiLanguageString("TriggerSource", typeof(PropertiesNames));

	private readonly MultiLanguageString m_ChannelColumnString = new MultiLanguageString("TriggerCallEvents", typeof(PropertiesNames));

	private readonly MultiLanguageString m_EventColumnString = new MultiLanguageString("TriggerEvent", typeof(PropertiesNames));

	private readonly MultiLanguageString m_TagColumnString = new MultiLanguageString("TriggerTag", typeof(PropertiesNames));

	private readonly MultiLanguageString m_PriorityColumnString = new MultiLanguageString("TriggerPriority", typeof(PropertiesNames));

	/// <summary>
	/// Cursor into m_Events, advanced by every event-backed InsertRow and never reset, so the k-th
	/// insertion reads event k-1.
	/// </summary>
	private int m_Index;

	private long m_RowCount;

	private ICoreObjectCollection m_Events;

	private int Index
	{
		get
		{
			return m_Index;
		}
		set
		{
			m_Index = value;
		}
	}

	private long RowCount => m_RowCount;

	public GridTriggerViewData()
	{
		// Assigns m_RowCount to itself through the RowCount property, so it stays at its default
		// of 0.
		m_RowCount = RowCount;
		// The second argument of each column matches a public property name of GridTriggerData,
		// the object used as the row identifier.
		AddColumn(m_SourceColumnString.ToString(), "Source", null, 0);
		AddColumn(m_ChannelColumnString.ToString(), "Channel", null, 0);
		AddColumn(m_EventColumnString.ToString(), "Event", null, 0);
		AddColumn(m_TagColumnString.ToString(), "Tag", null, 0);
		AddColumn(m_PriorityColumnString.ToString(), "Priority", null, 0);
		AddColumn("_rowheadercolumn_", "RowCaption", null, 1);
	}

	public GridTriggerViewData(long RowCount, long ColumnCount, bool supportUITypeEditors, ICoreObjectCollection events)
	{
		m_RowCount = RowCount;
		AddColumn(m_SourceColumnString.ToString(), "Source", null, 0);
		AddColumn(m_ChannelColumnString.ToString(), "Channel", null, 0);
		AddColumn(m_EventColumnString.ToString(), "Event", null, 0);
		AddColumn(m_TagColumnString.ToString(), "Tag", null, 0);
		AddColumn(m_PriorityColumnString.ToString(), "Priority", null, 0);
		AddColumn("_rowheadercolumn_", "RowCaption", null, 1);
		object startingRowIdentifier = AreaDescription.DefaultRow;
		if (events != null)
		{
			// m_Events must be set before the loop, because InsertRow takes the event-backed
			// branch only when it is non-null; with 3 events the loop inserts 3 rows and leaves
			// Index at 3, and with null events no rows are inserted.
			m_Events = events;
			for (int i = 0; i < events.Count; i++)
			{
				InsertRow(startingRowIdentifier, directionFlag: true, null, null);
			}
		}
	}

	/// <summary>
	/// While m_Events is set, the caller's newRowIdentifier and unaffectedColumns are ignored, and
	/// the row is keyed by a new GridTriggerData for the event at Index.
	/// </summary>
	public override IAreaData InsertRow(object startingRowIdentifier, bool directionFlag, object newRowIdentifier, IList unaffectedColumns)
	{
		IAreaData onlyRow = null;
		GridTriggerData gridTriggerData = null;
		if (m_Events != null)
		{
			gridTriggerData = new GridTriggerData(m_Events[Index]);
			RowHeaderObject item = new RowHeaderObject("");
			Index++;
			onlyRow = base.InsertRow(startingRowIdentifier, directionFlag, gridTriggerData, null);
			// Relies on base.InsertRow having stored an ArrayList for the new identifier in
			// RowCellAssoc; the data object and an empty-caption row header are then appended to
			// it.
			ArrayList arrayList = (ArrayList)RowCellAssoc[gridTriggerData];
			arrayList.Add(gridTriggerData);
			arrayList.Add(item);
		}
		else
		{
			onlyRow = base.InsertRow(startingRowIdentifier, directionFlag, newRowIdentifier, unaffectedColumns);
		}
		return onlyRow;
	}

	/// <summary>
	/// Returns null for every row, so the grid shows the events as a flat list.
	/// </summary>
	public override object GetParent(object rowIdentifier)
	{
		if (rowIdentifier != null)
		{
			ArrayList arrayList = RowCellAssoc[rowIdentifier] as ArrayList;
			_ = arrayList[0];
		}
		return null;
	}

	/// <summary>
	/// Internal class for cells with Events
	/// </summary>
	private class GridTriggerData
	{
		private IHwcnBasicsFacade m_Facade;

		private IWorkingContext m_WorkingContext;

		private ICoreObject m_CoreObject;

		/// <summary>
		/// These defaults are what the grid shows when the event is null, no facade is available,
		/// or GetChannelInfo returns false.
		/// </summary>
		private string m_Source = "";

		private string m_Channel = "??.?";

		private string m_EventName = "";

		private string m_Tag = "<none defined>";

		private int m_Priority = -1;

		public string Source => m_Source;

		public string Channel => m_Channel;

		public string Event => m_EventName;

		public string Tag => m_Tag;

		public int Priority => m_Priority;

		/// <summary>
		/// Re-resolved on each read while the event object is set and its project root offers an
		/// IWorkingContextProvider; otherwise the last resolved value, initially null, is returned.
		/// </summary>
		internal IWorkingContext WorkingContext
		{
			get
			{
				if (m_CoreObject != null && m_CoreObject.Context.Persistence.ProjectContext.EnvironmentRootObject.GetCoreService(typeof(IWorkingContextProvider)) is IWorkingContextProvider workingContextProvider)
				{
					m_WorkingContext = workingContextProvider.WorkingContext;
				}
				return m_WorkingContext;
			}
		}

		/// <summary>
		/// Loaded on first use and cached; this needs a non-null WorkingContext, or the first
		/// access throws.
		/// </summary>
		private IHwcnBasicsFacade IHwcnBasicsFacade
		{
			get
			{
				if (m_Facade == null)
				{
					m_Facade = WorkingContext.DlcManager.LoadByDlcId<IHwcnBasicsFacade>(DlcIds.Hwcn.HwcnBasicsFacade);
				}
				return m_Facade;
			}
		}

		/// <summary>
		/// The facade call reads the event under "ProcessEvent" and writes its outputs back into
		/// the same NameObjectCollection; the 3 is only the collection's starting size.
		/// </summary>
		public GridTriggerData(ICoreObject myEvent)
		{
			m_CoreObject = myEvent;
			if (myEvent != null && IHwcnBasicsFacade != null)
			{
				object result;
				NameObjectCollection nameObjectCollection = new NameObjectCollection(3);
				nameObjectCollection.Add("ProcessEvent", myEvent);
				IHwcnBasicsFacade.CallMethod("GetChannelInfo", "IECPL", nameObjectCollection, out result);
				// result must be a boxed bool, and on success the five entries must have the cast
				// types, or the constructor throws.
				if ((bool)result)
				{
					m_Channel = (string)nameObjectCollection["ChannelAddress"];
					m_Tag = (string)nameObjectCollection["TagName"];
					m_Priority = (int)nameObjectCollection["EventPriority"];
					m_EventName = (string)nameObjectCollection["EventName"];
					m_Source = (string)nameObjectCollection["EventSourceName"];
				}
			}
		}
	}
}
