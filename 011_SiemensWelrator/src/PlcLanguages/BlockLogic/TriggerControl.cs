/*
 * Displays, in a grid, the process events assigned to the block behind a property adapter. The
 * constructor sets up five columns and an initial BrowsableViewData built from m_EventHandler,
 * which is still null at that point. Setting IControlFacade.Adapter replaces that data. It
 * resolves the adapter's core object to its business-logic block, asks the block's OB event
 * manager for the events, and installs a GridTriggerViewData with one row per event, or an empty
 * one. It then fits the five columns to their content. The Writing and Written events accept
 * subscribers but keep none.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Exceptions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.GridView.BrowsableObjectView;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Dnd;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource.Core;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource.Core.HmiAccess.S71500;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic;

public sealed class TriggerControl : Grid, IControlFacade, IDisposable
{
	private readonly MultiLanguageString m_SourceColumnString = new MultiLanguageString("TriggerSource", typeof(PropertiesNames));

	private readonly MultiLanguageString m_ChannelColumnString = new MultiLanguageString("TriggerCallEvents", typeof(PropertiesNames));

	private readonly MultiLanguageString m_EventColumnString = new MultiLanguageString("TriggerEvent", typeof(PropertiesNames));

	private readonly MultiLanguageString m_TagColumnString = new MultiLanguageString("TriggerTag", typeof(PropertiesNames));

	private readonly MultiLanguageString m_PriorityColumnString = new MultiLanguageString("TriggerPriority", typeof(PropertiesNames));

	private IPropertyAdapter m_PropertyApapter;

	private ICoreObject m_CoreObject;

	private string m_Tag;

	private ICoreObjectCollection m_EventHandler;

	private ICoreObjectCollection m_Events;

	private IContainer components;

	private BrowsableColumn[] m_BrowsableColumnList;

	private BrowsableViewData m_BrowsableViewData;

	/// <summary>
	/// A null adapter is stored, but the grid keeps its current data.
	/// </summary>
	IPropertyAdapter IControlFacade.Adapter
	{
		get
		{
			return m_PropertyApapter;
		}
		set
		{
			m_PropertyApapter = value;
			if (m_PropertyApapter != null)
			{
				m_CoreObject = m_PropertyApapter.PropertyValue as ICoreObject;
				// The property value is taken as an ICoreObject. If no event manager is found,
				// m_Events is left null.
				IBlock businessLogic = ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(m_CoreObject) as IBlock;
				IOBEventManager eventManager = InternalUtilities.GetLanguageService<IOBEventManager>(businessLogic);
				// Cleared first, so events from a previous adapter never remain when the new block
				// has no event manager.
				m_Events = null;
				if (eventManager != null)
				{
					m_Events = eventManager.GetEvents(m_CoreObject);
				}
				// With, say, 2 events the grid gets two rows built from them; with none the
				// parameterless GridTriggerViewData gives columns only.
				if (m_Events != null && m_Events.Count > 0)
				{
					base.Body.GridData = new GridTriggerViewData(4L, 5L, supportUITypeEditors: false, m_Events);
					DoOperation();
					string[] columnList = new string[5]
					{
						m_SourceColumnString.ToString(),
						m_ChannelColumnString.ToString(),
						m_EventColumnString.ToString(),
						m_TagColumnString.ToString(),
						m_PriorityColumnString.ToString()
					};
					// The titles passed here are the same localized strings GridTriggerViewData
					// uses for its columns; the row header column is not included.
					base.Body.OptimizeColumns(columnList);
				}
				else
				{
					base.Body.GridData = new GridTriggerViewData();
					DoOperation();
					string[] columnList2 = new string[5]
					{
						m_SourceColumnString.ToString(),
						m_ChannelColumnString.ToString(),
						m_EventColumnString.ToString(),
						m_TagColumnString.ToString(),
						m_PriorityColumnString.ToString()
					};
					base.Body.OptimizeColumns(columnList2);
				}
			}
		}
	}

	string IControlFacade.Tag
	{
		get
		{
			return m_Tag;
		}
		set
		{
			m_Tag = value;
		}
	}

	/// <summary>
	/// Returns the corresponding Control of this facade.
	/// </summary>
	public Control Control => this;

	/// <summary>
	/// Create(null) runs before the view mode and grid data are set; this browsable data stays in
	/// place only until an adapter is assigned.
	/// </summary>
	public TriggerControl()
	{
		InitializeComponent();
		Create(null);
		base.GridViewMode = ViewMode.BODY;
		m_BrowsableColumnList = new BrowsableColumn[5]
		{
			new BrowsableColumn(m_SourceColumnString.ToString(), "Siemens.Simatic.HwConfiguration.Model.DeviceItemData"),
			new BrowsableColumn(m_ChannelColumnString.ToString(), "Siemens.Simatic.HwConfiguration.Model.HwProcessEvent.EventSource.Name"),
			new BrowsableColumn(m_EventColumnString.ToString(), "Siemens.Simatic.HwConfiguration.Model.DeviceItemData.Name"),
			new BrowsableColumn(m_TagColumnString.ToString(), "Siemens.Simatic.HwConfiguration.Model.HwProcessEvent.EventSource.Name"),
			new BrowsableColumn(m_PriorityColumnString.ToString(), "Siemens.Simatic.HwConfiguration.Model.HwProcessEvent.EventSource.Name")
		};
		BrowsableViewDataParams browsableViewDataParams = new BrowsableViewDataParams(m_EventHandler as IBrowsableCollection, m_BrowsableColumnList);
		m_BrowsableViewData = new BrowsableViewData(browsableViewDataParams);
		base.Body.GridData = m_BrowsableViewData;
		// Adds grid columns with the same five localized titles used by GetColumnStrings and by
		// the Adapter setter.
		AddColumn(m_SourceColumnString.ToString(), (Column)null);
		AddColumn(m_ChannelColumnString.ToString(), (Column)null);
		AddColumn(m_EventColumnString.ToString(), (Column)null);
		AddColumn(m_TagColumnString.ToString(), (Column)null);
		AddColumn(m_PriorityColumnString.ToString(), (Column)null);
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
	}

	/// <summary>
	///get column titles for custom expansion
	/// </summary>
	public List<string> GetColumnStrings()
	{
		// Builds a new list on each call, in grid column order, localized at the time of the call.
		return new List<string>
		{
			m_SourceColumnString.ToString(),
			m_ChannelColumnString.ToString(),
			m_EventColumnString.ToString(),
			m_TagColumnString.ToString(),
			m_PriorityColumnString.ToString()
		};
	}

	/// <summary>
	/// Both accessors are empty, so subscribing has no effect and no handler is ever called.
	/// </summary>
	public event EventHandler Writing
	{
		add
		{
		}
		remove
		{
		}
	}

	/// <summary>
	/// Like Writing, this drops every subscriber.
	/// </summary>
	public event EventHandler Written
	{
		add
		{
		}
		remove
		{
		}
	}

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	protected override void InitializeComponent()
	{
		base.InitializeComponent();
		components = new Container();
	}
}
