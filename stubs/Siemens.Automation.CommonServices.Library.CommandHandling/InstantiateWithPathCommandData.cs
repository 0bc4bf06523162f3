// Stands in for the host framework's Siemens.Automation.CommonServices.Library.CommandHandling class
// InstantiateWithPathCommandData: the data of the library's instantiate command that puts an instance of a library
// object into a given folder - makes that command.
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.CommonServices.Library.CommandHandling
{
    public class InstantiateWithPathCommandData
    {
        /// <summary>The library's instantiate command.</summary>
        public const string CommandId = "Common.Library.Instantiate";

        /// <summary>The argument of the command that names the target folder.</summary>
        public const string TargetFolderArgument = "TargetFolder";

        public InstantiateWithPathCommandData(IBrowsable targetFolder, IBrowsable sourceObject)
        {
            TargetFolder = targetFolder ?? throw new ArgumentNullException(nameof(targetFolder));
            SourceObject = sourceObject ?? throw new ArgumentNullException(nameof(sourceObject));
        }

        public IBrowsable TargetFolder { get; }

        public IBrowsable SourceObject { get; }

        /// <summary>The instantiate command on the source object, with the target folder as its argument.</summary>
        public ICommand CreateCommand(ICommandProcessor commandProcessor)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }
            var arguments = new NameObjectCollection();
            arguments[TargetFolderArgument] = TargetFolder;
            return commandProcessor.CreateCommand(CommandId, new object[] { SourceObject }, arguments);
        }
    }
}
