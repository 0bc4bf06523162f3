// Stand-in for the host framework: identifies a row of a grid by its number.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class RowIdentifier
    {
        public RowIdentifier(int data)
        {
            Data = data;
        }

        /// <summary>The row's number.</summary>
        public int Data { get; }

        /// <summary>The row's number (as Data).</summary>
        public int RowIdentifierData => Data;

        public override string ToString() => Data.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
