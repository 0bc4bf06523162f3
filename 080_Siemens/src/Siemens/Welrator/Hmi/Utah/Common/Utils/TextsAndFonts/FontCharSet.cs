namespace Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts
{
	/// <summary>
	/// A script (GDI character set) a font supports, as the font dialogs list it: its name and its
	/// character set number. Two entries of the same character set are equal.
	/// </summary>
	public class FontCharSet
	{
		public FontCharSet(string name, byte charSet)
		{
			this.Name = name;
			this.CharSet = charSet;
		}

		public string Name { get; }

		public byte CharSet { get; }

		public override bool Equals(object obj)
		{
			return obj is FontCharSet other && other.CharSet == this.CharSet;
		}

		public override int GetHashCode()
		{
			return this.CharSet;
		}

		/// <summary>The name the script shows under in a combo box.</summary>
		public override string ToString()
		{
			return this.Name;
		}
	}
}
