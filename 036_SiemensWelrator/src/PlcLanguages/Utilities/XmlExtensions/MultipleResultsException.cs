using System.Runtime.Serialization;

namespace Siemens.Welrator.PlcLanguages.Utilities.XmlExtensions
{
    /// <summary>
    /// The exception that is thrown when there are multiple results for which a single result is expected.
    /// </summary>
    [System.Serializable]
    public class MultipleResultsException : System.Exception
    {
        /// <summary>
        /// A null xpath or base becomes empty text in the message.
        /// </summary>
        public MultipleResultsException(
            string xpathBase, string xpath) : base("XPath selects multiple nodes: " + xpath + " (base: " + xpathBase + ")")
        {
        }

        /// <summary>
        /// Deserialization constructor; the Serializable attribute alone cannot restore an
        /// exception without it.
        /// </summary>
        protected MultipleResultsException(
            SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
