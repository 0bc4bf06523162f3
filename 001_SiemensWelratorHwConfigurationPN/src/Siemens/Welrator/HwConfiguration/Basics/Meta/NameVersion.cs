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

        /// <summary>The version of the text "major.minor.build.revision" (parts left out or not numbers: -1); null for no text.</summary>
        public static Siemens.Automation.Basics.DlcVersion CreateVersionFromString(string version)
        {
            if (version == null)
            {
                return null;
            }
            string[] parts = version.Split('.');
            int Part(int index) => index < parts.Length && int.TryParse(parts[index], out int value) ? value : -1;
            return new Siemens.Automation.Basics.DlcVersion(Part(0), Part(1), Part(2), Part(3));
        }
    }
}
