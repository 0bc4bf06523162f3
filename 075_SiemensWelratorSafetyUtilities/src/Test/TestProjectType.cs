namespace Siemens.Welrator.Safety.Utilities.Test
{
    /// <summary> A test project: its name and the version of the program it was created with. </summary>
    public class TestProjectType
    {
        private readonly ProjectVersionType m_CreationType;

        public TestProjectType(string name, ProjectVersionType creationType)
        {
            Name = name;
            m_CreationType = creationType;
        }

        public string Name { get; }

        public ProjectVersionType GetProjectCreationType()
        {
            return m_CreationType;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
