namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// The Windows language group a language belongs to (Western Europe, Cyrillic, Japanese ...): the
	/// languages of one group are written with the same script and share their fonts.
	/// </summary>
	public class LanguageGroupInfo
	{
		public LanguageGroupInfo(int languageGroupId, string name)
		{
			this.LanguageGroupId = languageGroupId;
			this.Name = name;
		}

		public int LanguageGroupId { get; }

		public string Name { get; }

		public override string ToString()
		{
			return this.Name;
		}
	}
}
