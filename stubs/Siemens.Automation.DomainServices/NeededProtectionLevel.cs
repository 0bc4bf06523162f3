// Stands in for the host framework's Siemens.Automation.DomainServices class NeededProtectionLevel, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public class NeededProtectionLevel
    {
        /// <summary>Reading from the device.</summary>
        public static readonly NeededProtectionLevel Read = new NeededProtectionLevel("Read");

        /// <summary>Writing to the device.</summary>
        public static readonly NeededProtectionLevel Write = new NeededProtectionLevel("Write");

        private readonly string m_Name;

        private NeededProtectionLevel(string name)
        {
            m_Name = name;
        }

        public override string ToString()
        {
            return m_Name;
        }
    }
}
