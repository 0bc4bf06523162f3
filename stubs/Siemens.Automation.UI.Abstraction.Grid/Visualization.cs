// Stands in for the host framework's Siemens.Automation.UI.Abstraction.Grid.Visualization: how a column shows
// and edits its values.
namespace Siemens.Automation.UI.Abstraction.Grid
{
    public class Visualization
    {
        private Visualization(VisualizationType type)
        {
            Type = type;
        }

        public VisualizationType Type { get; }

        public static Visualization Create(VisualizationType type) => new Visualization(type);
    }
}
