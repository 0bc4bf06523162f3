namespace Siemens.Welrator.Safety.Utilities.Test
{
    /// <summary> A PLC of a test project, known by the name it has in the project. </summary>
    public class TestProjectPlc
    {
        private readonly string m_PlcName;

        public TestProjectPlc(string plcName)
        {
            m_PlcName = plcName;
        }

        public string ToPlcName()
        {
            return m_PlcName;
        }

        public override string ToString()
        {
            return m_PlcName;
        }
    }
}
