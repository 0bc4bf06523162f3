/*
 * Chooses how each column of the instruction profile grid is drawn and edited, based only on the
 * column's name. The grid's column support asks for a painter and an editor per column through the
 * two overrides below. Named columns get dedicated painters or editors, and every other column
 * falls back to the standard behaviour from StandardColumnSupport.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;
using CellEditor = Siemens.Automation.UI.Controls.Grid.CellEditor;
using CellPainter = Siemens.Automation.UI.Controls.Grid.CellPainter;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// Provides column we support for the <see cref="BlockEditorFrame.InstructionProfileEditor.InstructionProfileEditorGlueCode">glue code</see>.
    /// </summary>
    public class InstructionProfileEditorColumnSupport : StandardColumnSupport
    {
        /// <summary>
        /// Initializes an instance of the <see cref="InstructionProfileEditorColumnSupport"/>.
        /// </summary>
        /// <param name="rootObjectsParent">See <see cref="ColumnSupport.RootObjectsParent"/>.</param>
        /// <param name="genericBrowser">See <see cref="ColumnSupport.GenericBrowser"/>.</param>
        public InstructionProfileEditorColumnSupport(IBrowsable rootObjectsParent, IGenericBrowser genericBrowser)
            : base(rootObjectsParent, genericBrowser)
        { }

        /// <inheritdoc cref="ColumnSupport.OnCreatePainter"/>
        protected override CellPainter OnCreatePainter(BrowsableGridColumnInfo columnInfo)
        {
            CellPainter cellPainter;
            // A C# string switch compares exactly and is case-sensitive, so a name like "name"
            // drops to the default branch.
            switch (columnInfo.ColumnName)
            {
                case "Name":
                    cellPainter = new NameWithIconCellPainter();
                break;
                case "Selected":
                    cellPainter = new CheckBoxCellPainter();
                break;
                default:
                    // Columns not matched above, such as "BlockNumber", are painted the standard
                    // way.
                    cellPainter = base.OnCreatePainter(columnInfo);
                break;
            }

            return cellPainter;
        }

        /// <inheritdoc cref="ColumnSupport.OnCreateEditor"/>
        protected override CellEditor OnCreateEditor(BrowsableGridColumnInfo columnInfo)
        {
            CellEditor cellEditor;
            // Editors are chosen separately from painters, so "Name" gets a special painter but
            // the base editor, and "BlockNumber" the reverse.
            switch (columnInfo.ColumnName)
            {
                case "Selected":
                    cellEditor = new ComboBoxCellEditor();
                break;
                case "BlockNumber":
                    cellEditor = new InitializedSpinButtonCellEditor();
                break;
                default:
                    // Any column without its own editor, including "Name", uses whatever editor
                    // the base class provides.
                    cellEditor = base.OnCreateEditor(columnInfo);
                break;
            }

            return cellEditor;
        }
    }
}
