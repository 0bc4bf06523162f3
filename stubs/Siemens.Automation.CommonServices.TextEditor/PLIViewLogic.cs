// Stands in for the host framework's logic behind a text view (PLITextView.ViewLogic): the shown tree, the language
// logic over it, and the notice that the tree is about to change.
using System;
using Siemens.Automation.CommonServices.TextEditor.PLLogic;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLIViewLogic
    {
        public event EventHandler<PLIChangingEventArgs> TreeChanging;

        public IPLITree PLTree { get; set; }

        public PLLogicBase PLLogic { get; set; }

        /// <summary>Tells the view's listeners that the tree is about to change.</summary>
        protected virtual void OnTreeChanging(PLIChangingEventArgs e)
        {
            TreeChanging?.Invoke(this, e);
        }
    }
}
