/*
 * A button subclass whose only added behavior is creating a component container in its constructor
 * and disposing that container along with the button.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using Siemens.Welrator.Hmi.Utah.Common.UI.TypeEditors;

    /// <summary>
    /// Standard button for arrow open / close
    /// </summary>
    public class ButtonArrow : System.Windows.Forms.Button
    {
        private System.ComponentModel.Container components = null;

        public ButtonArrow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The container is disposed only on explicit disposal (disposing true); the finalizer path
        /// skips it, and both paths then call the base button's Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
