/*
 * Defines an exception for an XPath expression that matched nothing, carrying both the failed path
 * and its base in the message.
 */
namespace Siemens.Welrator.PlcLanguages.Utilities.XmlExtensions
{
    [global::System.Serializable]
    public class XPathNotFoundException : global::System.Exception
    {
        /// <summary>
        /// For base "/a" and xpath "b", the message is "XPath not found: b (base: /a)"; a null
        /// argument adds no text.
        /// </summary>
        public XPathNotFoundException(string xpathBase, string xpath) : base("XPath not found: " + xpath + " (base: " + xpathBase + ")")
        {
        }
        /// <summary>
        /// Rebuilds the exception during deserialization by passing the stored data to the base
        /// class.
        /// </summary>
        protected XPathNotFoundException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
