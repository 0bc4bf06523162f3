// Stands in for the DevExpress control library (no registry serves it): the appearances of a bar item in
// each of its states.
using System.Drawing;
using DevExpress.Utils;
namespace DevExpress.XtraBars
{
    public class StateAppearances
    {
        public AppearanceObject Normal { get; } = new AppearanceObject();

        public AppearanceObject Hovered { get; } = new AppearanceObject();

        public AppearanceObject Pressed { get; } = new AppearanceObject();

        public AppearanceObject Disabled { get; } = new AppearanceObject();

        // Gives every state the font.
        public void SetFont(Font font)
        {
            Normal.Font = font;
            Hovered.Font = font;
            Pressed.Font = font;
            Disabled.Font = font;
        }
    }
}
