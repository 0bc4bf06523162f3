namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    /// <summary>The name of a config object type and the version of it (as the meta service looks types up).</summary>
    public class NameVersion
    {
        public NameVersion(string name, Siemens.Automation.Basics.DlcVersion version)
        {
            Name = name;
            Version = version;
        }

        public string Name { get; }

        public Siemens.Automation.Basics.DlcVersion Version { get; }
    }
}
