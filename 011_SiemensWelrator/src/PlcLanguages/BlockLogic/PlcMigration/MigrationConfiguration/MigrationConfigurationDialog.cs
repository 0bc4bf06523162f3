/*
 * Shows the migration configuration view as a dialog and exposes the choice made in it. Show loads
 * the view manager through the working context's DlcManager and opens the configuration view in a
 * new frame group, with the settings object as its data. It then sizes the dialog frame to 650 by
 * 250, scaled for DPI, and returns the frame's DialogResult.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlcMigration.MigrationConfiguration
{
    using System;
    using System.Drawing;
    using Automation.Basics;
    using Automation.FrameApplication;
    using Automation.UI.Dpi;


    internal class MigrationConfigurationDialog
    {
        public MigrationConfigurationDialog(IWorkingContext workingContext)
        {
            this.WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            // One settings object per dialog instance; the view receives it in Show, and
            // UseDecentralHardware reads it back.
            this.SettingsData = new MigrationConfigurationViewSettings();
        }

        public System.Windows.Forms.DialogResult Show()
        {
            IViewManager viewManager = (IViewManager)this.WorkingContext.DlcManager.Load("Siemens.Automation.FrameApplication.ViewManager");
            IFrameGroup frameGroup = viewManager.CreateFrameGroup(null);
            var viewFrame = (IViewFrame)frameGroup.Show("Siemens.Simatic.PlcLanguages.BlockLogic.PlcMigration.MigrationConfigurationView.View", this.SettingsData);
            var dialog = (IDialogFrame)viewFrame.GetService(typeof(IDialogFrame));
            dialog.DefaultSize = new Size(DpiAwarenessHelper.GetScaledValue(650), DpiAwarenessHelper.GetScaledValue(250));
            return dialog.Show();
        }

        /// <summary>
        /// Reflects the user's choice only once Show has returned; before that it holds the
        /// settings object's initial value.
        /// </summary>
        public bool UseDecentralHardware => this.SettingsData.UseDecentralHardware;

        private IWorkingContext WorkingContext { get; }
        private MigrationConfigurationViewSettings SettingsData { get; }
    }
}
