/*
 * Shows a labeled combo box bound through a property adapter so the user can pick a related
 * object. The constructor binds the combo through a ViewAdapter facade and looks up an optional
 * validation service from the same adapter. Each time the combo loses focus, its selection is
 * validated into the combo's error info, which is then stored back in the ErrorProvider.
 * HasValidValue reads that stored state and ShowErrorInfo displays it, while SelectedValue is read
 * from the adapter rather than from the combo.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.Utilities;
using UserControl = Siemens.Automation.UI.Controls.UserControl;
using Label = Siemens.Automation.UI.Controls.Label;
using ComboBox = Siemens.Automation.UI.Controls.ComboBox;
using ErrorProvider = Siemens.Automation.UI.Controls.ErrorProvider;


namespace Siemens.Welrator.PlcLanguages.TechnologicalService.AddNewObjectDialog
{
	internal class RelatedObjectSelectionControl : UserControl
	{
		private IPropertyAdapter m_PropertyAdapter;
		private IPropertyValidateValue m_PropertyValidateValue;
		private System.ComponentModel.IContainer components;
		private Label labelSelectRelatedObject;
		private ComboBox comboBoxRelatedObject;

		/// <summary>
		/// Gets the selected value
		/// </summary>
		public object SelectedValue => m_PropertyAdapter.PropertyValue;

		/// <summary>
		/// Determine if the selected value (of the ComboBox) is valid.
		/// </summary>
		public bool HasValidValue
		{
			get
			{
				// A combo with no error info, or with an Ok state, counts as valid.
				IErrorInfo error = ErrorProvider.GetErrorInfo(comboBoxRelatedObject);
				return error == null || error.ErrorState == ErrorState.Ok;
			}
		}

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="adapter">the comboboxiem adapter</param>
		/// <param name="labelText">the label text</param>
		public RelatedObjectSelectionControl(IPropertyAdapter adapter, MultiLanguageString labelText)
		{
			InitializeComponent();
			UIHelper.ApplyFix(Controls);

			m_PropertyAdapter = adapter;
			// This service may be null; the lost-focus handler then skips validation entirely.
			m_PropertyValidateValue = m_PropertyAdapter.GetService<IPropertyValidateValue>();
			// After binding, the combo and the adapter are linked, which is why SelectedValue can
			// read from the adapter.
			ViewAdapter.ControlFacadeFactory(comboBoxRelatedObject, m_PropertyAdapter, null).Adapter = m_PropertyAdapter;

			comboBoxRelatedObject.LostFocus += ComboBoxRelatedObject_LostFocus;

			labelSelectRelatedObject.MultiLanguageText = labelText;
		}


		/// <summary>
		/// Shows the error info of the ComboBox as a rollout tip
		/// </summary>
		public void ShowErrorInfo()
		{
			// Requires error info to exist for the combo, for example after HasValidValue has
			// returned false.
			ErrorProvider.GetErrorInfo(comboBoxRelatedObject).ShowRollOutTip(comboBoxRelatedObject);
		}

		void ComboBoxRelatedObject_LostFocus(object sender, System.EventArgs e)
		{
			RolloutInfo rolloutInfo = ErrorProvider.GetErrorInfo(comboBoxRelatedObject);
			if (rolloutInfo != null && m_PropertyValidateValue != null)
			{
				// Validates the combo's current selection with the current culture and writes the
				// outcome into rolloutInfo, which is then stored again so HasValidValue sees it.
				m_PropertyValidateValue.ValidateValue(comboBoxRelatedObject.SelectedValue, null, CultureInfo.CurrentCulture, rolloutInfo);
				ErrorProvider.SetErrorInfo(comboBoxRelatedObject, rolloutInfo);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The combo box is disposed only when disposing is
			// true.
			if (disposing && comboBoxRelatedObject != null)
			{
				comboBoxRelatedObject.Dispose();
				comboBoxRelatedObject = null;
			}
			// The designer container, if any, is released only on an explicit dispose.
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(RelatedObjectSelectionControl));
			labelSelectRelatedObject = new Label();
			comboBoxRelatedObject = new ComboBox();
			SuspendLayout();
			DpiAwarenessHelper.ApplyAutoScaleDimension(this);
			DpiAwarenessHelper.ApplyAutoScaleMode(this);
			resources.ApplyResources(labelSelectRelatedObject, "labelSelectRelatedObject");
			labelSelectRelatedObject.Name = "labelSelectRelatedObject";
			// comboBoxRelatedObject
			resources.ApplyResources(comboBoxRelatedObject, "comboBoxRelatedObject");
			comboBoxRelatedObject.AccessibleRole = AccessibleRole.DropList;
			comboBoxRelatedObject.Name = "comboBoxRelatedObject";
			comboBoxRelatedObject.TabStop = true;
			comboBoxRelatedObject.Enabled = true;
			comboBoxRelatedObject.ReadOnly = false;

			Controls.Add(labelSelectRelatedObject);
			Controls.Add(comboBoxRelatedObject);

			resources.ApplyResources(this, "$this");
			Name = "RelatedObjectSelectionControl";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
