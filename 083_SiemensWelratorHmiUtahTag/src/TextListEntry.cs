namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// One value of an enumeration and its text; the enumeration's text list gets one range per entry.
	/// </summary>
	public struct TextListEntry
	{
		public TextListEntry(int value, string text)
		{
			this.Value = value;
			this.Text = text;
		}

		public int Value { get; }

		public string Text { get; }
	}
}
