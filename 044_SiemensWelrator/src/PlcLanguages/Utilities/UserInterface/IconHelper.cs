/*
 * Snaps a preferred size to 16 (up to 20), 32 (21 to 39) or 48 (40 and up); e.g. 24 gives 32.
 */
namespace Siemens.Welrator.PlcLanguages.Utilities.UserInterface
{
    public static class IconHelper
    {
        public static int NormalizeIconSize(int preferredSize)
        {
            return preferredSize <= 20 || preferredSize >= 40 ? (preferredSize >= 40 ? 48 : 16) : 32;
        }
    }
}
