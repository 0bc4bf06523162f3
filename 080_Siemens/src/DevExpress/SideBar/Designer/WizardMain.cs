/*
 * Gives a form for editing a SideBarCtl's groups and the item behind its stuck link. InitWizard
 * binds the control, forces AllowStuck on and subscribes to ActiveGroupChanged and
 * StuckLinkChanged, which re-run RefreshGroupInfo and RefreshItemInfo. Those two methods copy the
 * active group and selected item into the editors and enable or disable them; the editors'
 * handlers write user changes straight back to the control. InitWizard must run before any
 * handler, since they all use the bound control without a null check. OnClosed restores AllowStuck
 * and removes both subscriptions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.SideBar;

namespace DevExpress.SideBar.Designer {
	/// <summary>
	/// BarCtl Wizard
	/// </summary>
	public class WizardMain : System.Windows.Forms.Form
	{
         #region Control Designer

		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.RadioButton rbFar;
		private System.Windows.Forms.RadioButton rbCenter;
		private System.Windows.Forms.RadioButton rbNear;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Button btMoveItemDown;
		private System.Windows.Forms.Button btMoveItemUp;
		private System.Windows.Forms.Button btClear;
		private System.Windows.Forms.Button btInsertItem;
		private System.Windows.Forms.Button btDeleteItem;
		private System.Windows.Forms.Button btAddItem;
		private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown spinSmallIndex;
        private System.Windows.Forms.NumericUpDown spinLargeIndex;
        private System.Windows.Forms.Label smallImageIndex;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label largeImageIndex;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox edCaption;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox edTag;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox pItems;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox iconType;
        private System.Windows.Forms.TextBox edGroupCaption;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btMoveDownGroup;
        private System.Windows.Forms.Button btMoveUpGroup;
        private System.Windows.Forms.Button btDeleteGroup;
        private System.Windows.Forms.Button btAddGroup;
        private System.Windows.Forms.GroupBox pGroups;
		/// <summary>
		/// Creates the wizard
		/// </summary>
		public WizardMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Binds the wizard to the control to configure
		/// </summary>
		/// <param name="sideBar">Control for config</param>
		public void InitWizard( SideBarCtl sideBar ) 
		{
            side = sideBar;
            // The old AllowStuck value is saved so OnClosed can put it back after the wizard has
            // forced it on.
            prevAllowStuck = side.AllowStuck;
            side.AllowStuck = true;
            side.ActiveGroupChanged += new SideBarGroupEventHandler( side_ActiveGroupChanged );
			side.StuckLinkChanged += new SideBarLinkEventHandler( side_StuckLinkChanged );
			smallImageIndex.ImageList = side.SmallImageList;
			largeImageIndex.ImageList = side.LargeImageList;
			// The designer range of 1000 becomes the last valid index: a list of 5 images gives 4,
			// a missing or empty list gives -1.
			spinLargeIndex.Maximum = CheckImageIndex( side.LargeImageList, 1000 );
			spinSmallIndex.Maximum = CheckImageIndex( side.SmallImageList, 1000 );
			RefreshItemInfo();
			RefreshGroupInfo();
		} 

        protected override void OnClosed(EventArgs e) {
            if( side != null ) {
                side.AllowStuck = prevAllowStuck;
                // Removing with a fresh delegate works because delegates compare equal by target
                // and method.
                side.ActiveGroupChanged -= new SideBarGroupEventHandler( side_ActiveGroupChanged );
                side.StuckLinkChanged -= new SideBarLinkEventHandler( side_StuckLinkChanged );
            }
            base.OnClosed(e);
        }
		/// <summary>
		/// Calculates correct index for image in image list
		/// </summary>
		protected int CheckImageIndex( ImageList img, int index ) {
			if( index < 0 || img == null || img.Images.Count == 0 ) {
				return -1;
			}
			if( index < img.Images.Count) {
				return index;
			}
			return img.Images.Count - 1;
		}

		/// <summary>
		/// Gets button "Apply"
		/// </summary>
		public Button ButtonApply {
			get { return btOk; }
		}
		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			base.Dispose( disposing );
		}

		/// <summary>
		/// The three alignment radio buttons share rbFar_CheckedChanged. Both spinners get a
		/// Minimum of -1 from the decimal bits with the sign flag set. btOk gets no Click handler
		/// here; callers reach it through ButtonApply.
		/// </summary>
		private void InitializeComponent() {
			this.btMoveItemUp = new System.Windows.Forms.Button();
			this.label6 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.btAddGroup = new System.Windows.Forms.Button();
			this.label9 = new System.Windows.Forms.Label();
			this.spinLargeIndex = new System.Windows.Forms.NumericUpDown();
			this.label7 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.largeImageIndex = new System.Windows.Forms.Label();
			this.btMoveDownGroup = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.pGroups = new System.Windows.Forms.GroupBox();
			this.label11 = new System.Windows.Forms.Label();
			this.rbFar = new System.Windows.Forms.RadioButton();
			this.rbCenter = new System.Windows.Forms.RadioButton();
			this.rbNear = new System.Windows.Forms.RadioButton();
			this.iconType = new System.Windows.Forms.CheckBox();
			this.edGroupCaption = new System.Windows.Forms.TextBox();
			this.btMoveUpGroup = new System.Windows.Forms.Button();
			this.btDeleteGroup = new System.Windows.Forms.Button();
			this.btInsertItem = new System.Windows.Forms.Button();
			this.btDeleteItem = new System.Windows.Forms.Button();
			this.btClear = new System.Windows.Forms.Button();
			this.edCaption = new System.Windows.Forms.TextBox();
			this.spinSmallIndex = new System.Windows.Forms.NumericUpDown();
			this.btOk = new System.Windows.Forms.Button();
			this.btMoveItemDown = new System.Windows.Forms.Button();
			this.pItems = new System.Windows.Forms.GroupBox();
			this.label10 = new System.Windows.Forms.Label();
			this.btAddItem = new System.Windows.Forms.Button();
			this.smallImageIndex = new System.Windows.Forms.Label();
			this.edTag = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.spinLargeIndex)).BeginInit();
			this.pGroups.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinSmallIndex)).BeginInit();
			this.pItems.SuspendLayout();
			this.SuspendLayout();
			// 
			// btMoveItemUp
			// 
			this.btMoveItemUp.Location = new System.Drawing.Point(176, 168);
			this.btMoveItemUp.Name = "btMoveItemUp";
			this.btMoveItemUp.Size = new System.Drawing.Size(78, 24);
			this.btMoveItemUp.TabIndex = 19;
			this.btMoveItemUp.Text = "Move Up";
			this.btMoveItemUp.Click += new System.EventHandler(this.btMoveItemUp_Click);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 88);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(48, 32);
			this.label6.TabIndex = 8;
			this.label6.Text = "Large Images";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(184, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(64, 16);
			this.label2.TabIndex = 7;
			this.label2.Text = "Icon Type:";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 72);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = "Caption:";
			// 
			// label8
			// 
			this.label8.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label8.Location = new System.Drawing.Point(8, 80);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(260, 2);
			this.label8.TabIndex = 8;
			// 
			// btAddGroup
			// 
			this.btAddGroup.Location = new System.Drawing.Point(16, 16);
			this.btAddGroup.Name = "btAddGroup";
			this.btAddGroup.Size = new System.Drawing.Size(78, 24);
			this.btAddGroup.TabIndex = 0;
			this.btAddGroup.Text = "Add";
			this.btAddGroup.Click += new System.EventHandler(this.btAddGroup_Click);
			// 
			// label9
			// 
			this.label9.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label9.Location = new System.Drawing.Point(8, 176);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(260, 2);
			this.label9.TabIndex = 14;
			// 
			// spinLargeIndex
			// 
			this.spinLargeIndex.Location = new System.Drawing.Point(8, 128);
			this.spinLargeIndex.Maximum = new System.Decimal(new int[] {
																		   1000,
																		   0,
																		   0,
																		   0});
			this.spinLargeIndex.Minimum = new System.Decimal(new int[] {
																		   1,
																		   0,
																		   0,
																		   -2147483648});
			this.spinLargeIndex.Name = "spinLargeIndex";
			this.spinLargeIndex.Size = new System.Drawing.Size(48, 20);
			this.spinLargeIndex.TabIndex = 12;
			this.spinLargeIndex.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.spinLargeIndex.ValueChanged += new System.EventHandler(this.spinLargeIndex_ValueChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(144, 88);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(48, 32);
			this.label7.TabIndex = 10;
			this.label7.Text = "Small Images";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 56);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(56, 16);
			this.label4.TabIndex = 2;
			this.label4.Text = "Caption";
			// 
			// largeImageIndex
			// 
			this.largeImageIndex.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.largeImageIndex.Location = new System.Drawing.Point(64, 88);
			this.largeImageIndex.Name = "largeImageIndex";
			this.largeImageIndex.Size = new System.Drawing.Size(64, 64);
			this.largeImageIndex.TabIndex = 9;
			// 
			// btMoveDownGroup
			// 
			this.btMoveDownGroup.Location = new System.Drawing.Point(96, 40);
			this.btMoveDownGroup.Name = "btMoveDownGroup";
			this.btMoveDownGroup.Size = new System.Drawing.Size(78, 24);
			this.btMoveDownGroup.TabIndex = 3;
			this.btMoveDownGroup.Text = "Move Down";
			this.btMoveDownGroup.Click += new System.EventHandler(this.btMoveDownGroup_Click);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(24, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(40, 24);
			this.label3.TabIndex = 0;
			this.label3.Text = "Tag";
			// 
			// pGroups
			// 
			this.pGroups.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.label11,
																				  this.rbFar,
																				  this.rbCenter,
																				  this.rbNear,
																				  this.label2,
																				  this.iconType,
																				  this.edGroupCaption,
																				  this.label1,
																				  this.btMoveDownGroup,
																				  this.btMoveUpGroup,
																				  this.btDeleteGroup,
																				  this.btAddGroup});
			this.pGroups.Location = new System.Drawing.Point(8, 16);
			this.pGroups.Name = "pGroups";
			this.pGroups.Size = new System.Drawing.Size(280, 152);
			this.pGroups.TabIndex = 2;
			this.pGroups.TabStop = false;
			this.pGroups.Text = "Groups";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(80, 104);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(104, 16);
			this.label11.TabIndex = 11;
			this.label11.Text = "Caption Alignment";
			// 
			// rbFar
			// 
			this.rbFar.Location = new System.Drawing.Point(200, 120);
			this.rbFar.Name = "rbFar";
			this.rbFar.Size = new System.Drawing.Size(48, 24);
			this.rbFar.TabIndex = 10;
			this.rbFar.Text = "Far";
			this.rbFar.CheckedChanged += new System.EventHandler(this.rbFar_CheckedChanged);
			// 
			// rbCenter
			// 
			this.rbCenter.Checked = true;
			this.rbCenter.Location = new System.Drawing.Point(120, 120);
			this.rbCenter.Name = "rbCenter";
			this.rbCenter.Size = new System.Drawing.Size(64, 24);
			this.rbCenter.TabIndex = 9;
			this.rbCenter.TabStop = true;
			this.rbCenter.Text = "Center";
			this.rbCenter.CheckedChanged += new System.EventHandler(this.rbFar_CheckedChanged);
			// 
			// rbNear
			// 
			this.rbNear.Location = new System.Drawing.Point(48, 120);
			this.rbNear.Name = "rbNear";
			this.rbNear.Size = new System.Drawing.Size(56, 24);
			this.rbNear.TabIndex = 8;
			this.rbNear.Text = "Near";
			this.rbNear.CheckedChanged += new System.EventHandler(this.rbFar_CheckedChanged);
			// 
			// iconType
			// 
			this.iconType.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
			this.iconType.Location = new System.Drawing.Point(184, 40);
			this.iconType.Name = "iconType";
			this.iconType.Size = new System.Drawing.Size(56, 16);
			this.iconType.TabIndex = 6;
			this.iconType.Text = "Small";
			this.iconType.Click += new System.EventHandler(this.iconType_Click);
			// 
			// edGroupCaption
			// 
			this.edGroupCaption.Location = new System.Drawing.Point(80, 72);
			this.edGroupCaption.Name = "edGroupCaption";
			this.edGroupCaption.Size = new System.Drawing.Size(152, 20);
			this.edGroupCaption.TabIndex = 5;
			this.edGroupCaption.Text = "";
			this.edGroupCaption.TextChanged += new System.EventHandler(this.edGroupCaption_TextChanged);
			// 
			// btMoveUpGroup
			// 
			this.btMoveUpGroup.Location = new System.Drawing.Point(16, 40);
			this.btMoveUpGroup.Name = "btMoveUpGroup";
			this.btMoveUpGroup.Size = new System.Drawing.Size(78, 24);
			this.btMoveUpGroup.TabIndex = 2;
			this.btMoveUpGroup.Text = "Move Up";
			this.btMoveUpGroup.Click += new System.EventHandler(this.btMoveUpGroup_Click);
			// 
			// btDeleteGroup
			// 
			this.btDeleteGroup.Location = new System.Drawing.Point(96, 16);
			this.btDeleteGroup.Name = "btDeleteGroup";
			this.btDeleteGroup.Size = new System.Drawing.Size(78, 24);
			this.btDeleteGroup.TabIndex = 1;
			this.btDeleteGroup.Text = "Delete";
			this.btDeleteGroup.Click += new System.EventHandler(this.btDeleteGroup_Click);
			// 
			// edCaption
			// 
			this.edCaption.Location = new System.Drawing.Point(80, 48);
			this.edCaption.Name = "edCaption";
			this.edCaption.Size = new System.Drawing.Size(152, 20);
			this.edCaption.TabIndex = 3;
			this.edCaption.Text = "";
			this.edCaption.TextChanged += new System.EventHandler(this.edCaption_TextChanged);
			// 
			// spinSmallIndex
			// 
			this.spinSmallIndex.Location = new System.Drawing.Point(144, 128);
			this.spinSmallIndex.Maximum = new System.Decimal(new int[] {
																		   1000,
																		   0,
																		   0,
																		   0});
			this.spinSmallIndex.Minimum = new System.Decimal(new int[] {
																		   1,
																		   0,
																		   0,
																		   -2147483648});
			this.spinSmallIndex.Name = "spinSmallIndex";
			this.spinSmallIndex.Size = new System.Drawing.Size(48, 20);
			this.spinSmallIndex.TabIndex = 13;
			this.spinSmallIndex.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.spinSmallIndex.ValueChanged += new System.EventHandler(this.spinSmallIndex_ValueChanged);
			// 
			// btOk
			// 
			this.btOk.Location = new System.Drawing.Point(104, 400);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(78, 24);
			this.btOk.TabIndex = 4;
			this.btOk.Text = "Done";
			// 
			// btMoveItemDown
			// 
			this.btMoveItemDown.Location = new System.Drawing.Point(176, 192);
			this.btMoveItemDown.Name = "btMoveItemDown";
			this.btMoveItemDown.Size = new System.Drawing.Size(78, 24);
			this.btMoveItemDown.TabIndex = 20;
			this.btMoveItemDown.Text = "Move Down";
			this.btMoveItemDown.Click += new System.EventHandler(this.btMoveItemDown_Click);
			// 
			// pItems
			// 
			this.pItems.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.label10,
																				 this.btMoveItemDown,
																				 this.btMoveItemUp,
																				 this.btClear,
																				 this.btInsertItem,
																				 this.btDeleteItem,
																				 this.btAddItem,
																				 this.label9,
																				 this.spinSmallIndex,
																				 this.spinLargeIndex,
																				 this.smallImageIndex,
																				 this.label7,
																				 this.largeImageIndex,
																				 this.label6,
																				 this.edCaption,
																				 this.label4,
																				 this.edTag,
																				 this.label3,
																				 this.label8});
			this.pItems.Location = new System.Drawing.Point(8, 168);
			this.pItems.Name = "pItems";
			this.pItems.Size = new System.Drawing.Size(280, 224);
			this.pItems.TabIndex = 3;
			this.pItems.TabStop = false;
			this.pItems.Text = "Item properties";
			// 
			// label10
			// 
			this.label10.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label10.Location = new System.Drawing.Point(136, 104);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(2, 64);
			this.label10.TabIndex = 21;
			// 
			// btAddItem
			// 
			this.btAddItem.Location = new System.Drawing.Point(16, 168);
			this.btAddItem.Name = "btAddItem";
			this.btAddItem.Size = new System.Drawing.Size(78, 24);
			this.btAddItem.TabIndex = 15;
			this.btAddItem.Text = "Add";
			this.btAddItem.Click += new System.EventHandler(this.btAddItem_Click);
			// 
			// btInsertItem
			// 
			this.btInsertItem.Location = new System.Drawing.Point(16, 192);
			this.btInsertItem.Name = "btInsertItem";
			this.btInsertItem.Size = new System.Drawing.Size(78, 24);
			this.btInsertItem.TabIndex = 17;
			this.btInsertItem.Text = "Insert";
			this.btInsertItem.Click += new System.EventHandler(this.btInsertItem_Click);
			// 
			// btDeleteItem
			// 
			this.btDeleteItem.Location = new System.Drawing.Point(96, 168);
			this.btDeleteItem.Name = "btDeleteItem";
			this.btDeleteItem.Size = new System.Drawing.Size(78, 24);
			this.btDeleteItem.TabIndex = 16;
			this.btDeleteItem.Text = "Delete";
			this.btDeleteItem.Click += new System.EventHandler(this.btDeleteItem_Click);
			// 
			// btClear
			// 
			this.btClear.Location = new System.Drawing.Point(96, 192);
			this.btClear.Name = "btClear";
			this.btClear.Size = new System.Drawing.Size(78, 24);
			this.btClear.TabIndex = 18;
			this.btClear.Text = "Clear all";
			this.btClear.Click += new System.EventHandler(this.btClear_Click);
			// 
			// smallImageIndex
			// 
			this.smallImageIndex.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.smallImageIndex.Location = new System.Drawing.Point(200, 88);
			this.smallImageIndex.Name = "smallImageIndex";
			this.smallImageIndex.Size = new System.Drawing.Size(64, 64);
			this.smallImageIndex.TabIndex = 11;
			// 
			// edTag
			// 
			this.edTag.Location = new System.Drawing.Point(80, 24);
			this.edTag.Name = "edTag";
			this.edTag.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.edTag.Size = new System.Drawing.Size(152, 20);
			this.edTag.TabIndex = 1;
			this.edTag.Text = "0";
			this.edTag.TextChanged += new System.EventHandler(this.edTag_TextChanged);
			// 
			// WizardMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(296, 429);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btOk,
																		  this.pItems,
																		  this.pGroups});
			this.Name = "WizardMain";
			this.Text = "SideBarCtl Wizard";
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(this.spinLargeIndex)).EndInit();
			this.pGroups.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.spinSmallIndex)).EndInit();
			this.pItems.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Stays null until InitWizard binds a control.
		/// </summary>
		private SideBarCtl side;
		protected bool prevAllowStuck;
		/// <summary>
		/// True while RefreshItemInfo sets the spinners, so their ValueChanged handlers do not
		/// write the clamped values back to the item.
		/// </summary>
		private bool refreshingItem;

		#region Events And Methods

		/// <summary>
		/// Changes caption alignment of active group
		/// </summary>
		protected void rbFar_CheckedChanged(object sender, System.EventArgs e) {
			// All three radios raise this, including the one being unchecked; each branch tests
			// Checked, so only the checked button sets the alignment.
			if( side.ActiveGroup == null)
				return;
			if( rbFar.Checked ) {
				side.ActiveGroup.CaptionAlignment = StringAlignment.Far;
			}
			if( rbNear.Checked ) {
				side.ActiveGroup.CaptionAlignment = StringAlignment.Near;
			}
			if( rbCenter.Checked ) {
				side.ActiveGroup.CaptionAlignment = StringAlignment.Center;
			}
		}  
		/// <summary>
		/// Close wizard
		/// </summary>
		protected void btCancel_Click(object sender, System.EventArgs e) {
			Close();
		}
		/// <summary>
		/// Move stuck link down
		/// </summary>
		protected void btMoveItemDown_Click(object sender, System.EventArgs e) {
			// The link's Index setter does the reordering; the stuck link stays the same, so no
			// refresh is made here.
			if( side.StuckLink != null ) 
				side.StuckLink.Index++;
		}

		/// <summary>
		/// Move stuck link up
		/// </summary>
		protected void btMoveItemUp_Click(object sender, System.EventArgs e) {
			if( side.StuckLink != null ) 
				side.StuckLink.Index--;
		}
		/// <summary>
		/// Move group down
		/// </summary>
		protected void btMoveDownGroup_Click(object sender, System.EventArgs e) {
			if( side.ActiveGroup != null ) 
				side.ActiveGroup.Index++;
		}
		/// <summary>
		/// Move group up
		/// </summary>
		protected void btMoveUpGroup_Click(object sender, System.EventArgs e) {
			if( side.ActiveGroup != null ) 
				side.ActiveGroup.Index--;
		}
		/// <summary>
		/// Clear all items
		/// </summary>
		protected void btClear_Click(object sender, System.EventArgs e) {
			side.Items.Clear();
			// Refreshing afterwards updates the item panel to match whatever link is stuck once
			// the items are gone.
			RefreshItemInfo();
		}
		/// <summary>
		/// Inserts new item
		/// </summary>
		protected void btInsertItem_Click(object sender, System.EventArgs e) {
			if( side.StuckLink != null ) {
				DevExpress.SideBar.Objects.Item newItem = side.Items.Add();
				// The new link takes the stuck link's position, which pushes the old link down one
				// place, and it becomes the stuck link.
				side.StuckLink = side.ActiveGroup.Links.Insert( side.StuckLink.Index, newItem );
			}
		}
		/// <summary>
		/// Delete current link
		/// </summary>
		protected void btDeleteItem_Click(object sender, System.EventArgs e) {
			if( SelectedItem != null ) {
				// The index is read before Delete, while the stuck link still exists.
				int index = side.StuckLink.Index;
				SelectedItem.Delete();
				if( side.ActiveGroup != null ) {
					int maxIndex = side.ActiveGroup.Links.Count - 1;
					// Keeps the selection at the same position, or moves it to the last link.
					// Deleting index 3 of 4 links leaves maxIndex 2, so link 2 is selected; an
					// emptied group gives -1 and no stuck link.
					if( index > maxIndex )
						index = maxIndex;
					side.StuckLink = index > -1 ? side.ActiveGroup.Links[index] : null;
				}
				RefreshItemInfo();
			}
		}
		/// <summary>
		/// Changes large images index
		/// </summary>
        protected void spinLargeIndex_ValueChanged(object sender, System.EventArgs e) {
			if( SelectedItem != null && !refreshingItem ) {
                // The decimal value is truncated to int. The preview is clamped separately, so a
                // value past the list shows the last image and -1 shows none.
                SelectedItem.LargeImageIndex = (int)spinLargeIndex.Value;
				largeImageIndex.ImageIndex = CheckImageIndex( side.LargeImageList, SelectedItem.LargeImageIndex );
			}
		}
		/// <summary>
		/// Changes small images index
		/// </summary>
        protected void spinSmallIndex_ValueChanged(object sender, System.EventArgs e) {
			if( SelectedItem != null && !refreshingItem ) {
                SelectedItem.SmallImageIndex = (int)spinSmallIndex.Value;
				smallImageIndex.ImageIndex = CheckImageIndex( side.SmallImageList, SelectedItem.SmallImageIndex );
			}
		}
		/// <summary>
		/// Changes current item caption
		/// </summary>
		protected void edCaption_TextChanged(object sender, System.EventArgs e) {
			if( SelectedItem != null ) {
				SelectedItem.Caption = edCaption.Text;
			}
		}
		/// <summary>
		/// Gets selected item
		/// </summary>
		private DevExpress.SideBar.Objects.Item SelectedItem {
			// The item of the stuck link, or null when no link is stuck.
			get {
				if( side.StuckLink != null)
					return side.StuckLink.Item;
				return null;
			}
		}
		/// <summary>
		/// Changes item tag
		/// </summary>
		protected void edTag_TextChanged(object sender, System.EventArgs e) {
			if( SelectedItem != null) {
				try {
					// Any text that does not parse, such as an empty box, "12a" or a value beyond
					// int range, stores 0 instead.
					SelectedItem.Tag = System.Convert.ToInt32( edTag.Text );
				}
				catch {
					SelectedItem.Tag = 0;
				}
			}
		}
		/// <summary>
		/// Stuck link was changed
		/// </summary>
		protected void side_StuckLinkChanged(object sender, SideBarLinkEvent e) {
			RefreshItemInfo();
		}
		/// <summary>
		/// Add new item to group
		/// </summary>
		protected void btAddItem_Click(object sender, System.EventArgs e) {
			if( side.ActiveGroup != null ) {
				DevExpress.SideBar.Objects.Item newItem = side.Items.Add();
				side.StuckLink = side.ActiveGroup.Links.Add(newItem);
				RefreshItemInfo();
			}
		}
		/// <summary>
		/// Active group was changed
		/// </summary>
		protected void side_ActiveGroupChanged(object sender, SideBarGroupEvent e) {
			// Both panels are refreshed because the Add item button depends on the active group.
			RefreshGroupInfo();
			RefreshItemInfo();
		}
		/// <summary>
		/// Caption of group was changed
		/// </summary>
		protected void edGroupCaption_TextChanged(object sender, System.EventArgs e) {
			if( side.ActiveGroup != null ) {
				side.ActiveGroup.Caption = edGroupCaption.Text;
			}
		}
		/// <summary>
		/// Change active group image type
		/// </summary>
		protected void iconType_Click(object sender, System.EventArgs e) {
			if( side.ActiveGroup != null ) {
				// Click is used rather than CheckedChanged, so setting Checked in RefreshGroupInfo
				// does not write back; by the time Click is raised the box has already toggled.
				side.ActiveGroup.SimpleStyle = iconType.Checked;
			}
		}
		/// <summary>
		/// Delete active group
		/// </summary>
		protected void btDeleteGroup_Click(object sender, System.EventArgs e) {
			if( side.ActiveGroup != null ) {
				side.ActiveGroup.Delete();
			}
		}
		/// <summary>
		/// Syncronize all group controls with active group
		/// </summary>
		protected void RefreshGroupInfo() {
			bool enabled = false;
			// With no active group, the caption is cleared and every group editor is disabled. The
			// icon type box and the alignment radios keep their last values. The Add group button
			// is never disabled here.
			if( side.ActiveGroup == null) {
				edGroupCaption.Text = "";
			} else {
				enabled = true;
				// Setting the text raises edGroupCaption_TextChanged, which writes the same
				// caption back to the group.
				edGroupCaption.Text = side.ActiveGroup.Caption;
				iconType.Checked = side.ActiveGroup.SimpleStyle;
				switch( side.ActiveGroup.CaptionAlignment ) {
					case StringAlignment.Near:	rbNear.Checked = true;	break;
					case StringAlignment.Far:	rbFar.Checked = true;	break;
					// StringAlignment.Center is the only value left, so it lands here.
					default:					rbCenter.Checked = true;break;
				}
			}
			rbFar.Enabled = enabled;
			rbNear.Enabled = enabled;
			rbCenter.Enabled = enabled;
			edGroupCaption.Enabled = enabled;
			iconType.Enabled = enabled;
			btDeleteGroup.Enabled = enabled;
			btMoveUpGroup.Enabled = enabled;
			btMoveDownGroup.Enabled = enabled;
		}
		/// <summary>
		/// Syncronize all item controls with selected item
		/// </summary>
		protected void RefreshItemInfo( ) {
			bool enabled = false;
			DevExpress.SideBar.Objects.Item it = SelectedItem;
			// The reset values go through the caption and tag handlers, which do nothing while no
			// item is selected. The spinners keep their last values.
			if( it == null) {
				edCaption.Text = "";
				edTag.Text = "0";
			} else {
				enabled = true;
				edCaption.Text = it.Caption;
				edTag.Text = it.Tag.ToString();
                // The spinners show the item's index kept between their Minimum and the Maximum set
                // in InitWizard; the item keeps its own index until the user changes a spinner.
                refreshingItem = true;
                // With a Maximum of 4, an item index of 9 shows as 4 in the spinner.
                // CheckImageIndex below also previews image 4, and the item still holds 9.
                spinLargeIndex.Value = Math.Max(spinLargeIndex.Minimum, Math.Min(spinLargeIndex.Maximum, it.LargeImageIndex));
                spinSmallIndex.Value = Math.Max(spinSmallIndex.Minimum, Math.Min(spinSmallIndex.Maximum, it.SmallImageIndex));
                refreshingItem = false;
                largeImageIndex.ImageIndex = CheckImageIndex(side.LargeImageList, it.LargeImageIndex);
                smallImageIndex.ImageIndex = CheckImageIndex(side.SmallImageList, it.SmallImageIndex);
			}
			edCaption.Enabled = enabled;
			edTag.Enabled = enabled;
			spinLargeIndex.Enabled = enabled;
			spinSmallIndex.Enabled = enabled;
			// An item can be added whenever a group is active, even when no link is selected.
			btAddItem.Enabled = ( side.ActiveGroup != null );
			btInsertItem.Enabled = enabled;
			btDeleteItem.Enabled = enabled;
			btMoveItemUp.Enabled = enabled;
			btMoveItemDown.Enabled = enabled;
		}
		/// <summary>
		/// Add new group to sidebar
		/// </summary>
		protected void btAddGroup_Click(object sender, System.EventArgs e) {
			// Groups.Add returns the new group's index; making it active points the group editors
			// at it.
			int ix = side.Groups.Add();
			side.ActiveGroup = side.Groups[ix];
		}

		public static void Main(string[] args) {
            // Runs a new wizard as the application's main form without calling InitWizard.
            Application.Run( new WizardMain() );
		}
		#endregion

	}
}
