/*
 * Holds a locale name and its text for an OPC UA description. The value must not be null, and the
 * locale may be null but not empty or whitespace.
 */
using System;

namespace Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider {

	/// <summary>
	/// a description for an locale
	/// </summary>
	internal class OpcUADescription :
		IOpcUADescription {

			public OpcUADescription(String locale, String value) {
				if (value == null) {
					throw new System.ArgumentNullException("value");
				}
				if (locale != null && String.IsNullOrWhiteSpace(locale)) {
					throw new FormatException("Whitespace values for parameter " + locale + " aren't allowed!");
				}

				this.Locale = locale;
				this.Value = value;
			}

			public String Locale {
				get;
				private set;
			}

			public String Value {
				get;
				private set;
			}
	}
}
