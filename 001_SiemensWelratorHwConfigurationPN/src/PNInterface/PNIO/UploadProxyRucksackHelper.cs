namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    /// <summary>
    /// The upload proxy "rucksack" of a PROFINET interface: the settings of the IO device it is (its I-device)
    /// packed into a string of the CPU's upload backpack, and read back from the rucksack the backpack restored.
    /// A rucksack is an XML element "Rucksack" with one "Attribute" (name and value) a setting.
    /// </summary>
    internal static class UploadProxyRucksackHelper
    {
        private const string s_RucksackAttribute = "UploadProxyIDeviceRucksack";
        private const string s_NameOfStation = "PnNameOfStation";
        private static readonly string[] s_InterfaceAttributes = { s_NameOfStation, "PnNameOfStationVirtual" };

        /// <summary>
        /// The interface's station names as the rucksack; the I-device extension holds the name of the interface's
        /// virtual I-device (empty where it has none).
        /// </summary>
        internal static string Pack(IConfigBase interfaceSubmodule, out string iDevice)
        {
            var values = new Dictionary<string, string>();
            foreach (string attribute in s_InterfaceAttributes)
            {
                string value = interfaceSubmodule.AttributeAccess.GetAnyAttribute(attribute, new AttributeAccessCode(), string.Empty);
                if (!string.IsNullOrEmpty(value))
                {
                    values.Add(attribute, value);
                }
            }
            IConfigObject virtualIDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true);
            iDevice = virtualIDevice == null ? string.Empty : Write(new Dictionary<string, string> { { "Name", AttributeUtilities.GetName(virtualIDevice) } });
            return Write(values);
        }

        /// <summary>The interface's name of station is set from the rucksack the backpack restored (where it holds one).</summary>
        internal static void SetPnNameOfStationFromBackPack(IConfigBase interfaceSubmodule)
        {
            string rucksack = ((IConfigObject)interfaceSubmodule).AcfManager.AttributeAccess.GetAnyAttribute(s_RucksackAttribute, new AttributeAccessCode(), string.Empty);
            if (Read(rucksack).TryGetValue(s_NameOfStation, out string nameOfStation) && !string.IsNullOrEmpty(nameOfStation))
            {
                interfaceSubmodule.AttributeAccess.SetAnyAttribute(s_NameOfStation, nameOfStation);
            }
        }

        /// <summary>The rucksack of the values; empty where there are none.</summary>
        internal static string Write(IDictionary<string, string> values)
        {
            if (values.Count == 0)
            {
                return string.Empty;
            }
            using (var text = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    writer.WriteStartElement("Rucksack");
                    foreach (KeyValuePair<string, string> value in values)
                    {
                        writer.WriteStartElement("Attribute");
                        writer.WriteAttributeString("name", value.Key);
                        writer.WriteAttributeString("value", value.Value);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                return text.ToString();
            }
        }

        /// <summary>The values of a rucksack; none where it is empty.</summary>
        internal static IDictionary<string, string> Read(string rucksack)
        {
            var values = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(rucksack))
            {
                return values;
            }
            var document = new XmlDocument { XmlResolver = null };
            document.LoadXml(rucksack);
            foreach (XmlElement attribute in document.DocumentElement.SelectNodes("Attribute"))
            {
                values[attribute.GetAttribute("name")] = attribute.GetAttribute("value");
            }
            return values;
        }
    }
}
