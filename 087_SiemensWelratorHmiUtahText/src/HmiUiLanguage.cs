using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Localize;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// HmiUiLanguage is a language class representing a UI text.
	/// </summary>
	[
	TypeConverter(typeof(LocalizableTypeConverter))
	]
	public class HmiUiLanguage : BaseLanguage
	{
		#region ---------------- construction / destruction

		/// <summary>
		/// Constructs a HmiUiLanguage.
		/// </summary>
		public HmiUiLanguage()
		{
		}
		#endregion
	}
}
