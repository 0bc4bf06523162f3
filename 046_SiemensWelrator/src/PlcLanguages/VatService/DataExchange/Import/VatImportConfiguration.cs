/*
 * Decides what a force table import does with the existing force table. When built with the silent
 * append flag it always answers AppendTo and shows no UI. Otherwise it builds a fixed-size modal
 * dialog with Overwrite, Add and Cancel buttons, shows it, and maps the result: Yes to Override,
 * No to AppendTo, and anything else to None. The dialog is disposed by a using block as soon as
 * its result has been read.
 */
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import
{
    internal class VatImportConfiguration : IVatImportConfiguration
    {
        /// <summary>
        /// Fixed at construction, so one configuration instance gives the same kind of answer for
        /// every import it serves.
        /// </summary>
        private bool m_appendToForceTableInSilence;

        public VatImportConfiguration(bool appendToForceTableInSilence)
        {
            m_appendToForceTableInSilence = appendToForceTableInSilence;
        }

        public ForceTableImportMode GetForceTableImportMode()
        {
            // Silent mode skips the dialog entirely, which is what keeps non-interactive imports
            // from blocking on UI.
            if (m_appendToForceTableInSilence)
            {
                return ForceTableImportMode.AppendTo;
            }
            return AskForceTableImportModeToUser();
        }

        private ForceTableImportMode AskForceTableImportModeToUser()
        {
            using (var dialog = CreateForceDialog())
            {
                // ShowDialog blocks until a button or the window close ends the dialog; the result
                // is mapped before the using block disposes the window.
                var dialogResult = dialog.ShowDialog();
                return MapDialogResultToImportMode(dialogResult);
            }
        }

        private ForceTableImportMode MapDialogResultToImportMode(DialogResult dialogResult)
        {
            // Each button carries its own DialogResult, so the mapping follows the buttons:
            // Overwrite gives Yes, Add gives No, Cancel gives Cancel.
            switch (dialogResult)
            {
                case DialogResult.Yes:
                    return ForceTableImportMode.Override;


                case DialogResult.No:
                    return ForceTableImportMode.AppendTo;

                // Cancel, the Escape key (through CancelButton) and any other result all become
                // None, which the force table importer turns into a cancel exception.
                default:
                    return ForceTableImportMode.None;
            }
        }

        private DialogWindow CreateForceDialog()
        {
            // All six texts come from the same resource assembly and base name, looked up by key,
            // so a missing key only changes the shown text.
            MultiLanguageString headerText = VatService.GetMultiLanguageString("ForceTableImport", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService");
            MultiLanguageString questionText = VatService.GetMultiLanguageString("ForceTableImportQuestion", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService");
            MultiLanguageString adviceText = VatService.GetMultiLanguageString("ForceTableImportAdvice", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService");

            MultiLanguageString buttonAddText = VatService.GetMultiLanguageString("ButtonAdd", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService");
            MultiLanguageString buttonOverwriteText = VatService.GetMultiLanguageString("ButtonOverwrite", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService");
            MultiLanguageString buttonCancelText = VatService.GetMultiLanguageString("ButtonCancel", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService");

            var dlg = new DialogWindow()
            {
                Text = headerText.ToString(),
                Size = new Size(450, 150),
                MaximizeBox = false,
                MinimizeBox = false,
                SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide
            };

            var questionLabel = new Siemens.Automation.UI.Controls.Label()
            {
                Text = questionText.ToString(),
                Location = new Point(10, 30),
                Size = new Size(450, 20)
            };

            var adviceLabel = new Siemens.Automation.UI.Controls.Label()
            {
                Text = adviceText.ToString(),
                Location = new Point(10, 50),
                Size = new Size(300, 20)
            };

            var overWriteButton = new Siemens.Automation.UI.Controls.Button()
            {
                AccessibleName = "OverwriteButton",
                Text = buttonOverwriteText.ToString(),
                DialogResult = DialogResult.Yes
            };

            var addButton = new Siemens.Automation.UI.Controls.Button()
            {
                AccessibleName = "AddButton",
                Text = buttonAddText.ToString(),
                DialogResult = DialogResult.No
            };

            var cancelButton = new Siemens.Automation.UI.Controls.Button()
            {
                AccessibleName = "CancelButton",
                Text = buttonCancelText.ToString(),
                DialogResult = DialogResult.Cancel
            };

            // Buttons are placed right to left from the bottom-right corner: Cancel sits 15 px
            // from the right edge and 60 px above the bottom, and each further button goes 10 px
            // left of the previous one. With the 450 by 150 size and buttons 75 px wide, Cancel
            // lands at X 360, Add at 275 and Overwrite at 190, all at Y 90.
            cancelButton.Location = new System.Drawing.Point(dlg.Size.Width - cancelButton.Width - 15, dlg.Size.Height - 60);
            addButton.Location = new System.Drawing.Point(cancelButton.Location.X - addButton.Width - 10, cancelButton.Location.Y);
            overWriteButton.Location = new System.Drawing.Point(addButton.Location.X - overWriteButton.Width - 10, addButton.Location.Y);


            dlg.AccessibleName = "ForceTableImport";
            // Enter picks Add, so the default choice keeps the existing force table instead of
            // overwriting it; Escape picks Cancel.
            dlg.AcceptButton = addButton;
            dlg.CancelButton = cancelButton;
            dlg.Controls.Add(questionLabel);
            dlg.Controls.Add(adviceLabel);
            dlg.Controls.Add(overWriteButton);
            dlg.Controls.Add(addButton);
            dlg.Controls.Add(cancelButton);
            return dlg;
        }
    }
}
