// Stands in for the host framework's Siemens.Automation.ObjectFrame class EnvironmentType, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public class EnvironmentType
    {
        /// <summary>A project's context.</summary>
        public static readonly EnvironmentType Project = new EnvironmentType();

        /// <summary>The context of a portable project being migrated.</summary>
        public static readonly EnvironmentType PortableMigration = new EnvironmentType();

        /// <summary>A temporary context (objects made for a moment, e.g. a clipboard's).</summary>
        public static readonly EnvironmentType TemporaryContext = new EnvironmentType();
    }
}
