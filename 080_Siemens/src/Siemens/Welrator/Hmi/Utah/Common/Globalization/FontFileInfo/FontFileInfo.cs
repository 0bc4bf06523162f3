namespace Siemens.Welrator.Hmi.Utah.Common.Globalization.FontFileInfo
{
	/// <summary>
	/// A font file installed for a family and style (a collection file may name its family
	/// after a '|').
	/// </summary>
	public class FontFileInfo
	{
		public FontFileInfo(string fileName)
		{
			this.FileName = fileName;
		}

		public string FileName { get; }
	}
}
