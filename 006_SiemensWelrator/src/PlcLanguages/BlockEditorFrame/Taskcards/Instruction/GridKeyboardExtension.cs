/*
 * Adds tree-style keyboard handling to a grid's body control and turns the Enter key into an
 * EnterKeyPressed event. The constructor attaches Grid_KeyDown to the body's base control and
 * Dispose detaches it, both only when the grid service is present. Left and Right act only when
 * the reference cell is in the first column. Left collapses an expanded row or jumps to the parent
 * row, and Right expands a collapsed row. Enter reads the selection provider's primary selection
 * and, if it is a BrowserLine, raises the event with its GuiNode.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal class GridKeyboardExtension : IDisposable
    {
        private readonly DomainGrid m_DomainGrid;
        private readonly IGrid m_Grid;
        private readonly ILocalSelectionProvider m_LocalSelectionProvider;

        /// <summary>
        /// Subscribers receive the GuiNode of the BrowserLine that is the primary selection when
        /// Enter is pressed.
        /// </summary>
        public event EventHandler<InstructionEventArgs> EnterKeyPressed;

        public GridKeyboardExtension(DomainGrid domainGrid)
        {
            if (domainGrid == null)
            {
                throw new ArgumentNullException(nameof(domainGrid));
            }
            m_DomainGrid = domainGrid;
            m_Grid = m_DomainGrid.GetService<IGrid>();
            m_LocalSelectionProvider = m_DomainGrid.GetService<ILocalSelectionProvider>();

            if (m_Grid != null)
            {
                m_Grid.Body.BaseControl.KeyDown += Grid_KeyDown;
            }
        }

        public void Dispose()
        {
            if (m_Grid != null)
            {
                m_Grid.Body.BaseControl.KeyDown -= Grid_KeyDown;
            }
        }

        /// <summary>
        /// Rises the EnterKeyPressed event.
        /// </summary>
        /// <param name="args">Information for the EnterKeyPressed event.</param>
        private void OnEnterKeyPressed(InstructionEventArgs args)
        {
            if (EnterKeyPressed != null)
            {
                EnterKeyPressed(this, args);
            }
        }

        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            // The handler throws on a null sender or null arguments. It then ignores senders that
            // are not the concrete Grid type, as well as missing selections or selections with
            // more than one area.
            if (sender == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }
            Grid grid = sender as Grid;
            if (grid == null)
            {
                return;
            }
            if (grid.Selection == null || !grid.Selection.IsSingleSelectionArea)
            {
                return;
            }
            AreaDescription selectedArea = grid.Selection.FirstSelectedAreaConsideringDefaultSelection;
            // Only the first row identifier of the selected area is used. The identifiers are cast
            // to object[], so a different collection type would throw here.
            object selectedRowId = ((object[])selectedArea.RowIdentifiers)[0];
            if (selectedRowId == null)
            {
                return;
            }
            bool hasChildRow = grid.GridData.HasChildRow(selectedRowId);
            // Tree navigation is tied to the first grid column: isFocused is true only when the
            // reference cell belongs to it, and stays false when there is no reference cell.
            string columnIdentifier = (string)grid.Columns[0].Identifier;
            bool isFocused = false;
            if (grid.ReferenceCell != null)
            {
                isFocused = grid.ReferenceCell.AssociatedColumn.Identifier == columnIdentifier;
            }
            switch (e.KeyCode)
            {
                // Left on an expanded row with children collapses it and reselects that row's
                // first-column cell. Otherwise it selects the parent row's first-column cell. On a
                // root row, or when the first column is not focused, the break leaves e.Handled
                // unset, so the grid handles the key itself.
                case Keys.Left:
                    if (!isFocused)
                    {
                        break;
                    }
                    if (hasChildRow && grid.GridData.IsRowExpanded(selectedRowId))
                    {
                        grid.CollapseRow(selectedRowId);
                        grid.SelectionManager.CreateSelection(new[] { columnIdentifier }, new[] { selectedRowId }, true);
                        grid.ScrollManager.ScrollHorizontal(columnIdentifier);
                        e.Handled = true;
                        return;
                    }
                    else
                    {
                        object parentRowId = grid.GridData.GetParent(selectedRowId);

                        if (parentRowId == null)
                        {
                            break;
                        }
                        else
                        {
                            grid.SelectionManager.CreateSelection(new[] { columnIdentifier }, new[] { parentRowId }, true);
                            grid.ScrollManager.ScrollHorizontal(columnIdentifier);
                            e.Handled = true;
                            return;
                        }
                    }
                // Right only expands a collapsed row that has children and leaves the selection
                // where it is. In every other case the key is left unhandled.
                case Keys.Right:
                    if (!isFocused)
                    {
                        break;
                    }
                    if (hasChildRow && grid.GridData.IsRowCollapsed(selectedRowId))
                    {
                        grid.ExpandRow(selectedRowId);
                        e.Handled = true;
                        return;
                    }
                    break;
                // Enter does not depend on the focused column. It is marked handled whether or not
                // the primary selection is a BrowserLine, so the grid never sees it.
                case Keys.Enter:
                    BrowserLine line = m_LocalSelectionProvider.PrimarySelection as BrowserLine;

                    if (line != null)
                    {
                        OnEnterKeyPressed(new InstructionEventArgs(line.GuiNode));
                    }
                    e.Handled = true;
                    return;
            }
        }
    }
}
