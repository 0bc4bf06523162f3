/*
 * Shows a FullVersionInfoControl inside a modal SimpleDialog. The constructor adds the control and
 * copies its dialog buttons, title, icon and autotest info onto the dialog, so these values are
 * read only once, at construction. From then on the dialog owns the control and disposes it along
 * with itself.
 */
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
   /// <summary>
   /// The VersionStoreDialog.
   /// </summary>
   public class VersionStoreDialog : SimpleDialog
   {
      /// <summary>
      /// Set by the constructor and set to null after disposal, so a second Dispose call skips it.
      /// </summary>
      private FullVersionInfoControl versionStoreControl;

      private System.ComponentModel.Container components = null;

      /// <summary>
      /// Constructor.
      /// </summary>
      public VersionStoreDialog(FullVersionInfoControl control)
      {
         // Creates the components container before the control is added, so Dispose has a
         // container to release.
         InitializeComponent();

         versionStoreControl = control;

         ((IDialog)this).Add(versionStoreControl);
         ((IDialogBase)this).Style = DialogStyle.Modal;

         ((IDialogBase)this).Buttons = versionStoreControl.DialogButtons;
         ((IDialogBase)this).Title = versionStoreControl.DialogTitle;
         Icon = versionStoreControl.DialogIcon;
         ((IDialogBase)this).AutoTestInfo = versionStoreControl.AutoTestInfo;
      }

      /// <summary>
      /// Called when disposing.
      /// </summary>
      /// <param name="disposing"></param>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (versionStoreControl != null)
            {
               versionStoreControl.Dispose();
               versionStoreControl = null;
            }
            if (components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Initialize this instance.
      /// </summary>
      private void InitializeComponent()
      {
         components = new System.ComponentModel.Container();
      }

      /// <summary>
      /// Show the dialog.
      /// </summary>
      /// <returns></returns>
      public DialogResult Show()
      {
         // Returns the DialogResult from this dialog's explicitly implemented IDialogBase.Show,
         // with the modal style set in the constructor.
         return ((IDialogBase)this).Show();
      }

   } // class VersionStoreDialog

} // namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
