using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Pairs a display text with a tri-state check value; only CheckState.Checked counts as
    /// checked, so Indeterminate reads as false.
    /// </summary>
    internal class CheckListItem
    {
        public string Text;
        public CheckState State;

        public CheckListItem(string Text, CheckState state)
        {
            this.Text = Text;
            State = state;
        }

        /// <summary>
        /// Function to return the checked state of the checkbox
        /// </summary>
        public bool Checked
        {
            get
            {
                return State == CheckState.Checked;
            }
        }

        /// <summary>
        /// Function to return the string representation of the checkedlistitem
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The text is what a list control shows for this item.
            return Text;
        }
    }
}
