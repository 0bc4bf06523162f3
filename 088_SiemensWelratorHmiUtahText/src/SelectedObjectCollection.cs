/*
 * Keeps a list of selected objects, each paired with the property descriptors it exposes for the
 * keys named by the public static fields of PropertyNames; an object that matches no key is not
 * stored. Descriptors are resolved through TypeDescriptor and cached per key and per concrete type
 * name, but never for ICustomTypeDescriptor objects or for descriptors implementing
 * IDynamicAttributeAssignment. The Get methods then walk the stored pairs and reduce them to one
 * combined font, flashing or font style value for the whole selection. Clear disposes every pair
 * before emptying the list.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Localize;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    // this class should better be placed in a common place
    internal class SelectedObjectCollection : CollectionBase
    {
        // found out that when following code snippet here is issued:
        // foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(obj)) { ... }
        // then performance issue arises!
        // for this reason a FieldInfo dictionary can be a better option
        private FieldInfo[] fieldInformation = null;
        /// <summary>
        /// Outer table keyed by field name; each value is an inner table mapping a type's full name
        /// to its descriptor, or to null when that type lacks the property, so a failed lookup is
        /// also remembered and not repeated.
        /// </summary>
        private Hashtable cacheOfCache = new Hashtable();

        public SelectedObjectCollection()
        {
        }

        public void Add(object obj)
        {
            // The field list is fetched once, on the first Add, and reused for every later object.
            if (fieldInformation == null)
            {
                fieldInformation = typeof(PropertyNames).GetFields(BindingFlags.Static | BindingFlags.Public);
            }

            // follow sanity check
            // shall never occur that field information is non-existent
            if (fieldInformation != null)
            {
                // cache created property descriptor on current class
                ListDictionary line = null;

                foreach (FieldInfo fi in fieldInformation)
                {
                    string key = fi.Name;

                    // see whether line includes request for current property
                    PropertyHandle propHandle = PropertyNames.GetPropertyHandle(key);
                    // Handles without a PropertyType are skipped entirely, so no cache bucket is
                    // ever created for them.
                    if (propHandle.PropertyType != null)
                    {
                        if (cacheOfCache.Contains(key) == false)
                        {
                            cacheOfCache.Add(key, new Hashtable());
                        }

                        // for complex property types the full property path is requested
                        //   e.g. text.Font.Size (will request Font instance and its Size property)
                        PropertyDescriptor pd = GetPropertyDescriptor(propHandle, obj, cacheOfCache[key] as IDictionary);
                        if (pd != null)
                        {
                            // The dictionary is created only when the first descriptor is found,
                            // so it stays null for an object that matches nothing.
                            if (line == null)
                            {
                                line = new ListDictionary();
                            }

                            // Keys are field names of a single type, so Add cannot meet a
                            // duplicate key here.
                            line.Add(key, pd);
                        }
                    }
                }

                // check whether any common requested property has been found +at least one+
                if (line != null)
                {
                    // tack entry list for current object
                    List.Add(new ObjectPropertyDescriptorPair(line, obj));
                }
            }
        }

        public void Clear()
        {
            // dispose arguments as well
            foreach (ObjectPropertyDescriptorPair opdPair in this)
            {
                // CollectionBase.Clear is not virtual, so this disposal only runs when Clear is
                // called through a SelectedObjectCollection reference.
                if (opdPair != null)
                {
                    opdPair.Dispose();
                }
            }

            // don't forget to call inherited method ;)
            List.Clear();
        }

        public ObjectPropertyDescriptorPair this[int index]
        {
            get
            {
                // Entries only enter the list through Add, so each one is an
                // ObjectPropertyDescriptorPair.
                return (List[index] as ObjectPropertyDescriptorPair);
            }
        }

        /// <summary>
        /// The first Font found sets all three outputs. Later fonts reset the family to empty or
        /// the size to 0 when they differ, and AND the style so that only shared flags remain.
        /// Pairs without a Font OR their FontStyle in. The method returns true only if some pair
        /// had a Font.
        /// </summary>
        public bool GetCommonFontProperties(out string fontFamilyName, out float fontSize, out FontStyle fontStyle)
        {
            fontFamilyName = string.Empty;
            fontSize = 0;
            fontStyle = FontStyle.Regular;

            bool inited = false;
            bool hasFontProps = false;

            foreach (ObjectPropertyDescriptorPair opdPair in this)
            {
                if (opdPair.GetProperty("Font") is Font font)
                {
                    hasFontProps = true;

                    if (!inited)
                    {
                        fontFamilyName = font.Name;
                        fontSize = font.Size;
                        fontStyle = font.Style;

                        inited = true;
                    }
                    else
                    {
                        // Once reset, family and size stay reset, because the check refuses to
                        // compare against the empty or zero value.
                        if (fontFamilyName != string.Empty && fontFamilyName != font.Name)
                        {
                            fontFamilyName = string.Empty;
                        }

                        if (fontSize != 0f && fontSize != font.Size)
                        {
                            fontSize = 0;
                        }

                        // Example: Bold|Italic and then Bold gives Bold.
                        fontStyle &= font.Style;
                    }
                }
                else
                {
                    // Order matters: a style ORed in before the first Font is found is overwritten
                    // when that font initializes the outputs, e.g. Italic followed by a Bold font
                    // ends as Bold.
                    object fontStyleValue = opdPair.GetProperty("FontStyle");
                    if (fontStyleValue != null && fontStyleValue is FontStyle)
                    {
                        fontStyle |= (FontStyle) fontStyleValue;
                    }
                }
            }

            return hasFontProps;
        }

        /// <summary>
        /// isValid starts false, so a first pair without FlashingEnabled, or with it false, stops
        /// the loop at once. On later pairs a missing FlashingEnabled keeps the previous isValid.
        /// An empty collection returns false with isValid false.
        /// </summary>
        public bool GetCommonFlashProperty(ref bool isValid)
        {
            bool flashing = false;

            isValid = false;

            foreach (ObjectPropertyDescriptorPair opdPair in this)
            {
                PropertyDescriptor pd = opdPair["FlashingEnabled"];
                if (pd != null)
                {
                    // The unboxing cast requires the property value to be a bool.
                    isValid = (bool)pd.GetValue(opdPair.ObjectSelected);
                }

                if (!isValid)
                {
                    break;
                }

                // consider value only in case of +flashing enabled+
                pd = opdPair["Flashing"];
                if (pd != null)
                {
                    // Each pair overwrites flashing, so the result is the value of the last pair
                    // visited, not a check that all pairs agree.
                    flashing = (bool)pd.GetValue(opdPair.ObjectSelected);
                    isValid = true;
                }
            }

            return flashing;
        }

        /// <summary>
        /// The first pair exposing FontStyleCaps supplies the style and ends the search. Otherwise
        /// style is left untouched and false is returned.
        /// </summary>
        public bool GetCommonFontStyleCapsProperty(ref FontStyle style)
        {
            bool ret = false;

            foreach (ObjectPropertyDescriptorPair opdPair in this)
            {
                PropertyDescriptor pd = opdPair["FontStyleCaps"];
                if (pd != null)
                {
                    style = (FontStyle) pd.GetValue(opdPair.ObjectSelected);
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Every FontStyle found is ORed into the caller's style without resetting it first, so the
        /// incoming value is part of the result. Example: Regular in, with Bold and Italic pairs,
        /// gives Bold|Italic.
        /// </summary>
        public bool GetCommonFontStyleProperty(ref FontStyle style)
        {
            bool retVal = false;

            foreach(ObjectPropertyDescriptorPair opdPair in this)
            {
                object fontStyleValue = opdPair.GetProperty("FontStyle");
                if (fontStyleValue != null && fontStyleValue is FontStyle)
                {
                    retVal = true;
                    style |= (FontStyle) fontStyleValue;
                }
            }

            return retVal;
        }

        private PropertyDescriptor GetPropertyDescriptor(PropertyHandle propHandle, object selectedObject, IDictionary cache)
        {
            string fullName = null;

            // ICustomTypeDescriptor objects leave fullName null, so they are never looked up in or
            // added to the cache and are resolved again on every call.
            if (selectedObject is ICustomTypeDescriptor == false)
            {
                fullName = selectedObject.GetType().FullName;
                if (cache.Contains(fullName))
                {
                    // A cached null is returned as a hit, which means this type is known to lack
                    // the property.
                    return cache[fullName] as PropertyDescriptor;
                }
            }

            // handle font pair specially
            if (propHandle.PropertyName == "Font")
            {
                // For the Font key, a FontPropertyNameAttribute on the object names the property
                // to use instead. Its descriptor is returned without the property type check
                // below. If the attribute or the named property is missing, the general lookup
                // follows.
                AttributeCollection attrCollFont = TypeDescriptor.GetAttributes(selectedObject, true);
                if (attrCollFont != null)
                {
                    Attribute attrFont = attrCollFont[typeof(FontPropertyNameAttribute)];
                    if (attrFont != null)
                    {
                        FontPropertyNameAttribute propName = attrFont as FontPropertyNameAttribute;
                        if (propName != null)
                        {
                            PropertyDescriptor pdName = TypeDescriptor.GetProperties(selectedObject, true)[propName.FontPropertyName];
                            if (pdName != null)
                            {
                                // don't cache font properties, since there might be different dynamic text dicts involved
                                //  (considering workspace and device text tables)
                                if (fullName != null && ((pdName is IDynamicAttributeAssignment) == false))
                                {
                                    // This is reached only after Contains returned false for
                                    // fullName, so Add cannot collide with an existing key.
                                    cache.Add(fullName, pdName);
                                }

                                return pdName;
                            }
                        }
                    }
                }
            }

            // The lookup is filtered by the handle's attributes and needs an exact type match; a
            // property of a derived or related type is rejected.
            PropertyDescriptorCollection pdColl = TypeDescriptor.GetProperties(selectedObject, propHandle.PropertyAttributes, true);
            if (pdColl != null)
            {
                PropertyDescriptor pdTmp = pdColl[propHandle.PropertyName];
                if (pdTmp != null && pdTmp.PropertyType == propHandle.PropertyType)
                {
                    // don't cache type property descriptors which use a dynamic assignment (see IDynamicAttributeAssignment)
                    if (fullName != null && ((pdTmp is IDynamicAttributeAssignment) == false))
                    {
                        cache.Add(fullName, pdTmp);
                    }

                    return pdTmp;
                }
            }

            // Cache the miss so later objects of the same type skip the TypeDescriptor calls.
            if (fullName != null)
            {
                // cache this non-existing type property combination
                cache.Add(fullName, null);
            }

            return null;
        }
    }
}
