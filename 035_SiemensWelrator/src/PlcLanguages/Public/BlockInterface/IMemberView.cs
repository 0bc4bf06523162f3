using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    // I08F IMemberView similar to MIMemberView

    /// <summary>This interface gives general access to a block interface in its data view or structural view.</summary>
    [PublicUse]
    public interface IMemberView : IMemberRoot
    {
        /// <summary>Getter/setter for the view elements that are visible.</summary>
        ViewElements ViewElements { get; set; }

        /// <summary>Swich the visibility of a certain view element.</summary>
        /// <param name="elements">The view elments to show/hide</param>
        /// <param name="show">show/hide flag</param>
        void SwitchViewElements(ViewElements elements, bool show);

        /// <summary>Getter/setter for the flag that signals if the versioning checks are disables.</summary>
        bool DisableVersioningChecks { get; set; }

        /// <summary>
        ///    Creates an IMemberDataView instance that wraps this member view. The optional viewElements enum
        ///    parameter can be used to specify additional viewElements that shall be filtered by the
        ///    new view instance but which are not filtered by this view instance.
        /// </summary>
        IMemberDataView CreateDataView(ViewElements newElements = ViewElements.None);

        /// <summary>
        ///    Creates an IMemberStructuralView instance that wraps this member view. The optional viewElements
        ///    enum parameter can be used to specify additional viewElements that shall be filtered by the
        ///    new view instance but which are not filtered by this view instance.
        /// </summary>
        IMemberStructuralView CreateStructuralView(ViewElements newElements = ViewElements.None);

        /// <summary>Context for error handling.</summary>
        object Context { get; set; }
    }
}
