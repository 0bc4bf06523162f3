// Stands in for the DevExpress control library (no registry serves it): the tab control part of the skins,
// one per skin name.
using System.Collections.Generic;
using DevExpress.LookAndFeel;
namespace DevExpress.Skins
{
    public static class TabSkins
    {
        public const string SkinTabHeader = "TabHeader";

        private static readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();

        public static Skin GetSkin(UserLookAndFeel lookAndFeel)
        {
            string name = lookAndFeel.ActiveSkinName;
            Skin skin;
            if (!skins.TryGetValue(name, out skin))
            {
                skin = new Skin(name);
                skins.Add(name, skin);
            }
            return skin;
        }
    }
}
