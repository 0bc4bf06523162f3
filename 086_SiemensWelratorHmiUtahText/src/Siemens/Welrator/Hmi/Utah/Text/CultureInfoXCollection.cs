using System.Collections.ObjectModel;
using System.Linq;


namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// A list of languages (cultures), e.g. the languages of a project.
	/// </summary>
	public class CultureInfoXCollection : Collection<CultureInfoX>
	{
		/// <summary>
		/// The language of the list with the name of the given one; null where there is none.
		/// </summary>
		public CultureInfoX Find(CultureInfoX cultureInfo)
		{
			return cultureInfo == null ? null : this.FirstOrDefault(c => c != null && c.Name == cultureInfo.Name);
		}

		/// <summary>
		/// The language of the list with the name; null where there is none.
		/// </summary>
		public CultureInfoX Find(string name)
		{
			return name == null ? null : this.FirstOrDefault(c => c != null && c.Name == name);
		}
	}
}
