/*
 * Lets an XML schema include of Types.xsd be served from a resource embedded in this class's
 * assembly instead of a file or URL. ResolveUri turns that include name, compared
 * case-insensitively, into a relative Uri that holds the resource name. GetEntity recognises that
 * same name and opens the manifest resource stream. Every other Uri goes to the base
 * XmlUrlResolver.
 */
using System;
using System.Reflection;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.RessouceAccess;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Impl
{
    /// <summary>
    /// Class for XSD import loading of types.xsd
    /// </summary>
    internal class FLGSchemaIncludeResolver : XmlUrlResolver
    {
        Assembly m_Assembly;
        string m_TypesRessourceName;
        private const string m_TypeIncludeName = "Types.xsd";
        public FLGSchemaIncludeResolver()
        {
            m_Assembly = this.GetType().Assembly;
            // The resource name is looked up without the .xsd extension, and both overrides
            // compare against the result.
            m_TypesRessourceName = RessourceNameResolver.GetFullRessourceNameForXSD(m_TypeIncludeName.Replace(".xsd", ""));
        }

        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            if (absoluteUri == null) throw new ArgumentNullException("absoluteUri");

            if (string.Equals(absoluteUri.OriginalString, m_TypesRessourceName, StringComparison.InvariantCultureIgnoreCase))
            {
                // A Uri produced by ResolveUri carries the resource name as its OriginalString, so
                // that string can be passed straight to GetManifestResourceStream.
                return m_Assembly.GetManifestResourceStream(absoluteUri.OriginalString);
            }
            
            return base.GetEntity(absoluteUri, role, ofObjectToReturn);
        }

        public override Uri ResolveUri(Uri baseUri, string relativeUri)
        {
            if (string.Equals(relativeUri, m_TypeIncludeName, StringComparison.InvariantCultureIgnoreCase))
            {
                return new Uri(m_TypesRessourceName, UriKind.Relative);
            }
            else
            {
                return base.ResolveUri(baseUri, relativeUri);
            }
        }

        public override bool SupportsType(Uri absoluteUri, Type type)
        {
            return base.SupportsType(absoluteUri, type);
        }

        public override System.Net.ICredentials Credentials
        {
            set
            {
                base.Credentials = value;
            }
        }
    }
}
