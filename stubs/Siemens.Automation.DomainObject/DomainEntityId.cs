// Stands in for the host framework's Siemens.Automation.DomainObject class DomainEntityId, as the PLC languages name it:
// the id of a domain entity, as the raw bytes it is made of.
namespace Siemens.Automation.DomainObject
{
    public class DomainEntityId
    {
        /// <summary>The id of no entity.</summary>
        public static readonly DomainEntityId EmptyId = new DomainEntityId(new byte[0]);

        private readonly byte[] m_Data;

        public DomainEntityId(byte[] data)
        {
            m_Data = data;
        }

        /// <summary>The bytes of the id.</summary>
        public byte[] GetData()
        {
            return m_Data;
        }
    }
}
