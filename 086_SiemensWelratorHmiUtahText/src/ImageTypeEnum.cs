namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// defines the type of image source code: file- ole- or neutral image (having no source code symbol)
	/// </summary>
	public enum ImageTypeEnum: int
	{
		/// <summary>
		/// File starts at 1; the other values follow in order, so inserting a member renumbers the
		/// later ones.
		/// </summary>
		File = 1,
		Ole,
		Neutral,
		SvgFile,
		Oem
	};
}
