using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressDisplay
{
    /// <summary>
    /// The view data of the grid of diagnostic addresses of one configuration object (e.g. a PROFINET
    /// interface); the derived view data fill the rows in <see cref="GetViewData"/>. Its columns (<see cref="Columns"/>):
    /// the row header, the name of the address's holder and the start address, each shown through the row's adapter of
    /// the column's name.
    /// </summary>
    public abstract class DiagnosticAddressesViewDataBase : ViewData
    {
        protected DiagnosticAddressesViewDataBase(IConfigBase wrappedObject)
        {
            WrappedObject = wrappedObject;
            foreach (string column in Columns)
            {
                AddColumn(column, column, null);
            }
        }

        /// <summary>The object whose diagnostic addresses the grid shows.</summary>
        public IConfigBase WrappedObject { get; }

        /// <summary>The column identifiers: row header, name, start address.</summary>
        public string[] Columns { get; } = { "_rowheadercolumn_", "Name", "StartAddress" };

        /// <summary>Fills the grid's rows; the base adds none.</summary>
        public virtual void GetViewData()
        {
        }

        /// <summary>A row's value of a column is read and written through the row's adapter of the column's name.</summary>
        public override ObjectAttribute ObjectAttributeFactory(object referredObject, string member)
        {
            var attribute = base.ObjectAttributeFactory(referredObject, member);
            if (referredObject is DiagnosticAddressesGridItemBase item)
            {
                attribute.PropertyAdapter = item[member];
            }
            return attribute;
        }
    }
}
