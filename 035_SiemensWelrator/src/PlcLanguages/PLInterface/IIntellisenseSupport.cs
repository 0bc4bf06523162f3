using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// IntellisenseSupport.
    /// </summary>
    [PublicUse]
    public interface IIntellisenseSupport
    {
        /// <summary>
        /// Creates the finish provider for the specified AutoCompletion
        /// control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns>IAutoCompletionSelectedSolution.</returns>
        IAutoCompletionSelectedSolution CreateFinishProvider(Control control);

        /// <summary>
        /// Creates the selected solution listener.
        /// </summary>
        /// <returns>ISelectedSolutionListener.</returns>
        ISelectedSolutionListener CreateSelectedSolutionListener();

        /// <summary>
        /// Clears the cache.
        /// </summary>
        void ClearCache();

        /// <summary>
        /// Intellisense solution selected
        /// </summary>
        event System.EventHandler SolutionSelected;

        /// <summary>
        /// Solutions are available (for an autocompletion control)
        /// </summary>
        event System.EventHandler SolutionsAvailable;

        /// <summary>
        /// Intellisense solution confirmed
        /// </summary>
        event ConfirmIntellisenseEventHandler ConfirmIntellisense;

        /// <summary>
        /// Button pressed.
        /// </summary>
        event System.EventHandler ButtonPressed;

        /// <summary>
        /// Gets the solution provider.
        /// </summary>
        /// <value>The solution provider.</value>
        IAutoCompletionSolutionProvider SolutionProvider { get; }

        /// <summary>
        /// Gets/sets the referenced pin types.
        /// </summary>
        /// <value>The pin types.</value>
        [SuppressMessage("Microsoft.Design", "CA1044:PropertyIsWriteOnly", Scope="Property", Justification="APPROVED TIA V16")]
        List<ISplSwType> PinTypes { set; }

        /// <summary>
        /// Gets/sets the referenced block
        /// </summary>
        /// <value>The reference block.</value>
        ICoreObject ReferenceBlock { get; set; }

        /// <summary>
        /// Gets/sets the configured controller target.
        /// </summary>
        /// <value>The controller target.</value>
        ICoreObject ControllerTarget { get; set; }

        /// <summary>
        /// Gets the intellisense keywords.
        /// </summary>
        /// <value>The keywords.</value>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification="APPROVED TIA V16")]
        IList<IIntellisenseKeyword> Keywords { get; set; }

        /// <summary>
        /// Gets or sets the kind of search.
        /// </summary>
        /// <value>The kind of search.</value>
        SearchKind KindOfSearch { get; set; }

        /// <summary>
        /// Gets a .NET TypeConverter that converts from/to
        /// string / DataRow to/from AutoCompletionSolution.
        /// </summary>
        /// <value>The type converter.</value>
        TypeConverter TypeConverter { get; }
    }
}
