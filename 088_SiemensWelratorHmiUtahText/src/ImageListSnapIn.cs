/*
 * Snap-in for the image list type, shown through ImageListControl. It writes image lists to XML
 * either for a single item or for every image list beneath a folder.
 */
using System.Xml;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Text;

[UtahSnapIn]
[UtahLocalAttribute]
public class ImageListSnapIn : ListSnapIn
{
    public ImageListSnapIn(): base(TypeResolver.ImageList, typeof (ImageListControl))
    {
    }


    public override void WriteXmlForFolder(XmlTextWriter xmlTextWriter, string imagePath, IHmiObject o)
    {
        IHmiFolder folder = o as IHmiFolder;
        if (folder != null)
        {
            // Only the folder named "HmiImageListFolder" is exported; any other folder writes
            // nothing.
            if(folder.Name == "HmiImageListFolder")
            {
                // The using block disposes the sub-object collection after the loop.
                using (IHmiObjectCollection subObjects = folder.GetSubHmiObjects(TypeResolver.ImageList))
                {
                    // The foreach casts each entry, so an entry that is not an IHmiTextImageList
                    // throws InvalidCastException.
                    foreach (IHmiTextImageList i in subObjects)
                    {
                        i.WriteXml(xmlTextWriter, imagePath);
                    }
                }
            }
        }
    }

    public override void WriteXmlForItem(XmlTextWriter xmlTextWriter, string imagePath, IHmiObject o)
    {
        IHmiTextImageList imageList = o as IHmiTextImageList;
        // Objects that are not image lists are ignored.
        if (imageList != null)
            imageList.WriteXml(xmlTextWriter, imagePath);
    }
}
