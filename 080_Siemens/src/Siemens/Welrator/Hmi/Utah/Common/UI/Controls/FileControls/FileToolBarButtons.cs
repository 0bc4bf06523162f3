namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
	/// <summary>
	/// The buttons of the file browser's tool bar; each button carries its value in its Tag.
	/// </summary>
	public enum FileToolBarButtons
	{
		BACKBUTTON,
		UPBUTTON,
		DELETE_BUTTON,
		CREATEFOLDER_BUTTON,
		LISTVIEW_BUTTON,
		LARGEICONS_BUTTON,
		SMALLICONS_BUTTON,
		LIST_BUTTON,
		DETAILS_BUTTON
	}
}
