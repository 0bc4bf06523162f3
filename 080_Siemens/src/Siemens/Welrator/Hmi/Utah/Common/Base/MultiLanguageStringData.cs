using System;
using System.Globalization;
using System.Resources;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A text kept as a resource id of a type's resources, with the arguments it is formatted with;
	/// it is resolved in the current UI language when shown. Without a type it is the id itself.
	/// </summary>
	[Serializable]
	public class MultiLanguageStringData
	{
		private readonly string resourceID;
		private readonly string typeFullName;
		[NonSerialized]
		private readonly Type type;
		private readonly object[] arguments;

		public MultiLanguageStringData(string text)
			: this(text, null, null)
		{
		}

		public MultiLanguageStringData(string resourceID, Type type)
			: this(resourceID, type, null)
		{
		}

		public MultiLanguageStringData(string resourceID, Type type, params object[] arguments)
		{
			this.resourceID = resourceID;
			this.type = type;
			this.typeFullName = type?.FullName;
			this.arguments = arguments;
		}

		/// <summary>A copy of the text (its resource, type and arguments).</summary>
		public MultiLanguageStringData(MultiLanguageStringData data)
			: this(data?.resourceID, data?.type, data?.arguments)
		{
		}

		public string ResourceID { get { return this.resourceID; } }

		public string TypeFullName { get { return this.typeFullName; } }

		public object[] Arguments { get { return this.arguments; } }

		/// <summary>The text in the current UI language; the id where the resources lack it.</summary>
		public override string ToString()
		{
			string text = null;
			if (this.type != null && this.resourceID != null)
			{
				try
				{
					text = new ResourceManager(this.type).GetString(this.resourceID, CultureInfo.CurrentUICulture);
				}
				catch (MissingManifestResourceException)
				{
				}
			}
			if (text == null)
			{
				text = this.resourceID ?? string.Empty;
			}
			return (this.arguments == null || this.arguments.Length == 0) ? text : string.Format(CultureInfo.CurrentCulture, text, this.arguments);
		}
	}
}
