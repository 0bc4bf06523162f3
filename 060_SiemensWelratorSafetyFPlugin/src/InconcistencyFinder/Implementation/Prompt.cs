/*
 * Shows a modal text-input dialog with a label, a text box and two buttons, then returns what was
 * typed once it closes; IDBTxtParser uses it to ask for block names.
 */
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation
{
    public static class Prompt
    {
        /// <summary>
        /// Öffnet einen Dialog zu Eingabe von Text
        /// </summary>
        /// <param name="text"></param>
        /// <param name="caption"></param>
        /// <returns></returns>
        public static string ShowDialog(string text, string caption)
        {
            Form prompt = new Form();
            prompt.Width = 500;
            prompt.Height = 150;
            prompt.Text = caption;
            Label textLabel = new Label() { Left = 50, Top = 20, Text = text, Width = 400 };
            TextBox textBox = new TextBox() { Left = 50, Top = 50, Width = 400 };
            Button confirmation = new Button() { Text = "Ok", Left = 230, Width = 100, Top = 75};
            Button cancelation = new Button() { Text = "Cancel", Left = 350, Width = 100, Top = 75 };
            // Both handlers only close the form, so Cancel returns the typed text just as OK does.
            confirmation.Click += (sender, e) => 
            {
                prompt.Close();
            };
            cancelation.Click += (sender, e) => 
            {
                prompt.Close();
            };
            prompt.Controls.Add(confirmation);
            prompt.Controls.Add(cancelation);
            prompt.Controls.Add(textLabel);
            prompt.Controls.Add(textBox);
            // Blocks until the form closes; the text is then read before Dispose releases the
            // controls.
            prompt.ShowDialog();
            string result = textBox.Text;
            prompt.Dispose();
            return result;
        }
    }
}
