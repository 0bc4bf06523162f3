using System;
using System.Collections.Generic;
using System.Drawing;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication.ObjectPicker;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// The block remove browsable class.
    /// </summary>
    public sealed class BlockRemoveBrowsable: IBrowsable, IBrowsableTypeInfo, IPropertyContainer
    {
        /// <summary>
        /// The m_properties.
        /// </summary>
        private readonly Dictionary<string, IPropertyAdapter> m_Properties;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockRemoveBrowsable"/> class.
        /// </summary>
        /// <param name="deleteInfo">
        /// The delete Info.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// deleteInfo can't be null
        /// </exception>
        public BlockRemoveBrowsable(IObjectPickerDeleteConnectionInfo deleteInfo)
        {
            // Null is rejected up front because all three attribute values are read from
            // deleteInfo directly afterwards.
            if (deleteInfo == null)
            {
                throw new ArgumentNullException("deleteInfo");
            }

            // Provides exactly the three attributes the picker reads: Value as the name attribute,
            // BrowsingDisplay as the visible text and Icon as the image.
            m_Properties = new Dictionary<string, IPropertyAdapter>()
            {
                {
                    "Value", new BaseBrowsableAdaper(
                            typeof(string), 
                            "Value",
                            false,
                            false,
                            deleteInfo.ConnectedString.ToString())
                },
                {
                    "BrowsingDisplay", new BaseBrowsableAdaper(
                            typeof(string), 
                            "BrowsingDisplay", 
                            false,
                            true,
                            deleteInfo.BrowsingString.ToString())
                },
                {
                    "Icon", new BaseBrowsableAdaper(
                            typeof(Image), 
                            "Icon", 
                            false,
                            false,
                            deleteInfo.BrowsingImage)
                }
            };

            // No handler can be attached while the constructor is still running, so this event is
            // never raised from here.
            if (ObjectChanged != null)
            {
                ObjectChanged(this, null);
            }
        }

        /// <summary>
        /// The is deleted.
        /// </summary>
        /// <value>
        /// The is deleted.
        /// </value>
        public bool IsDeleted
        {
            get { return false; }
        }

        /// <summary>
        /// The is link.
        /// </summary>
        /// <value>
        /// The is link.
        /// </value>
        public bool IsLink
        {
            get { return false; }
        }

        /// <summary>
        /// The get icon.
        /// </summary>
        /// <returns>
        /// The <see cref="ImageResource"/>.
        /// </returns>
        public ImageResource GetIcon()
        {
            return null;
        }

        /// <summary>
        /// The get browsable type.
        /// </summary>
        /// <returns>
        /// The <see cref="IBrowsableTypeInfo"/>.
        /// </returns>
        public IBrowsableTypeInfo GetBrowsableType()
        {
            return this;
        }

        /// <summary>
        /// The get related objects.
        /// </summary>
        /// <param name="relationNames">
        /// The relation names.
        /// </param>
        /// <param name="filter">
        /// The filter.
        /// </param>
        /// <param name="sorter">
        /// The sorter.
        /// </param>
        /// <param name="preloadAttributes">
        /// The preload attributes.
        /// </param>
        /// <param name="collectionBehavior">
        /// The collection behavior.
        /// </param>
        /// <returns>
        /// The <see cref="IBrowsableCollection"/>.
        /// </returns>
        public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return null;
        }

        /// <summary>
        /// The supports multi relation query.
        /// </summary>
        /// <value>
        /// The supports multi relation query.
        /// </value>
        public bool SupportsMultiRelationQuery
        {
            get { return false; }
        }

        /// <summary>
        /// The get base types.
        /// </summary>
        /// <returns>
        /// The <see cref="IBrowsableTypeInfo"/>.
        /// </returns>
        public IBrowsableTypeInfo[] GetBaseTypes()
        {
            return null;
        }

        /// <summary>
        /// The get localized attribute name.
        /// </summary>
        /// <param name="attributeName">
        /// The attribute name.
        /// </param>
        /// <returns>
        /// The <see cref="MultiLanguageString"/>.
        /// </returns>
        public MultiLanguageString GetLocalizedAttributeName(string attributeName)
        {
            // Attribute names are returned as they are, without localisation.
            return new MultiLanguageString(attributeName);
        }

        /// <summary>
        /// The get localized type name.
        /// </summary>
        /// <param name="plural">
        /// The plural.
        /// </param>
        /// <returns>
        /// The <see cref="MultiLanguageString"/>.
        /// </returns>
        public MultiLanguageString GetLocalizedTypeName(bool plural)
        {
            // The type name is the runtime class name, so it reads the same in every language.
            return new MultiLanguageString(this.GetType().ToString());
        }

        /// <summary>
        /// The get name of name attribute.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetNameOfNameAttribute()
        {
            // Must match the "Value" key in m_Properties, since the picker reads the name through
            // this attribute.
            return "Value";
        }

        /// <summary>
        /// The type name.
        /// </summary>
        /// <value>
        /// The type name.
        /// </value>
        public string TypeName
        {
            get { return this.GetType().ToString(); }
        }

        /// <summary>
        /// The get service.
        /// </summary>
        /// <param name="serviceType">
        /// The service type.
        /// </param>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        public object GetService(Type serviceType)
        {
            // Only IPropertyContainer resolves to this object; every other service type yields
            // null.
            if (serviceType != typeof(IPropertyContainer))
            {
                return null;
            }

            return this;
        }

        /// <summary>
        /// The object changed.
        /// </summary>
        public event EventHandler ObjectChanged;

        #region IPropertyContainer Members

        /// <summary>
        /// The properties.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        public IList<string> Properties
        {
            get
            {
                // Returns a copy of the keys, so callers cannot change the dictionary through the
                // list.
                var keys = new string[m_Properties.Count];
                m_Properties.Keys.CopyTo(keys, 0);
                return keys;
            }
        }

        /// <summary>
        /// The this.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <value>
        /// The this.
        /// </value>
        public IPropertyAdapter this[string name]
        {
            get
            {
                IPropertyAdapter adapter = null;
                // An unknown name yields null instead of throwing KeyNotFoundException.
                if (m_Properties.ContainsKey(name))
                {
                    adapter = m_Properties[name];
                }
                return adapter;
            }
        }

        #endregion
    }
}
