using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// helper class to handle WindowItems
	/// </summary>
	internal class WindowItem
	{
		private IMenuItemResource menuItem = null;
		private string id = null;
		private string path = null;

		public WindowItem(string id, string path, IMenuItemResource menuItem)
		{
			this.id = id;
			this.path = path;
			this.menuItem = menuItem;
		}

		public IMenuItemResource MenuItem
		{
			get
			{
				return menuItem;
			}
			set
			{
				menuItem = value;
			}
		}

		public string ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string Path
		{
			get
			{
				return path;
			}
			set
			{
				path = value;
			}
		}
	}

	/// <summary>
	/// dialog to show the opened windows
	/// </summary>
	public class ListWindowsForm : UTAHForm
	{
		#region class data
		/// <summary>
		/// ListView with the opened windows
		/// </summary>
		private ListView listViewWindows;

		/// <summary>
		/// ColumnHedader
		/// </summary>
		private System.Windows.Forms.ColumnHeader columnHeader;

		/// <summary>
		/// button to activate the selected window
		/// </summary>
		private Button buttonActivate;

		/// <summary>
		/// button to close all the selected windows
		/// </summary>
		private Button buttonCloseWindows;

		/// <summary>
		/// button to close the dialog
		/// </summary>
		private Button buttonCloseDialog;

		/// <summary>
		/// edit manager
		/// </summary>
		private EditManager editManager = null;

		/// <summary>
		/// designer components
		/// </summary>
		private System.ComponentModel.Container components;
		#endregion

		#region constructor / destructor
		/// <summary>
		/// constructor
		/// handles the initialization of a dialog which shows the opened windows
		/// </summary>
		/// <param name="editManager">reference to the edit manager</param>
		public ListWindowsForm(EditManager editManager)
		{
			// The controls must exist before SetAutoTestIDs runs, so InitializeComponent comes
			// first.
			InitializeComponent();

			//add AutotestIds
			this.SetAutoTestIDs();
			//store reference to the edit manager
			this.editManager = editManager;
		}

		/// <summary>
		/// sets the AutotestIDs
		/// </summary>
		private void SetAutoTestIDs()
		{
			this.SetAutotestId("EA808947-7D9F-4541-9D54-C16482AA2DB5");
			this.buttonActivate.SetAutotestId("876A254B-0F3F-458d-BC79-E2B1589A57F2");
			this.buttonCloseWindows.SetAutotestId("698F0FDB-AD7D-4532-9C3E-3585E9B3BEDD");
			this.buttonCloseDialog.SetAutotestId("77DD9AC4-7D0D-4b3e-854E-1B9D843BF08F");
			this.listViewWindows.SetAutotestId("E180ECA5-77E2-403e-BAB0-377D6F3327D9");
		}

		/// <summary>
		/// clean up any resources being used
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
		#endregion

		#region initialize dialog
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(this.GetType());

			//init all controls
			this.listViewWindows = new ListView();
			this.buttonActivate = new Button();
			this.buttonCloseWindows = new Button();
			this.buttonCloseDialog = new Button();
			this.columnHeader = new System.Windows.Forms.ColumnHeader();

			//set some dialog properties
			this.SuspendLayout();

			//!--- listViewWindows ---

			//apply all ColumnHeaders
			this.listViewWindows.Columns.AddRange(
				new System.Windows.Forms.ColumnHeader[]{this.columnHeader});
			//set other properties
			this.listViewWindows.FullRowSelect = true;
			this.listViewWindows.HideSelection = false;
			this.listViewWindows.LabelWrap = false;
			this.listViewWindows.Location = new System.Drawing.Point(8, 8);
			this.listViewWindows.Name = "listViewWindows";
			this.listViewWindows.Size = new System.Drawing.Size(384, 248);
			this.listViewWindows.TabIndex = 0;
			this.listViewWindows.View = System.Windows.Forms.View.Details;
			this.listViewWindows.DecorationType = DecoratorType.Outside;
			this.listViewWindows.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listViewWindows.DoubleClick += new EventHandler(this.listViewWindows_DoubleClick);
			this.listViewWindows.SelectedIndexChanged += new EventHandler(this.listViewWindows_SelectedIndexChanged);
			//!--- columnHeader ---

			if (resources!=null)
				this.columnHeader.Text = resources.GetString("ListViewWindows.Header.Text");
			else
				this.columnHeader.Text = "Name (no res.manager)";
			this.columnHeader.Width = 360;
			//!--- buttonActivate ---
			this.buttonActivate.CausesValidation = false;
			this.buttonActivate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonActivate.Location = new System.Drawing.Point(400, 8);
			this.buttonActivate.Name = "buttonActivate";
			this.buttonActivate.Size = new System.Drawing.Size(104, 32);
			this.buttonActivate.TabIndex = 1;
			this.buttonActivate.TabStop = false;
			if (resources!=null)
				this.buttonActivate.Text = resources.GetString("ButtonActivate.Text");
			else
				this.buttonActivate.Text = "Activate";
			this.buttonActivate.Click += new EventHandler(this.buttonActivate_Click);
			//!--- buttonCloseWindows ---

			this.buttonCloseWindows.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonCloseWindows.Location = new System.Drawing.Point(400, 64);
			this.buttonCloseWindows.Name = "buttonCloseWindows";
			this.buttonCloseWindows.Size = new System.Drawing.Size(104, 32);
			this.buttonCloseWindows.TabIndex = 2;
			if (resources!=null)
				this.buttonCloseWindows.Text = resources.GetString("ButtonCloseWindows.Text");
			else
				this.buttonCloseWindows.Text = "CloseWindow(s)";
			this.buttonCloseWindows.Click += new EventHandler(this.buttonCloseWindows_Click);
			//!--- buttonClose ---

			this.buttonCloseDialog.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonCloseDialog.Location = new System.Drawing.Point(400, 223);
			this.buttonCloseDialog.Name = "buttonClose";
			this.buttonCloseDialog.Size = new System.Drawing.Size(104, 32);
			this.buttonCloseDialog.TabIndex = 3;
			if (resources!=null)
				this.buttonCloseDialog.Text = resources.GetString("ButtonCloseDialog.Text");
			else
				this.buttonCloseDialog.Text = "&Close";
			this.buttonCloseDialog.Click += new EventHandler(this.buttonCloseDialog_Click);

			//!--- ListWindowsForm ---

			//set some general form properties
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(520, 265);
			this.Controls.AddRange(new System.Windows.Forms.Control[]{this.buttonCloseWindows, this.buttonActivate, this.buttonCloseDialog, this.listViewWindows});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Font = FontMetrics.DefaultFont;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ListWindowsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			
			if (resources!=null)
			this.Text = resources.GetString("ListWindowsForm.Text");
			else this.Text = "Windows";
			
			this.ShowInTaskbar = false;
			this.Load += new EventHandler(this.ListWindowsForm_Load);

			//continue layoouting
			this.ResumeLayout(false);

		}
		#endregion

		#region handle EventHandler
		/// <summary>
		/// handle the Load-event
		/// regards the real init of the dialog
		/// </summary>
		private void ListWindowsForm_Load(object sender, EventArgs e)
		{
			//if editManager available, init dialog
			if (this.editManager != null)
			    this.InitItems();

			//set initial focus
			this.listViewWindows.Focus();
		}

		/// <summary>
		/// fill the list
		/// </summary>
		private void InitItems()
		{
			//clear list
			this.listViewWindows.Items.Clear();

			//loop to build the items
			for (int i = 0; i < editManager.ListWindowItems.Count; i++)
			{
				//get actual window
				WindowItem actWindowItem = editManager.ListWindowItems[i] as WindowItem;
				// Entries of ListWindowItems that are not WindowItem instances are skipped
				// silently, so the list can hold fewer rows than ListWindowItems.Count.
				if (actWindowItem != null)
				{
					//create item
					System.Windows.Forms.ListViewItem newItem = this.listViewWindows.Items.Add(actWindowItem.Path);
					// The WindowItem is kept in Tag so the button handlers can get the frame ID
					// back from a selected row without a lookup by text.
					newItem.Tag = actWindowItem;

					//select the current window
					if (actWindowItem.MenuItem.Checked)
					{
						// Selecting an item here raises SelectedIndexChanged, which re-enables the
						// buttons when exactly one checked window is found.
						newItem.Selected = true;
					}
				}
			}//for

			//if there are no items in the list, disable the buttons
			if ((editManager.ListWindowItems.Count == 0) ||
				((editManager.ListWindowItems.Count != 0) && (this.listViewWindows.SelectedItems.Count ==0)))
			{
				// Both buttons stay disabled when nothing is selected, because
				// buttonActivate_Click reads SelectedItems[0] without a count check.
				this.buttonActivate.Enabled = false;
				this.buttonCloseWindows.Enabled = false;
			}
		}

		/// <summary>
		/// handle the Click-event
		/// get the ID of the selected window and switch the frame
		/// </summary>
		private void buttonActivate_Click(object sender, EventArgs e)
		{
			//get the actual selected window
			WindowItem actWindowItem = this.listViewWindows.SelectedItems[0].Tag as WindowItem;
			// A row whose Tag is not a WindowItem only closes the dialog without activating
			// anything.
			if (actWindowItem != null)
			{
				//get the EditFrame and select the corresponding tab
				IEditFrame editFrame = editManager.GetPageByID(actWindowItem.ID);
				if (editFrame != null)
				{
					editFrame.SelectTab();
				}
			}

			//close the dialog
			this.Close();
		}

		/// <summary>
		/// handle the Click-event
		/// close the selected windows
		/// </summary>
		private void buttonCloseWindows_Click(object sender, EventArgs e)
		{
			//close all the selected windows
			for (int i=0; i < this.listViewWindows.SelectedItems.Count; i++)
			{
				//get window and close it
				WindowItem actWindowItem = this.listViewWindows.SelectedItems[i].Tag as WindowItem;
				// The loop reads SelectedItems by index while tabs are closed; the list is rebuilt
				// only after the loop through InitItems.
				if (actWindowItem != null)
				{
					EditFrame editFrame = editManager.GetPageByID(actWindowItem.ID);
					if (editFrame != null)
					{
						// Only frames still found by ID are closed; a window already gone from the
						// edit manager is skipped.
						editManager.CloseTab(editFrame);
					}
				}
			}

			//initialize all items again
			this.InitItems();

			//select the list again
			this.listViewWindows.Select();
		}

		/// <summary>
		/// handle the Click-event
		/// Close of the dialog
		/// </summary>
		private void buttonCloseDialog_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// handle the SelectedIndexChanged-event
		/// respond to the selection change in the ListView
		/// </summary>
		private void listViewWindows_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Activate needs exactly one selection because it acts on SelectedItems[0]; Close
			// Window(s) accepts any non-empty selection.
			if (this.listViewWindows.SelectedIndices.Count == 1)
			{
				this.buttonActivate.Enabled = true;
				this.buttonCloseWindows.Enabled = true;
				// The text of the single selected row is passed on as autotest info for the list.
				this.listViewWindows.SetAutotestInfo(this.listViewWindows.SelectedItems[0].Text);
			}
			else
			{
				// With zero selected rows both buttons end up disabled, and with several only
				// closing stays enabled.
				this.buttonCloseWindows.Enabled = (this.listViewWindows.SelectedIndices.Count!=0);
				this.buttonActivate.Enabled = false;	
			}
		}

		/// <summary>
		/// handle the DoubleClick-event
		/// respond to the DoubleClick-event -> call buttonActivate-click
		/// </summary>
		private void listViewWindows_DoubleClick(object sender, EventArgs e)
		{
			// A double click on a row behaves like the Activate button, closing the dialog as
			// well.
			this.buttonActivate_Click(sender, e);
		}
		#endregion
	}
}
