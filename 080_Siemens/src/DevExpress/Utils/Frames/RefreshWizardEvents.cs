/*
 * Declares the handler delegate signature for refresh-wizard events.
 */
namespace DevExpress.Utils.Frames {
	#region RefreshWizardEvents 
	public delegate void RefreshWizardEventHandler(object sender, RefreshWizardEventArgs e);
	#endregion
}
