/*
 * Declares the dialog contracts. These are the button flags and modal styles, a base dialog that
 * shows, hides, retitles and enables buttons, and its content and wizard variants. They also cover
 * callbacks for button actions and wizard page activation, button help registration, and a
 * progress dialog together with the service that creates or drives one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog
{
    /// <summary>
    /// Each named button has its own bit, so a set of buttons is an OR of them; OK | Cancel is 1 +
    /// 2 = 3, the value that OkCancel names.
    /// </summary>
    [Flags]
    public enum DialogButtons : uint
    {
        None = 0u,
        OK = 1u,
        Cancel = 2u,
        Abort = 4u,
        Retry = 8u,
        Next = 16u,
        Previous = 32u,
        Close = 64u,
        Finish = 128u,
        CombinedNextFinish = 256u,
        /// <summary>
        /// All is 0xFFF, which covers OK through CombinedNextFinish and the unnamed bits 512, 1024
        /// and 2048, but not Custom, Help or OnlineError, since those lie above bit 11.
        /// </summary>
        All = 4095u,
        // Other names of the Cancel button and of the OK and Cancel pair (the device list's and the password dialog's).
        CANCEL = Cancel,
        Custom = 0x2000,
        Help = 0x4000,
        OkCancel = OK | Cancel,
        OnlineError = 0x10000
    }

    /// <summary>
    /// Every alias here equals Modal (1), so Modeless is the only distinct style, and Enum.ToString
    /// of 1 may return any of the names that share that value.
    /// </summary>
    public enum DialogStyle
    {
        Modeless = 0,
        Modal = 1,
        // Other names of the modal style (the callers that show a dialog with them wait for its result).
        ModalApplication = Modal,
        Standard = Modal,
        User = Modal
    }

    public interface IDialog : IDialogBase
    {
        void Add(Control dlgControl);

        void SetButtonText(DialogButtons button, string buttonText);

        void SetButtonSize(Size szButtonSize);
    }

    public interface IDialogActionNotification
    {
        void DialogAction(DialogButtons dlgButton);
    }

    public interface IDialogBase
    {
        DialogResult Show();

        DialogResult Show(IWin32Window parent);

        DialogResult Hide();

        void SimulateDialogButtonActivity(DialogButtons dlgButton);

        void ChangedButtonStyle(FlatStyle style);

        void ChangedDialogBorderStyle(FormBorderStyle style);

        string Title { get; set; }

        DialogButtons Buttons { get; set; }

        DialogStyle Style { get; set; }

        void Enable(DialogButtons button);

        void Disable(DialogButtons button);

        Size ForceMinSize { get; set; }

        string AutoTestInfo { set; }
    }

    public interface IDialogHelp
    {
        void RegisterButtonHelp(DialogButtons button, string helpKeywords, MultiLanguageString toolTipText);

        void RegisterButtonHelp(DialogButtons button, string helpKeywords, MultiLanguageString toolTipText, string helpFile);

        void RegisterButtonHelp(DialogButtons button, string helpKeywords, MultiLanguageString toolTipText, string helpFile, bool autoRegister);
    }

    /// <summary>
    /// IProgressDialog repeats Show, Hide, Title and Style with the same signatures as IDialogBase
    /// but does not inherit from it, so by this declaration a progress dialog is not an
    /// IDialogBase.
    /// </summary>
    public interface IProgressDialog
    {
        DialogResult Show();

        DialogResult Show(IWin32Window owner);

        IWin32Window OwnerWindow { get; }

        DialogResult Hide();

        string Title { get; set; }

        void SetRange(int minValue, int maxValue);

        int ProgressValue { get; set; }

        string CurrentActivity { set; }

        /// <summary>
        /// OnCancel is a CancelEventHandler, so each handler receives a CancelEventArgs whose
        /// Cancel flag it can set.
        /// </summary>
        event CancelEventHandler OnCancel;

        bool AllowCancel { get; set; }

        bool EnableCancel { get; set; }

        DialogStyle Style { get; set; }

        string CancelButtonText { get; set; }
    }

    /// <summary>
    /// The Init, Update and Close overloads come in pairs, one taking a leading resID string and
    /// one without it, next to the Create overloads that return an IProgressDialog.
    /// </summary>
    public interface IProgressDialogService
    {
        IProgressDialog Create(string title);

        IProgressDialog Create(string resID, string title);

        IProgressDialog Create(string title, bool skipShow);

        IProgressDialog Create(string resID, string title, bool skipShow);

        IProgressDialog Create(string resID, string title, CancelEventHandler cancelEventHandler, bool skipShow);

        void Init(int steps);

        void Init(string resID, int steps);

        void Init(int steps, string title, bool showDialog);

        void Init(string resID, int steps, string title, bool showDialog);

        void Update(int val, string actionText);

        void Update(string resID, int val, string actionText);

        void Close();

        void Close(string resID);
    }

    public interface IWizardDialog : IDialogBase
    {
        void Add(Control[] dlgControls);
    }

    public interface IWizardPageNotification : IDialogActionNotification
    {
        void WizardPageActivating(bool bActivate);

        void WizardPageActivated(bool bActivate);
    }
}
