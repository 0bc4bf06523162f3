// Stands in for the DevExpress control library (no registry serves it): marks an image index property with
// the name of the property that holds its image list, for the designer's image picker.
using System;
namespace DevExpress.Utils.Design
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ImageListAttribute : Attribute
    {
        public ImageListAttribute(string imageList)
        {
            ImageList = imageList;
        }

        public string ImageList { get; }
    }
}
