namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// With this enum you can check which type of list you have.
	/// e.g. in the unipicture dialogs.
	/// </summary>
	public enum ListType
	{
		/// <summary>
		/// Values 0 and 1 tell text lists from image lists.
		/// </summary>
		TextList=0,
		ImageList=1,
		Image,
		Text,
		Message,
		Image1Bit
	}
}
