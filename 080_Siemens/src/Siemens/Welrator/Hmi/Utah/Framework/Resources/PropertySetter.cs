/*
 * Applies property values to menu items, bars and other objects, taking them either from the child
 * elements of an XML node or from localized entries in a ResourceManager. On the XML paths, each
 * child element's name is looked up as a property descriptor, PropertyConverter turns the
 * element's inner text into a value, and the value is assigned only when it is not null. On the
 * resource path, every browsable, localizable property is read under the key
 * "<internalName>.<PropertyName>". An "Icon" entry is added to the bar manager's ImageList, and
 * its index is written to ImageIndex instead. The target object is held in a field that the
 * ObjectType and ObjectManager properties read afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraBars;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    #region Class PropertySetter (DPI reviewed 21.09.2006)

    ///<summary>Class for setting the properties of the toolbar buttons</summary> 
    public class PropertySetter
    {
        /// <summary>
        /// Set by CreateButtonUsingNode and both SetPropertiesFromResxFile overloads, and read by
        /// ObjectType and ObjectManager. It keeps the last target after a call returns and is
        /// overwritten by the next call that sets it.
        /// </summary>
        private object objectToBeSet;
        /// <summary>
        /// Appended to the element name "ParentInternalName" when the target is an
        /// IToolBarButtonResource, so that the descriptor "ParentInternalNameTBar" is looked up
        /// instead.
        /// </summary>
        private string parentExtension = "TBar";

        #region Methods
        /// <summary>
        /// <see cref="PropertySetter"/>
        /// </summary>
        public PropertySetter()
        {
        }

        /// <summary>
        /// Returns null when no target has been set. The resource path calls it only after the
        /// target has been checked for null.
        /// </summary>
        Type ObjectType
        {
            get {
                if (objectToBeSet != null)
                    return objectToBeSet.GetType();
                return null;
            }
        }

        /// <summary>
        /// Only MenuItemX and Bar targets supply a manager. For any other type the result is null,
        /// and AssignIconAndSetIndex then does nothing.
        /// </summary>
        BarManager ObjectManager
        {
            get
            {
                if (objectToBeSet != null)
                {
                    if (objectToBeSet is MenuItemX)
                        return ((MenuItemX) objectToBeSet).Manager;
                    if (objectToBeSet is Bar)
                        return ((Bar)objectToBeSet).Manager;
                    return null;
                }
                return null;
            }
        }

        /// <summary><see cref="PropertySetter.CreateButtonUsingNode"/></summary>
        /// <param name="target"><see cref="PropertySetter.CreateButtonUsingNode"/></param>
        /// <param name="objectToSet"><see cref="PropertySetter.CreateButtonUsingNode"/></param>
        public void CreateButtonUsingNode(XmlNode target, object objectToSet)
        {
            objectToBeSet = objectToSet;
            PropertyDescriptor p = null;
            // Descriptors come from MenuItemX and not from the runtime type of objectToSet, so
            // only MenuItemX property names are matched.
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(MenuItemX));
            PropertyConverter pc = new PropertyConverter();
            string extension = string.Empty;

            if (objectToSet is IToolBarButtonResource)
                extension = parentExtension;
            if (objectToSet != null)
            {
                foreach (XmlNode node in target.ChildNodes)
                {
                    string nodeName = node.Name;
                    // Without the toolbar extension the element name stays unchanged.
                    if (nodeName == "ParentInternalName")
                        nodeName += extension;
                    // The lookup ignores case, so element names match properties regardless of
                    // casing. Elements that name no property are skipped.
                    p = props.Find(nodeName, true);
                    if (p != null)
                    {
                        if (pc == null)
                            return;

                        object o = pc.GetInstanceFromProperty(p, node.InnerText);
                        // A null value means the conversion failed or is not supported, and the
                        // property keeps its current value.
                        if (o != null)
                        {
                            p.SetValue(objectToSet, o);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// <see cref="PropertySetter.CreateBarUsingNode"/>
        /// </summary>
        /// <param name="target">
        /// <see cref="PropertySetter.CreateBarUsingNode"/>
        /// </param>
        /// <param name="objectToSet">
        /// <see cref="PropertySetter.CreateBarUsingNode"/>
        /// </param>
        public void CreateBarUsingNode(XmlNode target, object objectToSet)
        {
            PropertyConverter pc = new PropertyConverter();
            // Bar elements are matched against BarX descriptors, whatever the actual type of
            // objectToSet is.
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(BarX));

            if (objectToSet != null)
            {
                foreach (XmlNode node in target.ChildNodes)
                {
                    //We currently ignore menu commands because we do not have a selection currently.
                    if (node.Name != "command")
                    {
                        // Matching is case-insensitive, and unknown element names are skipped.
                        PropertyDescriptor p = props.Find(node.Name, true);
                        if (p != null)
                        {
                            if (pc == null)
                                return;

                            object o = pc.GetInstanceFromProperty(p, node.InnerText);
                            if (o != null)
                            {
                                p.SetValue(objectToSet, o);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets all the properties of the object including Localization related properties
        /// </summary>
        /// <param name="internalName">
        /// The internal name of the object. This is used to recognize the corresponding entries in the resourcefile.
        /// <para>An empty string is not allowed. Nothing will happen.</para>
        /// </param>
        /// <param name="objectToSet">
        /// The object whose properties we want to set from the xml file.
        /// <para>Must not be null. Nothing will happen.</para>
        /// </param>
        /// <param name="resourceManager">
        /// The resourceManager we want to use to again the values of the resources.
        /// <para>Cannot be null. Nothing will happen.</para>
        /// </param>
        /// <param name="inCultureChange">
        /// True when this method is called because of culture change.
        /// </param>
        public void SetPropertiesFromResxFile(string internalName, object objectToSet, System.Resources.ResourceManager resourceManager, bool inCultureChange)
        {
            if(CanContinueWithTheseParameters(internalName, objectToSet, resourceManager))
            {
                objectToBeSet = objectToSet;
                PropertyConverter pc = new PropertyConverter();
                // Here the descriptors come from the runtime type of the target, unlike
                // CreateButtonUsingNode.
                PropertyDescriptorCollection props = TypeDescriptor.GetProperties(ObjectType);
                // When the target type has a FreeToReset property, it is true only while the
                // resource values are being applied and is set back to false afterwards.
                PropertyDescriptor freeToReset = props.Find("FreeToReset", true);
                if (freeToReset != null)
                    freeToReset.SetValue(objectToBeSet, true);
                SetPropertiesFromResxFileInternal(props, objectToSet, internalName, resourceManager);
                if (freeToReset != null)
                    freeToReset.SetValue(objectToBeSet, false);
            }
        }
        /// <summary>
        /// Same as the overload above, but without touching FreeToReset.
        /// </summary>
        public void SetPropertiesFromResxFile(string internalName, object objectToSet, System.Resources.ResourceManager resourceManager)
        {
            if (CanContinueWithTheseParameters(internalName, objectToSet, resourceManager))
            {
                objectToBeSet = objectToSet;
                PropertyConverter pc = new PropertyConverter();
                PropertyDescriptorCollection props = TypeDescriptor.GetProperties(ObjectType);
                SetPropertiesFromResxFileInternal(props, objectToSet, internalName, resourceManager);
            }
        }

        private void SetPropertiesFromResxFileInternal(PropertyDescriptorCollection props, object objectToSet, 
            string internalName, System.Resources.ResourceManager resourceManager)
        {
            foreach (PropertyDescriptor p in props)
            {
                // Only properties that are both browsable and localizable are looked up in the
                // resources.
                if (p.IsBrowsable && p.IsLocalizable)
                {
                    object propertyValueObject = null;
                    try
                    {
                        // For internalName "Save" and property "Text", the key is "Save.Text". A
                        // missing key gives null and is skipped. A failure such as a missing
                        // resource set is logged, and that property is left unchanged.
                        propertyValueObject = resourceManager.GetObject(internalName + "." + p.Name);
                    }
                    catch (SystemException e)
                    {
                        ErrorService.AddMessageToLogFile(this, e);
                    }
                    if (propertyValueObject != null)
                    {
                        // Icons are not assigned directly. They go into the bar manager's image
                        // list, and the property receives their index there.
                        if (p.Name.Equals("Icon"))
                            AssignIconAndSetIndex(propertyValueObject,props,objectToSet, ObjectManager);
                        else
                        {
                            p.SetValue(objectToSet, propertyValueObject);
                        }
                    }
                }
            }
        }

        private bool CanContinueWithTheseParameters(string internalName, object objectToSet, System.Resources.ResourceManager resourceManager)
        {
            bool result = true;
            // Rejects an empty internal name, a null resource manager or a null target, so neither
            // overload changes anything in those cases.
            if (string.Empty.Equals(internalName) || (resourceManager == null) || (objectToSet == null))
                result = false;
            return result;
        }


        private void AssignIconAndSetIndex(object propValue, PropertyDescriptorCollection props,
                                           object o, BarManager barManager)
        {
            // Without a bar manager the icon is not applied at all.
            if (barManager == null)
                return;
            // A manager that has no images yet receives a new ImageList.
            if (barManager.Images == null)
                barManager.Images = new ImageList();
            // When the manager's Images is not an ImageList, nothing is added and ImageIndex is
            // left unchanged.
            ImageList imageList = barManager.Images as ImageList;
            if (imageList != null)
            {
                // Each call sets the list's image size to the common metric before adding.
                imageList.ImageSize = Metrics.CommonImageSize;
                int imageCount = -1;
                Image imagePropertyValue = propValue as Image;
                if (imagePropertyValue != null)
                {
                    // Images.Add with a transparent colour returns the index of the new image.
                    imageCount = imageList.Images.Add(imagePropertyValue, Color.Empty);
                }
                else
                {
                    Icon iconPropertyValue = propValue as Icon;
                    if (iconPropertyValue != null)
                    {
                        FrameworkBugFix.UpdateIconSize(iconPropertyValue);
                        // Adding an icon returns no index, so the count is taken before adding.
                        // With 3 images already in the list, the icon gets index 3.
                        imageCount = imageList.Images.Count;
                        imageList.Images.Add(iconPropertyValue);
                    }
                }
                // If the value was neither an Image nor an Icon, imageCount stays -1 and
                // ImageIndex is set to -1.
                PropertyDescriptor imageIndexPropertyDesc = props.Find("ImageIndex", true);
                if (imageIndexPropertyDesc != null)
                {
                    imageIndexPropertyDesc.SetValue(o, imageCount);
                }
            }
        }

        /// <summary>
        /// Adding the common properties (currently icon and position)
        /// </summary>
        /// <param name="n"><see cref="PropertySetter.AddCommonProperties"/></param>
        /// <param name="objectToSet"><see cref="PropertySetter.AddCommonProperties"/></param>
        /// <param name="referenceType"><see cref="PropertySetter.AddCommonProperties"/></param>
        public void AddCommonProperties(XmlNode n, object objectToSet, Type referenceType)
        {
            PropertyConverter pc = new PropertyConverter();
            foreach (XmlNode node in n.ChildNodes)
            {
                // Elements named "ui", in any case and with surrounding spaces, are skipped. All
                // other elements are applied.
                if (node.Name.Trim().ToLower(XmlDataSupplier.InvariantCultureInfo) != "ui")
                {
                    // Descriptors come from referenceType, which the caller chooses, and not from
                    // the runtime type of objectToSet.
                    PropertyDescriptorCollection props = TypeDescriptor.GetProperties(referenceType);

                    PropertyDescriptor p = props.Find(node.Name, true);
                    if (p != null)
                    {
                        object o = pc.GetInstanceFromProperty(p, node.InnerText);
                        if (o != null)
                        {
                            p.SetValue(objectToSet, o);
                        }
                    }
                }
            } 
        }

        /// <summary>
        /// Sets the non localizable properties.
        /// <para>Currently this means all.</para>
        /// </summary>
        /// <param name="target"><see cref="PropertySetter.SetNonLocalizableProperties"/></param>
        /// <param name="o"><see cref="PropertySetter.SetNonLocalizableProperties"/></param>
        public void SetNonLocalizableProperties(XmlNode target, object o)
        {
            PropertyDescriptor p = null;
            if (o != null)
            {
                // Every child element whose name matches a property of the target's runtime type
                // is applied.
                PropertyDescriptorCollection props = TypeDescriptor.GetProperties(o.GetType());
                PropertyConverter pc = new PropertyConverter();
                foreach (XmlNode node in target.ChildNodes)
                {
                    p = props.Find(node.Name, true);
                    if (p != null)
                    {
                        object t = pc.GetInstanceFromProperty(p, node.InnerText);
                        if (t != null)
                        {
                            p.SetValue(o, t);
                        }
                    }
                }
            }
        }
        #endregion
    }
    #endregion
}
