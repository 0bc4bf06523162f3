/*
 * A drop-down property-grid editor that hosts an edit control tied to a property adapter and
 * returns a masked value rather than the entered text. Each HostedControl call builds a new
 * control, which PerformCleanUp or Dispose releases and sets to null. Value reads that control's
 * cancel flag and confirmation, so it must be read while the control still exists.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    internal class EditUserTypeEditor : UITypeEditorBase, IDisposable
    {
        #region members
        private EditUserControl m_EditUserControl;
        private readonly IPropertyAdapter m_PropertyAdapter;
        #endregion

        #region constructor
        public EditUserTypeEditor(IPropertyAdapter propertyAdapter)
        {
            m_PropertyAdapter = propertyAdapter;
        }
        #endregion

        #region public
        protected override Control HostedControl(object value)
        {
            m_EditUserControl = new EditUserControl(this, m_PropertyAdapter);
            return m_EditUserControl;
        }

        protected override bool HasAcknowledgeArea
        {
            get
            {
                return true;
            }
        }

        protected override void PerformCleanUp()
        {
            if (m_EditUserControl != null)
            {
                m_EditUserControl.Dispose();
                m_EditUserControl = null;
            }
            
        }

        /// <summary>
        /// The result is always either "********" or an empty string. When cancel was clicked, the
        /// current property value decides: stored "abc" gives "********", stored "" gives "".
        /// Otherwise the control's confirmation decides.
        /// </summary>
        protected override object Value
        {
            get
            {
                if (!string.IsNullOrEmpty(m_PropertyAdapter.PropertyValue.ToString()) && m_EditUserControl.IsCancelButtonClicked)
                {
                    return "********";
                }
                if (string.IsNullOrEmpty(m_PropertyAdapter.PropertyValue.ToString()) && m_EditUserControl.IsCancelButtonClicked)
                {
                    return string.Empty;
                }
                // Reached only when cancel was not clicked.
                if (string.IsNullOrEmpty(m_EditUserControl.Confirmation))
                {
                    return string.Empty;
                }
                return "********";
            }
        }
        #endregion

        #region public
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
            return UITypeEditorEditStyle.DropDown;
		}
         /// <summary>
         /// Has the EventHandler signature, so it can be attached to an event to close the
         /// drop-down through the base class.
         /// </summary>
         public void CloseEditUserTypeEditor(object sender, EventArgs e)
		{
            base.CloseEditor(sender, e);	
		}

        #endregion
        #region private
        private void Dispose(bool disposing)
        {
            // Setting the field to null after disposing lets repeated calls here or in
            // PerformCleanUp skip the control safely.
            if (disposing && m_EditUserControl != null)
            {
                m_EditUserControl.Dispose();
                m_EditUserControl = null;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
