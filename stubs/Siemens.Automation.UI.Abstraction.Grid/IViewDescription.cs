// Stands in for the host framework's Siemens.Automation.UI.Abstraction.Grid.IViewDescription: what a grid
// view shows (its columns), what it allows, and the commands it offers; further parts (e.g. the attributes
// provider, the hierarchy browser) are asked for as services.
using System.Collections.Generic;

namespace Siemens.Automation.UI.Abstraction.Grid
{
    public interface IViewDescription : System.IServiceProvider
    {
        IEnumerable<Column> Columns { get; }
        ViewDescriptionServices Services { get; }
        IEnumerable<CommandDescription> CommandDescriptions { get; }
    }
}
