// Stands in for the DevExpress control library (no registry serves it): the elements of one skin, by name.
using System.Collections.Generic;
namespace DevExpress.Skins
{
    public class Skin
    {
        private readonly Dictionary<string, SkinElement> elements = new Dictionary<string, SkinElement>();

        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; }

        // The element of that name; an element not yet asked for is made.
        public SkinElement this[string elementName]
        {
            get
            {
                SkinElement element;
                if (!elements.TryGetValue(elementName, out element))
                {
                    element = new SkinElement(elementName);
                    elements.Add(elementName, element);
                }
                return element;
            }
        }
    }
}
