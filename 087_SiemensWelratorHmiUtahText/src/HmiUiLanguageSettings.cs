/*
 * Persists the UI language settings: reading the properties adds the reference and editing
 * language names to the base property set, and writing them takes those names back out.
 */
using System;
using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Localize;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// HmiUiLanguageSettings represents the settings of UI texts.
	/// </summary>
	[
	UtahSerializable,
	NonReusable,
	TypeConverter(typeof(LocalizableTypeConverter))
	]
	public class HmiUiLanguageSettings : BaseLanguageSettings
	{
		#region ---------------- construction / destruction		

		/// <summary>
		/// Constructs a HmiUiLanguageSettings.
		/// </summary>
		public HmiUiLanguageSettings()
		{
		}
		#endregion

		#region ---------------- public / internal / protected instance properties				

		/// <summary>
		/// Gets or sets the properties.
		/// </summary>
		[NotScan]
		override public IHmiPersistObject Properties
		{
			get
			{
				IHmiPersistObject persistObject = base.Properties;
				// The setter reads the same key names, so renaming a key on only one side breaks
				// the round trip.
				persistObject["ReferenceLanguageName"] = referenceLanguageName;
				persistObject["EditingLanguageName"] = editingLanguageName;
				return persistObject;
			}
			set
			{
				base.Properties = value;
				referenceLanguageName = (String)value["ReferenceLanguageName"];
				editingLanguageName = (String)value["EditingLanguageName"];
				// This runs only after both names have been read, so those reads must stay ahead
				// of it.
				value.FreeAdditionalProperties();
			}
		}
		#endregion
	}
}
