/*
 * Shows the values of a dictionary as checkable items listed by their TypeName, and writes the
 * user's choice back into them. The constructor fills the list once from the dictionary it is
 * given. UpdateEntries then sets the Replace flag on each of those same entry objects, so callers
 * must call it after the user is done and before reading Replace.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Lets the user check which of the given entries are to be replaced.
	/// </summary>
	public class ReplacementSelectionControl : UserControl
	{
		private CheckedListBox hmiTypes;

		private Label description;

		// store local "copy" of entries
		private System.Collections.IDictionary entries;

		// members
		private System.ComponentModel.Container components;

		// constructor
		public ReplacementSelectionControl(System.Collections.IDictionary entries) : base()
		{
			// local init
			this.InitializeComponent();
			this.entries = entries;
			// fill dialog
			hmiTypes.DisplayMember = "TypeName";
			// load List
			if (null != entries)
			{
				// Only the values are shown, not the keys. Because Sorted is set, items appear in
				// order of their displayed text rather than in dictionary order.
				foreach (System.Collections.DictionaryEntry entry in entries)
				{
					hmiTypes.Items.Add(entry.Value);
				}
			}
		}

		/// <summary>
		/// maps values of checked list eng to entry array boolean
		/// </summary>
		public void UpdateEntries()
		{
			if (null != this.entries)
			{
				System.Windows.Forms.CheckedListBox.CheckedItemCollection cic = this.hmiTypes.CheckedItems;
				// Every entry is assigned, so unchecked items get Replace false instead of keeping
				// an earlier value.
				foreach (System.Collections.DictionaryEntry entry in this.entries)
				{
					(entry.Value as ReplacementSelectionEntry).Replace = (null != cic) && cic.Contains(entry.Value);
				}
			}
		}

		// standard dispose method
		protected override void Dispose(bool disposing)
		{
			if(disposing && (null != components))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReplacementSelectionControl));
			this.hmiTypes = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckedListBox();
			this.description = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
			this.SuspendLayout();
			// 
			// hmiTypes
			// 
			resources.ApplyResources(this.hmiTypes, "hmiTypes");
			this.hmiTypes.CheckOnClick = true;
			this.hmiTypes.Name = "hmiTypes";
			this.hmiTypes.Sorted = true;
			// 
			// description
			// 
			resources.ApplyResources(this.description, "description");
			this.description.Image = null;
			this.description.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.description.ImageIndex = 0;
			this.description.Name = "description";
			this.description.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ReplacementSelectionControl
			// 
			this.Controls.Add(this.description);
			this.Controls.Add(this.hmiTypes);
			this.Name = "ReplacementSelectionControl";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
		}
	} // ReplacementSelectionControl
} // Siemens.Welrator.Hmi.Utah.Framework
