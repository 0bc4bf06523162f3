// Stands in for the DevExpress control library (no registry serves it): the registry of skins of the
// application.
namespace DevExpress.Skins
{
    public static class SkinManager
    {
        public static bool FormSkinsEnabled { get; private set; }

        // Lets forms draw their title bars and borders with the skin.
        public static void EnableFormSkins()
        {
            FormSkinsEnabled = true;
        }
    }
}
