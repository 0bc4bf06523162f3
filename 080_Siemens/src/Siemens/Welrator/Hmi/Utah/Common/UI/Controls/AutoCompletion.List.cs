using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    /// <summary>
    /// The shared list of the controls that offer auto completion (they have a solution
    /// provider). A control is in it while its provider is set; a control that is disposed leaves
    /// it by itself.
    /// </summary>
    public sealed class AutoCompletion
    {
        private static readonly AutoCompletion autoCompletionObject = new AutoCompletion();

        private readonly List<Control> controls = new List<Control>();

        private AutoCompletion()
        {
        }

        /// <summary>The one list of the program.</summary>
        public static AutoCompletion AutoCompletionObject
        {
            get { return autoCompletionObject; }
        }

        /// <summary>The controls in the list now.</summary>
        public IList<Control> Controls
        {
            get { return this.controls.AsReadOnly(); }
        }

        /// <summary>Puts the control in the list (once).</summary>
        public void Add(Control control)
        {
            if (control == null || this.controls.Contains(control))
            {
                return;
            }
            this.controls.Add(control);
            control.Disposed += this.OnControlDisposed;
        }

        public void Remove(Control control)
        {
            if (control != null && this.controls.Remove(control))
            {
                control.Disposed -= this.OnControlDisposed;
            }
        }

        public bool Contains(Control control)
        {
            return this.controls.Contains(control);
        }

        private void OnControlDisposed(object sender, EventArgs e)
        {
            this.Remove(sender as Control);
        }
    }
}
