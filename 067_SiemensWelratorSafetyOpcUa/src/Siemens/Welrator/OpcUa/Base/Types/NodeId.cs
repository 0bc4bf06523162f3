namespace Siemens.Welrator.OpcUa.Base.Types
{
    public class NodeId
    {
        /// <summary>
        /// The kinds of node identifier (the kinds the hash calculator gives a prefix each).
        /// </summary>
        public enum IdentifierType
        {
            Numeric,
            String,
            Guid,
            Opaque
        }
    }
}
