/*
 * A design-time editor frame lists the repository items of a PersistentRepository. The user can
 * add items of a chosen editor type, remove items whose Links count is zero, and see the selected
 * item in the property grid. InitComponent must run first: it stores the repository from
 * InitInfo.EditingObject in container, which every list, add and remove method then reads. Each
 * change to container.Items ends in RefreshListBox, which rebuilds listView1 in container order,
 * tags each row with its item and refreshes the property grid. A second class hosts the frame in a
 * standalone form.
 */
namespace DevExpress.XtraEditors.Design {
	using System;
	using System.ComponentModel.Design;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Resources;
	using System.ComponentModel.Design.Serialization;

	using DevExpress.Utils.Frames;
	using DevExpress.Utils;
	using DevExpress.XtraEditors.Repository;
	using DevExpress.XtraEditors.Manager;

	[ToolboxItem(false)]
	public class PersistentRepositoryEditor : XtraPGFrame { 
		/// <summary>
		/// Pixel shift for the drop-down arrow on btAddM: (1,1) while the mouse is down and (0,0)
		/// after, so the arrow looks pressed.
		/// </summary>
		private Point offset = new Point(0, 0);

		/// <summary>
		/// Takes the first of SelectedObjects, or SelectedObject when that array is null or empty.
		/// It returns the Site of the matching RepositoryItem in container, so grid editors see
		/// that item's design-time services, and null when nothing matches.
		/// </summary>
		protected override IServiceProvider GetPropertyGridServiceProvider() {			
			object editObj = null;
			if(pgMain.SelectedObjects != null && pgMain.SelectedObjects.Length > 0) editObj = pgMain.SelectedObjects[0];
			else editObj = pgMain.SelectedObject;
			if(editObj is RepositoryItem) {
				for(int i = 0; i < container.Items.Count; i ++) {
					if(container.Items[i] == (editObj as RepositoryItem)) {
						return container.Items[i].Site;
					}
				}
			}			
			return null;
		}

		protected PersistentRepository container = null;
		protected System.Windows.Forms.Button btAdd;
		protected System.Windows.Forms.Button btAddM;
		protected System.Windows.Forms.Button btRemove;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.ContextMenu contextMenu2;
		private System.Windows.Forms.MenuItem menuItemAdd;
		private System.Windows.Forms.MenuItem menuItemRemove;
		private System.Windows.Forms.MenuItem menuItemRemoveAll;
		protected System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Panel pnlProperty;
		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Editor type used by the Add button and the Insert key; addItem replaces it with the last
		/// type added.
		/// </summary>
		private string lastEditor = "TextEdit";
		public PersistentRepositoryEditor() : base(6) {
			InitializeComponent();
			pgMain.BringToFront();
			btAdd.Text = "Add (" + lastEditor + ")";
			offset = new Point(0, 0);
			// Builds one owner-drawn entry per registered editor in contextMenu1, the drop-down of
			// btAddM, plus a copy under menuItemAdd in the list's context menu. Images are
			// appended only when present, so an image's position matches its menu index only while
			// every earlier editor also has one.
			for(int i = 0; i < PersistentManager.Items.Count; i ++) {
				MenuItem menu = new MenuItem();
				MenuItem menu1 = null;
				menu.Index = i;
				menu.Text = PersistentManager.Items[i].EditorName;
				menu.OwnerDraw = true;
				menu.DrawItem += new DrawItemEventHandler(DrawMenuItem);
				menu.MeasureItem += new MeasureItemEventHandler(MeasureMenuItem);
				menu.Click += new EventHandler(ClickMenuItem);
				this.contextMenu1.MenuItems.Add(menu);
				menu1 = menu.CloneMenu();
				this.menuItemAdd.MenuItems.Add(menu1);
				if(PersistentManager.Items[i].Image != null) imageList1.Images.Add(PersistentManager.Items[i].Image);
			}
			// Remove and Remove All share ClickMenuItem with the editor entries, which tells them
			// apart by their Text.
			menuItemRemove.Click += new EventHandler(ClickMenuItem);
			menuItemRemoveAll.Click += new EventHandler(ClickMenuItem);
		}

		virtual protected PersistentRepository EditingPersistentRepository { 
			get { 
				if(InitInfo.EditingObject is PersistentRepository) return InitInfo.EditingObject as PersistentRepository;
				return null;
			}
		}

		/// <summary>
		/// Throws WarningException when the edited object is not a PersistentRepository, which
		/// leaves container null.
		/// </summary>
		public override void InitComponent() {
			container = this.EditingPersistentRepository;
			if(container == null) throw new System.ComponentModel.WarningException("Can't initialize RepositoryEditor");
			RefreshListBox();
		}

		protected override void Dispose( bool disposing ) {
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PersistentRepositoryEditor));
			this.pnlProperty = new System.Windows.Forms.Panel();
			this.contextMenu2 = new System.Windows.Forms.ContextMenu();
			this.menuItemAdd = new System.Windows.Forms.MenuItem();
			this.menuItemRemove = new System.Windows.Forms.MenuItem();
			this.menuItemRemoveAll = new System.Windows.Forms.MenuItem();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.btAdd = new System.Windows.Forms.Button();
			this.btAddM = new System.Windows.Forms.Button();
			this.btRemove = new System.Windows.Forms.Button();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.pnlControl.SuspendLayout();
			this.pnlMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// pgMain
			// 
			this.pgMain.Location = new System.Drawing.Point(0, 56);
			this.pgMain.Size = new System.Drawing.Size(400, 220);
			this.pgMain.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.pgMainChanged);
			// 
			// pnlControl
			// 
			this.pnlControl.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.btAdd,
																					 this.btAddM,
																					 this.btRemove});
			// 
			// pnlMain
			// 
			this.pnlMain.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.listView1,
																				  this.pnlProperty});
			this.pnlMain.Size = new System.Drawing.Size(172, 220);
			// 
			// pnlProperty
			// 
			this.pnlProperty.Dock = System.Windows.Forms.DockStyle.Right;
			this.pnlProperty.Location = new System.Drawing.Point(169, 0);
			this.pnlProperty.Name = "pnlProperty";
			this.pnlProperty.Size = new System.Drawing.Size(3, 220);
			this.pnlProperty.TabIndex = 0;
			// 
			// contextMenu2
			// 
			this.contextMenu2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemAdd,
																						 this.menuItemRemove,
																						 this.menuItemRemoveAll});
			// 
			// menuItemAdd
			// 
			this.menuItemAdd.Index = 0;
			this.menuItemAdd.Text = "Add";
			// 
			// menuItemRemove
			// 
			this.menuItemRemove.Index = 1;
			this.menuItemRemove.Text = "Remove";
			// 
			// menuItemRemoveAll
			// 
			this.menuItemRemoveAll.Index = 2;
			this.menuItemRemoveAll.Text = "Remove All";
			// 
			// btAdd
			// 
			this.btAdd.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btAdd.Image = ((System.Drawing.Image)(resources.GetObject("btAdd.Image")));
			this.btAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btAdd.Location = new System.Drawing.Point(4, 4);
			this.btAdd.Name = "btAdd";
			this.btAdd.Size = new System.Drawing.Size(124, 24);
			this.btAdd.TabIndex = 0;
			this.btAdd.Text = "&Add ";
			this.btAdd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
			// 
			// btAddM
			// 
			this.btAddM.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btAddM.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btAddM.Location = new System.Drawing.Point(128, 4);
			this.btAddM.Name = "btAddM";
			this.btAddM.Size = new System.Drawing.Size(12, 24);
			this.btAddM.TabIndex = 0;
			this.btAddM.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btAddM.Click += new System.EventHandler(this.btAddM_Click);
			this.btAddM.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btAddM_MouseUp);
			this.btAddM.Paint += new System.Windows.Forms.PaintEventHandler(this.btAddM_Paint);
			this.btAddM.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btAddM_MouseDown);
			// 
			// btRemove
			// 
			this.btRemove.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btRemove.Image = ((System.Drawing.Image)(resources.GetObject("btRemove.Image")));
			this.btRemove.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btRemove.Location = new System.Drawing.Point(152, 4);
			this.btRemove.Name = "btRemove";
			this.btRemove.Size = new System.Drawing.Size(136, 24);
			this.btRemove.TabIndex = 0;
			this.btRemove.Text = "&Remove ";
			this.btRemove.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// listView1
			// 
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader1,
																						this.columnHeader2});
			this.listView1.ContextMenu = this.contextMenu2;
			this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = true;
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView1.HideSelection = false;
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(169, 220);
			this.listView1.SmallImageList = this.imageList1;
			this.listView1.TabIndex = 0;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyDown);
			this.listView1.Resize += new System.EventHandler(this.listView1_Resize);
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Name";
			this.columnHeader1.Width = 6;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Type";
			this.columnHeader2.Width = 6;
			// 
			// PersistentRepositoryEditor
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pnlMain,
																		  this.pgMain,
																		  this.pnlControl,
																		  this.lbCaption});
			this.Name = "PersistentRepositoryEditor";
			this.pnlControl.ResumeLayout(false);
			this.pnlMain.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#region Menu
		/// <summary>
		/// Keeps the row caption in step with a rename made in the grid without rebuilding the
		/// whole list.
		/// </summary>
		private void pgMainChanged(object sender, System.Windows.Forms.PropertyValueChangedEventArgs e) {
			if(e.ChangedItem.Label == "(Name)" && listView1.SelectedItems.Count > 0) listView1.SelectedItems[0].Text = e.ChangedItem.Value as string;
		}
		private void DrawMenuItem(object sender, System.Windows.Forms.DrawItemEventArgs e) {
			MenuItem menu = sender as MenuItem;
			SolidBrush brush = new SolidBrush(e.ForeColor);
			// The text starts one menu-button width plus 4 pixels to the right, leaving room for
			// the 16-pixel icon drawn at the left edge.
			Rectangle rectangle = new Rectangle(e.Bounds.Left + SystemInformation.MenuButtonSize.Width + 4, 
				e.Bounds.Top, 
				e.Bounds.Width - SystemInformation.MenuButtonSize.Width - 4, 
				e.Bounds.Height);
			Graphics g = e.Graphics;
			if ((e.State & DrawItemState.Selected) != 0)
				e.DrawBackground();
			else
				g.FillRectangle(SystemBrushes.Control, e.Bounds);
			StringFormat stringFormat = new StringFormat();
			stringFormat.LineAlignment = StringAlignment.Center;
			g.DrawString(menu.Text, e.Font, brush, rectangle,stringFormat);
			// The menu index is used as the image index, so an entry without a matching image
			// draws text only.
			if(e.Index < imageList1.Images.Count) imageList1.Draw(g, e.Bounds.Left, e.Bounds.Top + 2, e.Index);
			e.DrawFocusRectangle();
			stringFormat.Dispose();
			brush.Dispose();
		}
		/// <summary>
		/// Adds a new item of the named editor type and makes that type the Add button's default.
		/// Selecting the last row assumes the new item was appended at the end of container.Items.
		/// </summary>
		private void addItem(string name) {
			if(container == null) return;
			container.Items.Add(name);
			lastEditor = name;
			btAdd.Text = "Add (" + lastEditor + ")";
			RefreshListBox();
			this.listView1.Items[this.listView1.Items.Count - 1].Selected = true;
		}

		private void ClickMenuItem(object sender, System.EventArgs e) {
			MenuItem ev = sender as MenuItem;
			if(ev == null) return;
			// Any text other than the two remove commands is taken as an editor name to add.
			switch(ev.Text) {
				case "Remove":
					btRemove_Click(this, EventArgs.Empty);
					break;
				case "Remove All":
					this.RemoveAllItems();
					break;
				default:
					addItem(ev.Text);
					break;
			}
		}
		/// <summary>
		/// Keeps the selection position across the rebuild, clamped to the new count. For example,
		/// row 5 selected with 3 items left gives index 2. With no selection it gives 0, or -1 when
		/// the list is empty, so no row is selected.
		/// </summary>
		private void RefreshListBox() {
			int index = -1;
			this.listView1.SuspendLayout();
			if(listView1.SelectedIndices.Count > 0)
				index = Math.Min(listView1.SelectedIndices[0], container.Items.Count - 1);
			else
				index = Math.Min(0, container.Items.Count - 1);
			listView1.Items.Clear();
			for(int i = 0; i < container.Items.Count; i ++) {
				string id = container.Items[i].Id;
				string t = container.Items[i].Type;
				int imageIndex = PersistentManager.IndexOf(t);
				ListViewItem item = new ListViewItem(id, imageIndex < imageList1.Images.Count ? imageIndex : -1);
				Graphics gr = this.listView1.CreateGraphics();
				SizeF size = gr.MeasureString(id, listView1.Font, 0);
				// Column widths only grow here, to fit the widest Id plus the icon width and 5
				// pixels, and the widest Type plus 10.
				columnHeader1.Width = (int)Math.Max(columnHeader1.Width, size.Width + 5 + listView1.SmallImageList.ImageSize.Width);
				size = gr.MeasureString(t, listView1.Font, 0);
				columnHeader2.Width = (int)Math.Max(columnHeader2.Width, size.Width + 10);
				gr.Dispose();
				item.SubItems.Add(t);
				item.Tag = container.Items[i];
				item.Selected = (i == index);
				listView1.Items.Add(item);
			}
			// Gives the menu command the same enabled state as the button, which
			// listView1_SelectedIndexChanged sets from the selection.
			menuItemRemove.Enabled = btRemove.Enabled;
			this.listView1.ResumeLayout();
			RefreshPropertyGrid();
		}
		/// <summary>
		/// When both columns together are narrower than the list, they are scaled by the same
		/// factor to fill it. For example, 40 + 60 in a 200-pixel list gives a factor of 0.5, so
		/// the widths become 80 and 120. Wider columns are left as they are.
		/// </summary>
		private void RecalcColumns() {
			if(listView1.Width != 0 && columnHeader1.Width + columnHeader2.Width < listView1.Width) {
				double mult = (double)(columnHeader1.Width + columnHeader2.Width) / (double)listView1.Width;
				columnHeader1.Width = (int)(columnHeader1.Width / mult);
				columnHeader2.Width = (int)(columnHeader2.Width / mult);
			}
		}		
		private void MeasureMenuItem(object sender, System.Windows.Forms.MeasureItemEventArgs e) {
			MenuItem menuItem = sender as MenuItem;
			if(menuItem == null) return;
			SizeF size = e.Graphics.MeasureString(menuItem.Text, SystemInformation.MenuFont);
			// Each entry is at least as wide as btAdd and btAddM together (124 + 12 at design
			// size), so the drop-down matches the split button.
			e.ItemWidth = Math.Max((int)size.Width + SystemInformation.MenuButtonSize.Width + 4, 
				btAdd.Width + btAddM.Width);
			e.ItemHeight = Math.Max(Math.Max((int)size.Height, imageList1.ImageSize.Height) + 2, 
				SystemInformation.MenuButtonSize.Height + 2);
		}
		private void RefreshPropertyGrid() {
			RepositoryItem repItem = null;
			// The grid shows an item only when it has non-null Properties; otherwise it is
			// cleared.
			if(listView1.Items.Count > 0 && listView1.SelectedItems.Count > 0 && listView1.SelectedItems[0] != null) repItem = listView1.SelectedItems[0].Tag as RepositoryItem;
			if(repItem != null && repItem.Properties != null) pgMain.SelectedObject = repItem;
			else pgMain.SelectedObject = null;
		}
		private void btAddM_Click(object sender, System.EventArgs e) {
			// The menu opens at the bottom-left corner of btAdd, not under the narrow arrow
			// button.
			contextMenu1.Show(this.btAdd, new System.Drawing.Point(0, this.btAdd.Size.Height));
		}

		private void btAddM_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			offset = new Point(1, 1);
		}

		private void btAddM_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			offset = new Point(0, 0);
		}

		private void btAddM_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			Point[] points = new Point[3];
			// The arrow is centred and 7 pixels wide by 4 high. For a 12×24 button, x = (12-7)/2 =
			// 2 and y = (24-4)/2 = 10, so the points are (2,10), (9,10) and (5,14), each one pixel
			// further while pressed.
			int x = ((this.btAddM.Width - 7) / 2 + offset.X) ;
			int y = ((this.btAddM.Height - 4) / 2 + offset.Y) ;
			points[0] = new Point(x, y);
			points[1] = new Point(points[0].X + 7, points[0].Y);
			points[2] = new Point(points[0].X + 3, points[0].Y + 4);
			e.Graphics.FillPolygon(SystemBrushes.WindowText, points);
		}
		#endregion
		protected void RemoveAllItems() {
			// Removes from the front until the list is empty. The loop stops at the first failed
			// removal, because that item would otherwise be tried forever.
			while(container.Items.Count != 0) {
				if(!RemoveItem(container.Items[0])) break;
			}
		}
		protected bool RemoveItem(RepositoryItem ri) {
			if(ri == null) return false;
			// The list is rebuilt even when Remove returns false.
			bool c = container.Items.Remove(ri);
			RefreshListBox();
			return c;
		}



		private void btRemove_Click(object sender, System.EventArgs e) {
			if(listView1.SelectedItems.Count > 0 && listView1.SelectedItems[0] != null) {
				RemoveItem(listView1.SelectedItems[0].Tag as RepositoryItem);
			}
		}

		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e) {
			RefreshPropertyGrid();
			// Indexes container.Items by the list position, which relies on RefreshListBox adding
			// rows in container order. Removal is allowed only when the item's Links is zero.
			btRemove.Enabled = listView1.SelectedItems.Count > 0 && this.container.Items[listView1.SelectedIndices[0]].Links == 0;
			menuItemRemove.Enabled = btRemove.Enabled;
		}

		private void listView1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			switch(e.KeyCode) {
				case Keys.Insert : this.btAdd_Click(this, new EventArgs()); break;
				// Handled stops the ListView from processing the Delete key itself as well.
				case Keys.Delete : this.btRemove_Click(sender, new EventArgs()); e.Handled = true; break;
			}
		}

		private void btAdd_Click(object sender, System.EventArgs e) {
			addItem(lastEditor);
		}

		private void listView1_Resize(object sender, System.EventArgs e) {
			RecalcColumns();
		}
	}



	public class PersistentRepositoryEditorStandalone : System.Windows.Forms.Form
	{
		private PersistentRepositoryEditor editor;
		/// <summary>
		/// Must be set before InitializeComponent, which passes it to the frame as the object being
		/// edited.
		/// </summary>
		object ev;
		public PersistentRepositoryEditorStandalone(object editValue) {
			ev = editValue;
			InitializeComponent();
		}
		private void InitializeComponent() {
			this.editor = new PersistentRepositoryEditor();
			this.editor.InitFrame(new XtraFrameBaseInit(ev, "Repository Items Editor", null));
			this.editor.Dock = DockStyle.Fill;
			this.Controls.Add(this.editor);
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(464, 321);
			this.Name = "PersistentRepositoryEditorStandalone"	;		
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "PersistentRepositoryEditorStandalone";
		}
	}



}
