// Stand-in for the host framework: Siemens.Automation.Basics.FileService enum FileServiceStrategy, the folder a relative
// file path of the file service starts in.
namespace Siemens.Automation.Basics.FileService
{
    public enum FileServiceStrategy
    {
        /// <summary>The installation folder of the application.</summary>
        Installation,
        /// <summary>The installation folder of the application, under its other name.</summary>
        Install,
        /// <summary>The root folder of the application (its installation folder).</summary>
        Root,
        /// <summary>The application data folder shared by all users.</summary>
        AllUsers,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ApplicationData = 4,
        RelativeToAutomationBase = 5,
        RelativeToInstallationDirectory = 6,
        Runtime = 7,
    }
}
