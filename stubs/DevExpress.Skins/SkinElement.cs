// Stands in for the DevExpress control library (no registry serves it): one element of a skin (a tab
// header, a button ...) and its sizes.
namespace DevExpress.Skins
{
    public class SkinElement
    {
        public SkinElement(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public SkinSize Size { get; } = new SkinSize();
    }
}
