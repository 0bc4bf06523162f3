using System;
using System.Globalization;
using System.Text;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Internal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.DataSource
{
    /// <summary>
    /// Turns the elements and attributes a walker reports over a LAD/FBD net into fingerprint data:
    /// each element as its name and text, each attribute as its name and value, handed to the data
    /// sink in the order walked. A RefId goes in as the name its ident resolves to (so the data does
    /// not depend on the numbering of the idents); a UId after a RefId in the same element is
    /// followed by what the additional resolver knows of that location (e.g. the template values of
    /// an instruction), where it knows anything.
    /// </summary>
    internal class LADXmlWalkerCallback : IXmlWalkerCallback
    {
        private const string c_RefIdAttribute = "RefId";
        private const string c_UIdAttribute = "UId";
        private const char c_Separator = '\0';

        private readonly Action<byte[]> m_AddData;
        private readonly Func<int, string> m_RefIdToStringResolver;
        private readonly Func<int, uint, string> m_AdditionalRefIdUIdResolver;

        // The RefId of the element last reported, until its next element; null while it has none.
        private int? m_CurrentRefId;

        public LADXmlWalkerCallback(Action<byte[]> addData, Func<int, string> refIdToStringResolver, Func<int, uint, string> additionalRefIdUIdResolver)
        {
            m_AddData = addData ?? throw new ArgumentNullException(nameof(addData));
            m_RefIdToStringResolver = refIdToStringResolver ?? throw new ArgumentNullException(nameof(refIdToStringResolver));
            m_AdditionalRefIdUIdResolver = additionalRefIdUIdResolver ?? throw new ArgumentNullException(nameof(additionalRefIdUIdResolver));
        }

        public void OnElement(IXmlWalkerElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            m_CurrentRefId = null;
            Add("<", element.Name, element.Text);
        }

        public void OnAttribute(IXmlWalkerAttribute attribute)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException(nameof(attribute));
            }

            string value = attribute.Value;
            if (attribute.Name == c_RefIdAttribute && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int refId))
            {
                m_CurrentRefId = refId;
                value = m_RefIdToStringResolver(refId);
            }

            Add("@", attribute.Name, value);

            if (attribute.Name == c_UIdAttribute && m_CurrentRefId.HasValue
                && uint.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out uint uid))
            {
                string additionalInfo = m_AdditionalRefIdUIdResolver(m_CurrentRefId.Value, uid);
                if (!string.IsNullOrEmpty(additionalInfo))
                {
                    Add("+", additionalInfo, string.Empty);
                }
            }
        }

        private void Add(string kind, string name, string value)
        {
            var text = new StringBuilder();
            text.Append(kind).Append(name).Append(c_Separator).Append(value ?? string.Empty).Append(c_Separator);
            m_AddData(Encoding.UTF8.GetBytes(text.ToString()));
        }
    }
}
