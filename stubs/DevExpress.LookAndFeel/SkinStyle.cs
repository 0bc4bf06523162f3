// Stands in for the DevExpress control library (no registry serves it): a named skin.
namespace DevExpress.LookAndFeel
{
    public class SkinStyle
    {
        public static readonly SkinStyle VisualStudio2013Light = new SkinStyle("Visual Studio 2013 Light");

        public SkinStyle(string skinName)
        {
            SkinName = skinName;
        }

        public string SkinName { get; }

        public override string ToString()
        {
            return SkinName;
        }
    }
}
