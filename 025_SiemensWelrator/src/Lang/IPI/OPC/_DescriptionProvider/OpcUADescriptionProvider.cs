using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider {
	/// <summary>
	/// Provides the description for the interface members of an OPC UA exported component service.
	/// The description is an IMLString of the structure item.
	/// </summary>
	internal class OpcUADescriptionProvider : 
		IOpcUADescriptionProvider {

		private CultureInfo m_DefaultCultureInfo;
		private IMLString m_MultiLangString;

		/// <summary>
		/// defaultCultureInfo is stored as given and may be null. It is never read here.
		/// </summary>
		public OpcUADescriptionProvider(IMLString mlString, CultureInfo defaultCultureInfo) {
			if (mlString == null) {
				throw new System.ArgumentNullException("mlString");
			}
			m_MultiLangString = mlString;
			m_DefaultCultureInfo = defaultCultureInfo;
		}
		
		public string DefaultLocalizedValue {
			get {
				// Always null; the localized texts carry all values.
				return null;
			}
		}

		public IEnumerable<IOpcUADescription> LocalizedTexts {
			get {
				// One description per supported culture of the string. A string with no supported
				// cultures yields nothing.
				foreach (CultureInfo cultureInfo in this.m_MultiLangString.SupportedCultures) {
					yield return new OpcUADescription(cultureInfo.Name, this.m_MultiLangString[cultureInfo]);
				}
			}
		}
	}
}
