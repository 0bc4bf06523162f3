// Stands in for the DevExpress control library (no registry serves it): the look of a control: its own
// skin or the application's default.
using System;
namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public static readonly UserLookAndFeel Default = new UserLookAndFeel(null);

        private readonly UserLookAndFeel parent;
        private string skinName;

        public UserLookAndFeel(UserLookAndFeel parent)
        {
            this.parent = parent;
        }

        public event EventHandler StyleChanged;

        public bool UseDefaultLookAndFeel { get; set; } = true;

        // The skin in use: the default's while UseDefaultLookAndFeel is set.
        public string ActiveSkinName
        {
            get
            {
                if (parent != null && UseDefaultLookAndFeel)
                {
                    return parent.ActiveSkinName;
                }
                return skinName ?? "DevExpress Style";
            }
        }

        public void SetSkinStyle(SkinStyle style)
        {
            SetSkinStyle(style.SkinName);
        }

        public void SetSkinStyle(string name)
        {
            skinName = name;
            UseDefaultLookAndFeel = false;
            StyleChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
