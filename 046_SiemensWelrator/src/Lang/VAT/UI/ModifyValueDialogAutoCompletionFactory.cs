/*
 * Builds the auto-completion pair for the modify-value dialog. The pair is a solution provider
 * over the named values of a symbolic type and a finish provider that writes the chosen name into
 * the dialog's text box. Only type infos that also implement ISymbolicTypeInfoInternal are
 * accepted; any other ends in ArgumentException. The four columns built here share their names
 * with the four columns of the AutoCompletionDisplayInfo created alongside, and each
 * AutoCompletionSolution fills four values into them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.BlockLogic.SplTypeInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.VAT.UI.Utilities;

namespace Siemens.Welrator.Lang.VAT.UI
{
    /// <summary>
    /// Encapsulates the creation of auto completion related objects for using them in ModifyValueDialog.
    /// </summary>
    internal class ModifyValueDialogAutoCompletionFactory : IModifyValueDialogAutoCompletionFactory
    {
        public static IModifyValueDialogAutoCompletionFactory Instance { get; }

        static ModifyValueDialogAutoCompletionFactory()
        {
            Instance = new ModifyValueDialogAutoCompletionFactory();
        }

        public (IAutoCompletionSolutionProvider AutoCompletionSolutionProvider, IAutoCompletionSelectedSolution AutoCompletionFinishProvider) Create(ISymbolicTypeInfo symbolicTypeInfo, TextBox textBox)
        {
            if (symbolicTypeInfo == null)
            {
                throw new ArgumentNullException(nameof(symbolicTypeInfo));
            }
            if (textBox == null)
            {
                throw new ArgumentNullException(nameof(textBox));
            }
            if (symbolicTypeInfo is ISymbolicTypeInfoInternal symbolicTypeInfoInternal)
            {
                List<AutoCompleteSolutionColumn> columns = new List<AutoCompleteSolutionColumn>();
                for (int i = 0; i < 4; i++)
                {
                    AutoCompleteSolutionColumn autoCompleteSolutionColumn = new AutoCompleteSolutionColumn("Column" + i, AutoCompleteSolutionColumnType.TextColumn);
                    columns.Add(autoCompleteSolutionColumn);
                }
                // The named values are copied into a list once, so later filtering runs over this
                // snapshot of the type's values.
                return (new AutoCompletionSolutionProvider(symbolicTypeInfoInternal.NamedValueType.NamedValues.ToList(), columns, new AutoCompletionDisplayInfo(4), new SeparatorService(), AutoCompletionSolutionFactory.Instance), 
                    new AutoCompletionFinishProvider(textBox));
            }
            throw new ArgumentException(nameof(symbolicTypeInfo));
        }
    }
}
