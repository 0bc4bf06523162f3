/*
 * Provides a drop-down editor control that lists the font families offered by an HMI object's
 * device language font setting and hands back the chosen family name. Start fills a sorted, flat,
 * single-level tree view from that collection, and a click on a row stores the row's text as the
 * selected object and closes the editor. The Value setter preselects the row whose text matches
 * the incoming string, while the getter returns the selected row's text or an empty string. The
 * tree view is built in the constructor, so it exists before Start or Value is used.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class DefaultFontFamilyPickerControl : TemplateUIEditorControl
    {
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TreeView treeView;
        
        #region Constructor
        public DefaultFontFamilyPickerControl()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Initialization
        private void InitializeComponent()
        {
            this.treeView = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TreeView();
            this.treeView.ShowLines = false;
            this.treeView.ShowPlusMinus = false;
            this.treeView.ShowRootLines = false;
            this.treeView.FullRowSelect = true;
            this.treeView.HideSelection = false;
            this.treeView.Sorted = true;
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView.Click += new System.EventHandler(OnClick);
            this.Controls.Add(this.treeView);
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(this.treeView != null)
                    this.treeView.Dispose();
            }
            
            base.Dispose(disposing);
        }
        #endregion

        #region IUIEditorControl methods
        public override void FocusInternal()
        {
            this.treeView.Focus();
        }

		/// <summary>
		/// If the edited instance is not an IHmiObject, or its BaseHmiObject lacks the font
		/// setting, the list is neither filled nor cleared.
		/// </summary>
		public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
		{
			base.Start(typeContext, context, value);

			IHmiObject hmiObject = typeContext.Instance as IHmiObject;
			if(hmiObject != null)
			{
				Siemens.Welrator.Hmi.Utah.Text.IHmiDeviceLanguageFontSetting hmiObjectWithDefaultLanguageSettings = hmiObject.BaseHmiObject as Siemens.Welrator.Hmi.Utah.Text.IHmiDeviceLanguageFontSetting;
				if(hmiObjectWithDefaultLanguageSettings != null)
				{
					// available FontFamily for the device language setting
					FillTreeView(hmiObjectWithDefaultLanguageSettings.AvailableFontFamiliesForDefaultFontFamily);
				}
			}
		}
		#endregion

		#region Event Handling
		private void OnClick(object sender, EventArgs e)
        {
			// Hit-testing by mouse position means a click on empty space below the last row finds
			// no node and leaves the editor open.
			Point p = base.PointToClient(System.Windows.Forms.Control.MousePosition);
			TreeNode node = this.treeView.GetNodeAt(p);
			if(node != null)
			{
				base.selectedObject = node.Text;
				base.CloseEditor();
			}
        }
        #endregion

		#region Metods
		/// <summary>
		/// Clearing first makes a repeated Start replace the list, and null or non-FontFamily items
		/// are skipped.
		/// </summary>
		private void FillTreeView(System.Collections.ICollection collection)
		{
			this.treeView.Nodes.Clear();

			// collection can be null
			if(collection != null && collection.Count > 0)
			{
				foreach(object item in collection)
				{
					if(item != null)
					{
						FontFamily fontFamily = item as FontFamily;
						if(fontFamily != null)
							this.treeView.Nodes.Add(fontFamily.Name);
					}
				}
			}
		}
		#endregion

		#region IUIEditorControl Properties
		public override object Value
        {
            get
            {
				if (this.treeView.SelectedNode != null)
				{
					return this.treeView.SelectedNode.Text;
				}
				return string.Empty;
            }
            set
            {
				// The value is stored even when no row matches, and a non-string value yields a
				// null name that matches nothing. If several rows share the name, the last one
				// stays selected.
				SelectedObject = value;

				try
				{
					string fontName = value as string;
					foreach(TreeNode childNode in this.treeView.Nodes)
					{
						if(childNode.Text == fontName)
						{
							this.treeView.SelectedNode = childNode;
						}
					}
				}
				catch(OutOfMemoryException)
				{
					// Only OutOfMemoryException escapes; any other SystemException is logged, and
					// the setter returns normally.
					throw;
				}
				catch(System.SystemException exc)
				{
					Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, exc);
				}
            }
        }
        #endregion
    }

}
