/*
 * Defines MDD service classes that read station properties through the inherited
 * GetMddPropertyOrDefault, passing a fixed default value for each property. Each ReadProperties
 * override calls the base implementation first and then assigns its own values. The library
 * service builds a Guid-to-major-version map from an XML property on the first lookup, and drops
 * it whenever properties are re-read so that the next lookup parses it again. The technology
 * services add nothing beyond passing the properties object to the base constructor.
 */
using System;
using System.Linq;
using System.Xml;
using System.IO;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	#region IMDDServiceWeb
	internal class MddServiceWeb : MDDServiceBase, IMDDServiceWeb
	{
		internal MddServiceWeb(IMddProperties mddProperties)
			: base(mddProperties, null)
		{
		}

		#region IMDDServiceWeb Members

		#region Properties

		public int MaxWebApplications { get; protected set; } // Reads property IecplWebServerMaxWebApplications
		public int MaxDBMemory { get; protected set; } // Reads property IecplWebServerMaxDBMemory

		#endregion

		/// <summary>
		/// Reads the properties (and properties of the base class), using the MddData object provided
		/// </summary>
		public override void ReadProperties()
		{
			// Both web server limits fall back to 0 when the call returns its default.
			base.ReadProperties();

			// General Properties
			MaxWebApplications = GetMddPropertyOrDefault("IecplWebServerMaxWebApplications", 0);
			MaxDBMemory = GetMddPropertyOrDefault("IecplWebServerMaxDBMemory", 0);
		}

		#endregion
	}
	#endregion

	#region Library MDD service
	abstract class MddServiceLibrary : MDDServiceBase, IMDDServiceLibrary
	{
		/// <summary>
		/// Null means the map has not been built yet. It is filled on demand by
		/// TryGetDefaultMajorLibraryVersion.
		/// </summary>
		Siemens.Automation.Basics.Collections.Generic.PEDictionary<Guid, byte> m_LibraryVersionDefault;

		internal MddServiceLibrary(IMddProperties mddProperties)
			: base(mddProperties, null)
		{
		}

		public override void ReadProperties()
		{
			// Clearing the map makes the next version lookup rebuild it from the freshly read
			// properties instead of keeping old entries.
			m_LibraryVersionDefault = null;

			base.ReadProperties();
		}

		/// <summary>
		/// Only reachable through the interface. For a Guid with no entry it returns false and
		/// major is 0.
		/// </summary>
		bool IMDDServiceLibrary.TryGetDefaultMajorLibraryVersion(Guid libGuid, out byte major)
		{
			if (m_LibraryVersionDefault == null)
			{
				// The empty map must exist before ReadLibraryVersionDefault runs, because that
				// method and the TrySet helpers write into this field.
				m_LibraryVersionDefault = new Siemens.Automation.Basics.Collections.Generic.PEDictionary<Guid, byte>();
				ReadLibraryVersionDefault();
			}

			return m_LibraryVersionDefault.TryGetValue(libGuid, out major);
		}

		// Parsing library version default string
		// A dictionary of libGuid -> Major is initialized here, which contains the plausible
		// library versions for the station.
		//
		// Example string:
		//
		// <LibraryVersionDefault>
		//   <Library Guid="2E666E03-E647-4936-A97A-74350E737E54" Major="V03" />
		//   <Library Guid="6b4c965a-f03d-4e95-b8e7-8ab7ef44b676" Major="V01" />
		//   <Library Guid="8E101F7D-71D7-43e8-A57C-338FE995AF37" Major="V02" />
		//   <Library Guid="D6BD816B-5D85-4F8E-8595-E3E681B1DF55" Major="V04" />
		//   <Library Guid="98bfd804-ec27-4817-afe4-33d4b31432be" Major="V06" />
		//   <Library Guid="f1b891ce-c52e-4cf0-828f-5da3ac43ee16" Major="V01" />
		// </LibraryVersionDefault>
		//
		protected virtual void ReadLibraryVersionDefault()
		{
			// The default is an empty root element, which produces an empty map.
			string sLibDefaultVers = this.GetMddPropertyOrDefault("IecplLibraryVersionDefault", "<LibraryVersionDefault/>");

			// Entries added before a failure stay in the map. Because the field is already
			// non-null, parsing is not retried until ReadProperties resets it.
			try
			{
				var settings = SecureXmlExtensions.CreateStandardXmlReaderSettings();
				using (var xmlr = XmlReader.Create(new StringReader(sLibDefaultVers), settings))
				{
					if (xmlr.ReadToDescendant("LibraryVersionDefault"))
					{
						foreach (var subnode in xmlr.EnumerateSubElements())
						{
							Guid guidLibrary = xmlr.ParseGuidAttribute("Guid");
							// The first character of Major is dropped, so "V03" becomes "03" and
							// then 3. A missing attribute, a non-numeric rest or a value above 255
							// throws, and the catch below wraps the exception.
							byte major = byte.Parse(xmlr["Major"].Substring(1));
							m_LibraryVersionDefault[guidLibrary] = major;
							xmlr.Skip();
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The message includes the raw property text and ConfigObjectTypeName, which helps
				// locate the faulty configuration.
				throw new InvalidOperationException(
					"Error parsing the MDD attribut XML of IecplLibraryVersionDefault: "
					+ sLibDefaultVers + " from " + this.ConfigObjectTypeName, ex);
			}
		}

		// Adds a mapping to the dictionary if no other has already been added
		protected void TrySetLibraryDefaultVersion(string libGuidStr, byte major)
		{
			// A malformed Guid string throws FormatException. The map must already exist, so this
			// helper is only usable during or after the lazy build, for example from an override
			// of ReadLibraryVersionDefault.
			var guid = new Guid(libGuidStr);
			// Entries already present, including those parsed from the XML, take precedence over
			// the given major.
			if (!m_LibraryVersionDefault.ContainsKey(guid))
				m_LibraryVersionDefault[guid] = major;
		}

		// Adds a mapping to the dictionary if the mdd property is not available
		// or false
		protected void TrySetLibraryDefaultVersionIfMissing(string mddProperty, string libGuidStr, byte major)
		{
			// The property defaults to false, so the mapping is added when the property is absent
			// or false and skipped only when it is true.
			if (!this.GetMddPropertyOrDefault(mddProperty, false))
				TrySetLibraryDefaultVersion(libGuidStr, major);
		}
	}
	#endregion

	#region IECpluginTechnologies_NetCp
	/// <summary>
	/// Abstract, and it adds no members of its own.
	/// </summary>
	abstract class MddServiceTechNetCp : MDDServiceBase, IMDDServiceTechNetCp
	{
		internal MddServiceTechNetCp(IMddProperties mddProperties)
			: base(mddProperties, null)
		{
		}
	}
	#endregion

	#region IECpluginTechnologies_Bmc
	class MddServiceTechBmc : MDDServiceBase, IMDDServiceTechBMC
	{
		internal MddServiceTechBmc(IMddProperties mddProperties)
			: base(mddProperties, null)
		{
		}
	}
	#endregion

	#region IECpluginTechnologies_Hsc
	class MddServiceTechHsc : MDDServiceBase, IMDDServiceTechHSC
	{
		internal MddServiceTechHsc(IMddProperties mddProperties)
			: base(mddProperties, null)
		{
		}
	}
	#endregion

	#region IECpluginTechnologies_Smc
	class MddServiceTechSmc : MDDServiceBase, IMDDServiceTechSMC
	{
		internal MddServiceTechSmc(IMddProperties mddProperties)
			: base(mddProperties, null)
		{
		}
	}
	#endregion

#region IMDDServiceAvailableFeatures
    class MddServiceAvailableFeatures : MDDServiceBase, IMDDServiceAvailableFeatures
    {
        internal MddServiceAvailableFeatures(IMddProperties mddProperties)
            : base(mddProperties, null)
        {
        }

        public long ESLanguageLevel { get; private set; }

        public long ESFunctionalityLevel { get; private set; }

        public long KHPLevel { get; private set;}

        public override void ReadProperties()
        {
            base.ReadProperties();
            // Defaults are 11 for both ES levels and 1 for the protection level.
            ESLanguageLevel = GetMddPropertyOrDefault("IecplESLanguageLevel", 11);
            ESFunctionalityLevel = GetMddPropertyOrDefault("IecplESFunctionalityLevel", 11);
            KHPLevel = GetMddPropertyOrDefault("IecplKHProtectionLevel", 1);
        }
    }
    #endregion
}
