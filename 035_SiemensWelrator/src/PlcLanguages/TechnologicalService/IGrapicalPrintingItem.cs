using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    /// <summary>Represents a panel within a graphical printing item</summary>
    [PublicUse]
    public interface IGrapicalPrintingItem
    {
        /// <summary>Gibt das Control des Panels zurueck</summary>
        Control control { get; }

        /// <summary>Gibt den Titel des Panels zurueck</summary>
        string Caption { get; }
    }
}
