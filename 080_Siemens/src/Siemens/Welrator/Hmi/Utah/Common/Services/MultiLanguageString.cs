using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// A text shown to the user, resolved from a type's resources in the current UI language.
	/// </summary>
	[Serializable]
	public class MultiLanguageString : MultiLanguageStringData
	{
		public MultiLanguageString(string text)
			: base(text)
		{
		}

		public MultiLanguageString(string resourceID, Type type)
			: base(resourceID, type)
		{
		}

		public MultiLanguageString(string resourceID, Type type, object[] arguments)
			: base(resourceID, type, arguments)
		{
		}
	}
}
