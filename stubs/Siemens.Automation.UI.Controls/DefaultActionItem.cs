// Stand-in for the host framework: Siemens.Automation.UI.Controls class DefaultActionItem, the plain entry of an action
// menu: its text, image and enabled state; a derived item does its action in Execute.
using System;
using System.Drawing;
using Siemens.Automation.Basics;

namespace Siemens.Automation.UI.Controls
{
    public class DefaultActionItem : IActionItem, IDisposable
    {
        public DefaultActionItem(MultiLanguageString text)
        {
            Text = text;
            Enabled = true;
        }

        public MultiLanguageString Text { get; }

        public int CommandID { get; set; }

        public bool Enabled { get; set; }

        public virtual Image SmallImage
        {
            get { return null; }
        }

        /// <summary>Raised when the item is chosen (<see cref="Execute"/>).</summary>
        public event EventHandler Click;

        public virtual void Execute()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }

        public override string ToString()
        {
            return Text?.ToString() ?? string.Empty;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
