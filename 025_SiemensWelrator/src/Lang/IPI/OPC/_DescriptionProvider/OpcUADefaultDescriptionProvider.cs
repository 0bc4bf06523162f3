using System;
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider {
	/// <summary>
	/// Provides the description for the interface members of an OPC UA exported component service.
	/// The description holds a constant description string for every locale.
	/// </summary>
	internal class OpcUADefaultDescriptionProvider :
		IOpcUADescriptionProvider {
			private string m_Description;
			/// <summary>
			/// Every locale gets the same text, which is always reported under the en-US culture
			/// name.
			/// </summary>
			private readonly CultureInfo c_DefaultCulture = new CultureInfo("en-US");

		public OpcUADefaultDescriptionProvider(string constantDescription) {
			if (constantDescription == null) {
				throw new ArgumentNullException("constantDescription");
			}
			m_Description = constantDescription;
		}

		public string DefaultLocalizedValue {
			get {
				return m_Description;
			}
		}

		public IEnumerable<IOpcUADescription> LocalizedTexts {
			get {
				// Yields exactly one entry, for en-US.
				yield return new OpcUADescription(c_DefaultCulture.Name, m_Description);
			}
		}
	}
}
