// Stands in for the DevExpress control library (no registry serves it): the settings of a text editor with
// buttons: the buttons, their border, and the press, release and click of one, passed on to handlers.
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentButtonEdit : PersistentTextEdit
    {
        // Whether a lone flat button lights up whenever the editor is under the mouse or focused.
        internal bool highLightSingleButton = true;

        public Buttons Buttons { get; } = new Buttons();

        public BorderStyles ButtonsBorderStyle { get; set; } = BorderStyles.Default;

        // Seen first by the editor kinds themselves (the spin editor's arrows), before the handlers.
        internal event ButtonPressedEventHandler buttonPressed;

        internal event ButtonClickEventHandler buttonReleased;

        public event ButtonPressedEventHandler ButtonPressed;

        public event ButtonClickEventHandler ButtonReleased;

        public event ButtonClickEventHandler ButtonClick;

        // The one button an editor has unless told otherwise.
        public void AddDefaultButton()
        {
            Buttons.Add(new EditorButton());
        }

        public void RaiseButtonPressed(object sender, int buttonIndex, int x, int y)
        {
            ButtonPressedEventArgs e = new ButtonPressedEventArgs(buttonIndex, x, y);
            buttonPressed?.Invoke(sender, e);
            ButtonPressed?.Invoke(sender, e);
        }

        public void RaiseButtonReleased(object sender, int buttonIndex, int x, int y)
        {
            ButtonClickEventArgs e = new ButtonClickEventArgs(buttonIndex, x, y);
            buttonReleased?.Invoke(sender, e);
            ButtonReleased?.Invoke(sender, e);
        }

        public void RaiseButtonClick(object sender, int buttonIndex, int x, int y)
        {
            ButtonClick?.Invoke(sender, new ButtonClickEventArgs(buttonIndex, x, y));
        }

        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo(this);
        }
    }
}
