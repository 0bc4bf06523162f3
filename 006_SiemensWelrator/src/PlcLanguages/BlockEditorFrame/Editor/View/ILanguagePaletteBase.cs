using System.ComponentModel;
using System.Drawing;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.Palette;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// LanguagePaletteBase is the base class for all common languages (FUP, BRIVOBEX..)
    /// It contains common functions and members
    /// </summary>
    public interface ILanguagePaletteBase : IUIControl, IResizeManageable, IScrollNavigation, IActiveUIControlContainer, IValidationElement
    {
        #region Declarations

        /// <summary>
        /// null or, if the LanguagePalette is collapsible, the palette header control
        /// </summary>
        IPaletteHeaderElement PaletteHeader { get; }

        /// <summary>
        /// gets fires if the collapsed state of the palette changed
        /// </summary>
        event System.EventHandler PaletteCollapsedChanged;

        /// <summary>
        /// Occurs when the content size has changed.
        /// </summary>
        event System.EventHandler<ControlResizeEventArgs> ContentSizeChanged;

        #endregion

        #region Declarations: Events

        /// <summary>
        /// Occurs when the size of the language palette has changed
        /// </summary>
        event System.EventHandler SizeChanged;

        #endregion
        #region Declarations: Properties

        /// <summary> gets/sets if the palette is collapsible </summary>
        bool Collapsible { get; set; }
        /// <summary> gets/sets if the palette is collapsed. If the palette is not collapsible, an error occurs </summary>
        bool Collapsed { get; set; }

        /// <summary>
        /// Command text box shown as the palette title.
        /// </summary>
        ICommandTextBox TitleBox { get; }
        #endregion

        #region Declarations: Methods

        /// <summary>
        /// Is called after multi language text settings are (re)loaded,
        /// e.g. in the OnCurrentGUILanguageChange() of <see cref="Palette.LanguagePaletteHeaderControl"/>.
        /// Implementations may perform special initializations that depend on these settings.
        /// </summary>
        void OnCurrentGUILanguageChange();
        #endregion

        /// <summary>
        /// Selected and Selectable are independent flags; the shown contract does not tie one to
        /// the other.
        /// </summary>
        bool Selected { get; set; }
        
        bool Selectable { get; set; }

        /// <summary>
        /// Height of the header in pixels; it sits apart from the content area measured by
        /// ContentHeight.
        /// </summary>
        int HeaderHeight { get; }

        /// <summary>
        /// Position of this palette among its siblings.
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// Initializes this LangPalette
        /// </summary>
        void InitializeComponent();

        /// <summary>
        /// Sets the outer size of the palette. ContentSize covers only the content area inside it.
        /// </summary>
        void SetSize(Size size);

        /// <summary> Gets/sets the width of the content of the palette </summary>
        int ContentWidth { get; set; }

        /// <summary> Gets/sets the height of the content area of the palette </summary>
        int ContentHeight { get; set; }

        /// <summary>
        /// Combines ContentWidth and ContentHeight into one value.
        /// </summary>
        Size ContentSize { get; set; }

        /// <summary>
        /// Size the content needs, computed from its elements. Unlike ContentSize it cannot be set.
        /// </summary>
        Size CalculatedContentSize { get; }
    }
}
