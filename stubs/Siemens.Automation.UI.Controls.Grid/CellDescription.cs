// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.CellDescription.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class CellDescription : System.IDisposable
    {
        public void Dispose()
        {
        }

        public CellDescription()
        {
        }

        /// <summary>The description of the cell of the object's attribute.</summary>
        public CellDescription(ObjectAttribute objectAttribute)
        {
            ObjectAttribute = objectAttribute;
        }

        public ObjectAttribute ObjectAttribute { get; }

        public CellPainter CellPainter { get; set; }

        public CellEditor CellEditor { get; set; }

        public CellContent Content { get; set; }
        public CellRestrictions CellRestriction { get; set; }
    }
}
