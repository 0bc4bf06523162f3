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

        /// <summary>The context of a library of the older controllers.</summary>
        public static readonly EnvironmentType S7Library = new EnvironmentType();

        /// <summary>The context of an online copy (the objects read from a device).</summary>
        public static readonly EnvironmentType OnlineCopy = new EnvironmentType();

        /// <summary>The context of the engineering application itself.</summary>
        public static readonly EnvironmentType TIA = new EnvironmentType();

        /// <summary>The context of a working context.</summary>
        public static readonly EnvironmentType WorkingContext = new EnvironmentType();

        /// <summary>The context of a configuration file.</summary>
        public static readonly EnvironmentType ConfigurationFile = new EnvironmentType();

        /// <summary>The context of a user library's document.</summary>
        public static readonly EnvironmentType UserLibraryDocument = new EnvironmentType();

        /// <summary>The context of a software unit.</summary>
        public static readonly EnvironmentType UnitEnvironment = new EnvironmentType();

        /// <summary>A library's context.</summary>
        public static readonly EnvironmentType Library = new EnvironmentType();
    }
}
