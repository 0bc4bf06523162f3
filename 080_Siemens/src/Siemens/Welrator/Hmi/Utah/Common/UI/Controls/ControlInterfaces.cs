/*
 * Declares the contracts that the custom controls share: hooks for auto completion, autotest
 * tagging, label layout, a modified flag and forwarding of keys and mouse clicks. It also declares
 * the enums and delegates for panel state, corner resizing, validation message ids and themed
 * borders. Nothing here has a body, so all behavior comes from the controls that implement these
 * types.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    /// <summary>
    /// Implemented by controls that offer auto completion of the typed text.
    /// </summary>
    public interface IAutoCompletionSupport
    {
        /// <summary>
        /// Both providers are read-write properties, so they can be set or replaced after the
        /// control is created, while CurrentText can only be read.
        /// </summary>
        IAutoCompletionSolutionProvider SolutionProvider { get; set; }

        IAutoCompletionSelectedSolution FinishProvider { get; set; }

        string CurrentText { get; }

        /// <summary>
        /// GotFocus and LostFocus match the name and EventHandler type of the Control events, so a
        /// Control subclass can satisfy them with the events it inherits.
        /// </summary>
        event EventHandler GotFocus;

        event EventHandler LostFocus;

        event EventHandler PlainTextChanged;

        /// <summary>
        /// Both key events use KeyEventHandler, so each handler gets a KeyEventArgs on which it can
        /// set Handled or SuppressKeyPress.
        /// </summary>
        event KeyEventHandler AutoCompletionKeyAction;

        event KeyEventHandler AutoCompletionKeyQuery;
    }

    public interface IAutotestSupport
    {
        void SetAutotestInfo(string info);

        void SetAutotestId(string id);
    }

    public interface IControlDisplayLabel
    {
        string Text { get; set; }

        ContentAlignment TextAlign { get; set; }

        ContentAlignment ControlAlign { get; set; }
    }

    public interface IModifiable
    {
        bool Modified { get; }
    }

    public interface IPropagateKeyAndMouseEvents
    {
        void PropagateKey(KeyPressEventArgs args);

        void PropagateMouseClick(MouseEventArgs args);
    }

    /// <summary>
    /// Collapsed is zero, so a PanelState field that is never assigned reads as collapsed.
    /// </summary>
    public enum PanelState
    {
        Collapsed = 0,
        Expanded = 1,
    }

    public delegate void PanelStateChangedEventHandler(object sender, PanelEventArgs e);

    internal enum ResizeActionStarted
    {
        None = 0,
        TopLeft = 1,
        TopRight = 2,
        BottomLeft = 3,
        BottomRight = 4,
    }

    internal enum ResizeGripLocation
    {
        Top = 0,
        Bottom = 1,
    }

    /// <summary>
    /// NoMessageTextFound is zero, which is the value an unset StringResourceID holds.
    /// </summary>
    public enum StringResourceID
    {
        NoMessageTextFound = 0,
        OnlyNumericCharacters = 1,
        InputDeadCharacters = 2,
        InputValidCharacters = 3,
        MaxLengthCharacters = 4,
        MinMaxLimit = 5,
        WrongFormatForType = 6,
        ValueOverflowForType = 7,
        NoThousandsSeparatorAllowed = 8,
        OnlyXDecimalPlacesAllowed = 9,
        CopyFromPasswordFieldNotAllowed = 10,
    }

    public enum ThemeBorderStyle
    {
        Default = 0,
        AppWindow = 1,
        DialogWindow = 2,
        ToolWindow = 3,
    }

    public delegate void UpDownEventHandler(object sender, UpDownEventArgs eventArguments);
}
