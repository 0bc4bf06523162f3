using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Siemens.Engineering.HmiUnified.Import;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.BaseInterfaces;
using Siemens.Welrator.Hmi.Utah.Common.ObjectManager;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Device.DeviceSnapIn;
using Siemens.Welrator.Hmi.Utah.Device.Interfaces;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Report.Interfaces;
using Siemens.Welrator.Hmi.Utah.Text.Interfaces;
using Siemens.Welrator.Hmi.Utah.Text.Managers;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Implementation of the text view
	/// </summary>
	public class TextView : BaseTextView
	{
		#region private variables

		/// <summary>
		/// The item id of the insert language command.
		/// </summary>
		const string InsertLanguageItemID = "TextView.InsertLanguage";
		/// <summary>
		/// The language folder. Stored here for fast access.
		/// </summary>
		private	IHmiObject												languageFolder = null;
		/// <summary>
		/// The language snapin. Stored here for fast access.
		/// </summary>
		private	SnapInBase												languageSnapin = null;
    /// <summary>
    /// Menu item for inserting a language.
    /// </summary>
    private MenuItemX defaultItem = null;

		/// <summary>
		/// Upper bound for the cached cell images of the grid body, applied once per operation in
		/// DoOperation. Every language column adds rendered cells, so the cache is sized larger
		/// than the grid's default.
		/// </summary>
		private const int GridBodyImageCacheSize = 500;

    #endregion

		#region Construction and destruction

		/// <summary>
		/// Constructor of the text view.
		/// </summary>
		public TextView() : base(TypeResolver.TextObject)
		{
			Name = "TextView";
			BackColor = Siemens.Welrator.Hmi.Utah.Common.UI.Theme.Colors.WindowDefault;
		}

		#endregion

    protected override string AutoTestId
    {
      get
      {
        // Fixed identifier under which automated tests find this view. It must stay constant
        // across builds or the tests lose the view.
        return "2416128E-B116-431a-8369-2F7DE28B65E8";
      }
    }

    #region Menu handling

    /// <summary>
    /// Prepares popup menues.
    /// </summary>
    protected override void PrepareBodyContextMenu()
		{
			// The base menu must be built first, because the insert-language item is appended to
			// the body context menu it creates.
			base.PrepareBodyContextMenu();
			// Without a body context menu there is nothing to attach to, and defaultItem stays
			// null.
			if (GridAdapter.BodyContextMenu != null)
			{
       defaultItem = new MenuItemX();
       defaultItem.Text = GetViewResourceString("InsertLanguageText");
       defaultItem.CommandID = InsertLanguageItemID;
       // Connects the item to the command routing of this context, so selecting it arrives in
       // OnCommand as InsertLanguageItemID.
       defaultItem.ConnectMenuItem(Context); 
       GridAdapter.BodyContextMenu.AddItem(defaultItem);
      }
      return;
    }

		#endregion

		#region Command Handling

		/// <summary>
		/// Return the menu commands.
		/// </summary>
		/// <param name="sender">The sender of the command request.</param>
		/// <param name="commandArgs">The command args containing the command.</param>
		public override bool OnCommand(object sender, CommandArgs commandArgs)
		{
			string commandString = commandArgs.CommandID;

			switch (commandString)
			{
				// The insert-language command is always enabled, so its UI update request is
				// answered as handled without changes.
				case InsertLanguageItemID + ".UpdateCommandUI":
					return true;
				
				case InsertLanguageItemID:
					DisplayLanguageEditor();
					return true;
				
				// Replace is always disabled in this view. Returning true stops the base class
				// from enabling it again.
				case "Edit.Replace.UpdateCommandUI":
          IMenuItemResource item = sender as IMenuItemResource;
          if (item != null)
          {
            item.Enabled = false;
          }
          return true;
        
				default:
					// Every other command, including the copy and paste commands, is left to the
					// base view.
					return base.OnCommand(sender, commandArgs);
			}
		}

		#endregion

		#region Helper functions

		/// <summary>
		/// Hook up required events.
		/// </summary>
		protected override void HookEvents()
		{
			base.HookEvents();
			// Column bookkeeping depends on these subscriptions: added and removed languages
			// create or drop grid columns. A language collection that does not expose these events
			// leaves the columns unchanged.
			ILanguageCollectionEvents	resultEvent = TextManager.LanguageManager.GetLanguages() as ILanguageCollectionEvents;
			if (resultEvent != null)
			{
				resultEvent.LanguageCollectionEvents_ObjectAddedEvent += new HmiObjectEventHandler(OnLanguageAdded);
				resultEvent.LanguageCollectionEvents_ObjectRemovedEvent+= new HmiObjectEventHandler(OnLanguageRemoved);
			}
			// The reference language is stored in the language settings object, so any change to
			// that object rebuilds the language columns.
			IHmiObjectEvents											resultEvents = TextManager.LanguageManager.LanguageSettingsManager.LanguageSettings as IHmiObjectEvents;
			if (resultEvents != null)
			{
				resultEvents.ObjectChangedEvent += new ObjectChangedEventHandler(OnReferenceLanguageChangedEvent);
			}
			// Each created column description receives its culture caption and a width measured
			// from it.
			this.GridAdapter.ColumnDescriptionCreatedEvent+= new UtahGridAdapter.ColumnDescriptionCreatedEventHandler(ColumnDescriptionCreatedEventHandler);
		}

		/// <summary>
		/// Unhook previously hooked up required events.
		/// </summary>
		protected override void UnHookEvents()
		{
			// UnHookEvents must mirror HookEvents. Removing a freshly created delegate works
			// because delegate equality compares target and method.
			base.UnHookEvents();
			ILanguageCollectionEvents	resultEvent = TextManager.LanguageManager.GetLanguages() as ILanguageCollectionEvents;
			if (resultEvent != null)
			{
				resultEvent.LanguageCollectionEvents_ObjectAddedEvent -= new HmiObjectEventHandler(OnLanguageAdded);
				resultEvent.LanguageCollectionEvents_ObjectRemovedEvent-= new HmiObjectEventHandler(OnLanguageRemoved);
			}
			IHmiObjectEvents											resultEvents = LanguageManager.LanguageSettingsManager.LanguageSettings as IHmiObjectEvents;
			if (resultEvents != null)
			{
				resultEvents.ObjectChangedEvent -= new ObjectChangedEventHandler(OnReferenceLanguageChangedEvent);
			}
			// The grid adapter can already be gone during teardown, so it is checked before
			// unsubscribing.
			if (this.GridAdapter != null)
			{
				this.GridAdapter.ColumnDescriptionCreatedEvent-= new UtahGridAdapter.ColumnDescriptionCreatedEventHandler(ColumnDescriptionCreatedEventHandler);
			}
		}

		protected override void DoOperation()
		{
			base.DoOperation();

			// enlarge the image cache size of the grid body
			if (this.Grid.Bodies[0] != null)
			{
				// Only the first body is resized, and this happens after the base operation has
				// set up the grid.
				UITypeCellPainter.SetImageCacheSize(this.Grid.Bodies[0], GridBodyImageCacheSize);
			}
		}

		/// <summary>
		/// Get the language column provider that handles our languages.
		/// </summary>
		protected override LanguageColumnProvider InitLanguageColumnProvider()
		{
			LanguageColumnProvider result = null;
			ILanguageCollection resultLanguages = LanguageManager.GetLanguages();
			if (resultLanguages != null)
			{
				// Maps the language name, used as the column key, to the language number. Only
				// valid languages get a column, and a repeated name keeps the last number.
				IDictionary<string, int> columns = new Dictionary<string, int>(resultLanguages.Count);
				foreach (object resultLanguage in resultLanguages)
				{
					ILanguage	resultCurrentLanguage = resultLanguage as ILanguage;
					if ((resultCurrentLanguage != null) && (resultCurrentLanguage.IsValid))
					{
						columns[resultCurrentLanguage.Name] = resultCurrentLanguage.LanguageNumber;
					}
				}
				// The reference language name is passed so that its column can be handled
				// separately, for example as the reference host column.
				result = new LanguageColumnProvider(Grid, snapIn.Context, TextManager, columns, LanguageManager.ReferenceLanguage.Name);
			}
			return result;
		}

		/// <summary>
		/// Determine the default sorting expression for this view.
		/// </summary>
		protected override string GetDefaultSorterString()
		{
			// Sorts by the reference language column. For example, reference language number 1033
			// gives "Language1033 ASC".
			return string.Format("Language{0} ASC", LanguageManager.ReferenceLanguage.LanguageNumber);
		}
		protected override void OnCultureChanged(object sender, HmiObjectEventArgs args)
		{
			base.OnCultureChanged (sender, args);
      // Refreshes the inserted menu caption for the new UI culture, because the item was built
      // with the previous culture's text.
      if (defaultItem != null)
      {
        defaultItem.Text = GetViewResourceString("InsertLanguageText");
      }
    }

		/// <summary>
		/// Get the language folder.
		/// </summary>
		private IHmiObject LanguageFolder
		{
			get
			{
				if (this.languageFolder == null)
				{
	 				// Resolved lazily on first use and then cached for the lifetime of the view.
	 				IHmiObjects								resultObjects = this.managerHost[TypeResolver.TextLanguage];
					this.languageFolder = resultObjects.GetDefaultSystemFolder(resultObjects.GetHmiPrototype());
				}
				return this.languageFolder;
			}
		}

		/// <summary>
		/// Get the language snapin. Stored here for speed.
		/// </summary>
		private SnapInBase LanguageSnapIn
		{
			get
			{
				if (this.languageSnapin == null)
				{
					ISnapInHost											resultHost = Context.GetService(typeof(ISnapInHost)) as ISnapInHost;
					if (resultHost != null)
					{
						// Stays null if no snap-in host service exists, and is looked up again on
						// the next access.
						this.languageSnapin = resultHost[TypeResolver.TextLanguage] as SnapInBase;
					}
				}
				return this.languageSnapin;
			}
		}

		/// <summary>
		/// Popup the language editor directly from the text editor.
		/// </summary>
		private void DisplayLanguageEditor()
		{
			// route the command directly to the language snapin to show the language dialog
			// for all languages
			this.LanguageSnapIn.OnCommand(this, new ObjectEditCommandArgs("Project.ObjectEdit", this.LanguageFolder, null));
		}

		/// <summary>
		/// Language added to GlobalLanguages
		/// </summary>
		/// <object>GlobalLanguages</object>
		/// <eventParam name="args">Object instance of added language</eventParam>
		private void OnLanguageAdded(object sender, HmiObjectEventArgs args)
		{
			if (args != null)
			{
				ILanguage												resultLanguage = args.Object as ILanguage;
				if (resultLanguage != null)
				{
					// create language column only once
					if (resultLanguage.IsValid && Grid.Bodies[0].Columns[resultLanguage.Name] == null)
					{
						if (this.languageColumnProvider != null)
						{
							// The provider is updated before the column is added, so it already
							// knows the language when the column is created.
							this.languageColumnProvider.LanguageAdded(resultLanguage.Name, resultLanguage.LanguageNumber);
						}
						Grid.Bodies[0].AddColumn(new BaseTextCellPainter(snapIn.Context, TextManager.GetHmiPrototype(), resultLanguage.Name),
																		 new BaseTextCellEditor(snapIn.Context, TextManager.GetHmiPrototype(), resultLanguage.Name),
																		 resultLanguage.Name, null);
					}
				}
			}
			// The filter and rebuild always run, even when no column changed, so the data's member
			// set matches the current languages.
			this.textViewData.SetMemberSelectorFilter(CreateMemberSelector());
			this.GridBody.Rebuild();
		}

		/// <summary>
		/// Language removed from GlobalLanguages
		/// </summary>
		/// <object>GlobalLanguages</object>
		/// <eventParam name="args">Object instance of removed language</eventParam>
		private void OnLanguageRemoved(object sender, HmiObjectEventArgs args)
		{
			if (args != null)
			{
				ILanguage												resultLanguage = args.Object as ILanguage;
				if (resultLanguage != null)
				{
					// Only an existing column is deleted, so a repeated removal event does nothing
					// to the grid.
					if (resultLanguage.IsValid && Grid.Bodies[0].Columns[resultLanguage.Name] != null)
					{
						// remove language column only once
						Grid.Bodies[0].DeleteColumn(resultLanguage.Name);
						if (this.languageColumnProvider != null)
						{
							this.languageColumnProvider.LanguageRemoved(resultLanguage.Name);
						}
					}
				}
			}
			// Refreshes the member filter and rebuilds, mirroring OnLanguageAdded.
			this.textViewData.SetMemberSelectorFilter(CreateMemberSelector());
			this.GridBody.Rebuild();
		}

		/// <summary>
		/// Reference language has been changed.
		/// </summary>
		private void OnReferenceLanguageChangedEvent(object sender, ObjectChangedEventArgs args)
		{
			// The provider learns the new reference name first, then rebuilds the columns. When
			// persisted layout data exists, the flag tells it that this data is present.
			this.languageColumnProvider.ReferenceLanguageChanged(LanguageManager.ReferenceLanguage.Name);
			this.languageColumnProvider.SetLanguageColumns(this.GridAdapter.Persistency && this.GridAdapter.PersistencySupport.PersistentDataExists, BaseResourceManager.GetString("ReferenceHostColumnCaption"), false);
		}

		/// <summary>
		/// Determine the column width to accomodate the language names by using the font measurement API.
		/// </summary>
		private void ColumnDescriptionCreatedEventHandler(object sender, UtahGridAdapter.ColumnDescriptionCreatedEventArgs colDescriptionArgs)
		{
			if (colDescriptionArgs != null)
			{
				string												columnName = colDescriptionArgs.ColumnDescription.PropertyName;
				// Every new column description gets its sort condition from the provider,
				// including columns that are not language columns.
				this.languageColumnProvider.SetSortCondition(colDescriptionArgs.ColumnDescription);
				CultureInfoX													resultCultureInfo = null;
				try
				{
					// The column property name is taken to be a culture name, and the header shows
					// that culture's display name.
					resultCultureInfo = new CultureInfoX(columnName);
				}
				catch (ArgumentException)
				{
					// A column that names no culture, such as the name or reference host column,
					// keeps its caption and width.
					resultCultureInfo = null;
				}
				if (resultCultureInfo != null)
				{
					this.Grid.ColumnHeaders[0].CaptionItems[columnName, 0].Content.WriteAttribute(resultCultureInfo.DisplayName);
					SizeF									size;
					using (Graphics g = Graphics.FromHwnd(this.Grid.ColumnHeaders[0].BaseControl.Handle))
					{
						size = g.MeasureString(resultCultureInfo.DisplayName, this.Grid.ColumnHeaders[0].Font);
					}
					// The width is the measured text plus a fixed 10 pixel margin. For example, a
					// measured 63.6 is rounded to 64, giving 74.
					colDescriptionArgs.ColumnDescription.Width = Convert.ToInt32(size.Width) + 10;
				}
			}
		}

		#endregion
	}
}
