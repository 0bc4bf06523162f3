using System;
using System.ComponentModel;
using System.Drawing.Design;

using Siemens.Automation.Basics.DataBinding;

using WinControl = System.Windows.Forms.Control;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    /// <summary>
    /// UI element to show an embedded dialog in property grid.
    /// </summary>
    internal class PasswordTypeEditor : UITypeEditorBase, IDisposable
    {
        private UserPasswordEditControl m_UserPasswordEditControl;

        /// <summary> This editor has a Ok/Cancel area </summary>
        protected override bool HasAcknowledgeArea
        {
            get { return true; }
        }

        /// <summary> Hosted control </summary>
        protected override WinControl HostedControl(ITypeDescriptorContext context, IServiceProvider provider,
            object value)
        {
            // Created on first request and reused until cleanup; the editor passes itself so the
            // control can reach back to it, for example to close the drop-down.
            return m_UserPasswordEditControl ?? (m_UserPasswordEditControl = new UserPasswordEditControl(this));
        }

        /// <summary> Hosted control, for an editor base that asks with the value alone </summary>
        protected override WinControl HostedControl(object value)
        {
            return HostedControl(null, null, value);
        }

        /// <summary> This editor has a Drop Down UI rather than a modal dialog UI </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary> CleanUp the last editor </summary>
        protected override void PerformCleanUp()
        {
            if (m_UserPasswordEditControl != null)
            {
                m_UserPasswordEditControl.Dispose();
                // Clearing the field makes the next HostedControl call build a fresh control and
                // keeps a later Dispose from disposing this one twice.
                m_UserPasswordEditControl = null;
            }
        }

        /// <summary> Returns a value that will be used to specify the new item. </summary>
        protected override Object Value
        {
            // Assumes the hosted control exists; reading this before HostedControl or after
            // PerformCleanUp throws a NullReferenceException.
            get { return m_UserPasswordEditControl.Value; }
        }
        
        /// <summary>
        /// Close below Editor
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        public void CloseEditUserTypeEditor(Object sender, EventArgs e)
        {
            // Has the EventHandler signature so it can be wired directly to the control's button
            // events.
            base.CloseEditor(sender, e);
        }

        #region IDisposable implementation

        /// <summary>
        /// dispose
        /// </summary>
        /// <param name="disposing">Flag to indicate whether dispose method called</param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_UserPasswordEditControl != null)
                {
                    m_UserPasswordEditControl.Dispose();
                    m_UserPasswordEditControl = null;
                }
            }
        }

        /// <summary>
        /// IDisposable.Dispose() implementation
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
