/*
 * Pairs one selected object with a dictionary of its property descriptors keyed by name, and reads
 * or writes its properties through them. While alive, it listens for changes in two ways: through
 * the object's own ObjectChangedEvent when it has one, and through the component change service of
 * its site when it is a sited component. A change that names one of the dictionary's properties
 * refreshes the font toolbar when one exists. SetProperty raises a flag so its own writes cause no
 * refresh, and Dispose must be called to drop both subscriptions.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Localize;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Couples a selected object with its property descriptors and refreshes the font toolbar on changes.
    /// </summary>
    internal partial class ObjectPropertyDescriptorPair : IDisposable
    {
        private ObjectChangedEventHandler objChangedHandler;
        private ComponentChangedEventHandler compChangedHandler;
        private IDictionary dictionary;
        private object obj;
        /// <summary>
        /// True only while SetProperty is writing, so change events raised during that write are
        /// ignored.
        /// </summary>
        private bool ignoreEvents;
        private IComponentChangeService changeService;
        private IHmiObjectEvents hmiObjectEvents;

        /// <summary>
        /// Couples the object with the descriptors found for it (by property name) and watches it
        /// for changes: through its object events, or through the component change service of its
        /// site.
        /// </summary>
        public ObjectPropertyDescriptorPair(IDictionary dictionary, object obj)
        {
            this.dictionary = dictionary;
            this.obj = obj;
            this.hmiObjectEvents = obj as IHmiObjectEvents;
            if (this.hmiObjectEvents != null)
            {
                this.objChangedHandler = new ObjectChangedEventHandler(this.OnPropertyChanged);
                this.hmiObjectEvents.ObjectChangedEvent += this.objChangedHandler;
            }
            IComponent component = obj as IComponent;
            // Any null step leaves the service null and makes no subscription: an object that is
            // not a component, one without a site, or a site lacking the service.
            this.changeService = component?.Site?.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (this.changeService != null)
            {
                this.compChangedHandler = new ComponentChangedEventHandler(this.OnComponentChanged);
                this.changeService.ComponentChanged += this.compChangedHandler;
            }
        }

        /// <summary>
        /// Stops watching the object.
        /// </summary>
        public void Dispose()
        {
            if (this.hmiObjectEvents != null && this.objChangedHandler != null)
            {
                this.hmiObjectEvents.ObjectChangedEvent -= this.objChangedHandler;
            }
            if (this.changeService != null && this.compChangedHandler != null)
            {
                this.changeService.ComponentChanged -= this.compChangedHandler;
            }
            // Clearing the references makes a second Dispose do nothing.
            this.hmiObjectEvents = null;
            this.changeService = null;
        }

        public PropertyDescriptor this[string Name]
        {
            get
            {
                // Lookup is by dictionary key; a missing key gives null rather than an exception.
                if (dictionary.Contains(Name))
                {
                    return dictionary[Name] as PropertyDescriptor;
                }
                return null;
            }
        }

        public object ObjectSelected
        {
            get { return obj; }
        }

        public void SetProperty(string PropertyName, object value)
        {
            PropertyDescriptor descriptor = this[PropertyName];
            // Missing and read-only properties are skipped without notice, so the caller gets no
            // sign that the value was not written.
            if (descriptor != null && !descriptor.IsReadOnly)
            {
                try
                {
                    ignoreEvents = true;
                    descriptor.SetValue(obj, value);
                }
                finally
                {
                    // Resetting the flag in finally keeps later events heard even when SetValue
                    // throws; the exception still reaches the caller.
                    ignoreEvents = false;
                }
            }
        }

        public object GetProperty(string PropertyName)
        {
            PropertyDescriptor descriptor = this[PropertyName];
            // Null stands for a missing, hidden or read-only property as well as for a real null
            // value; for example, a read-only font size reads as null.
            if (descriptor != null && descriptor.IsBrowsable && !descriptor.IsReadOnly)
            {
                return descriptor.GetValue(obj);
            }
            return null;
        }

        private void OnPropertyChanged(object sender, ObjectChangedEventArgs e)
        {
            if (ignoreEvents)
                return;

            // Matching is by each descriptor's Name, not by the dictionary key, and the toolbar is
            // refreshed once for every matching descriptor.
            foreach (object value in dictionary.Values)
            {
                PropertyDescriptor descriptor = value as PropertyDescriptor;
                if (descriptor != null && e.PropertyName == descriptor.Name && FontSnapIn.utahFontToolbar != null)
                {
                    FontSnapIn.utahFontToolbar.Refresh();
                }
            }
        }

        private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            // Changes to other components are ignored, as are changes with no member, since those
            // name no single property.
            if (ignoreEvents || e.Component != obj || e.Member == null)
                return;

            foreach (object value in dictionary.Values)
            {
                PropertyDescriptor descriptor = value as PropertyDescriptor;
                if (descriptor != null && e.Member.Name == descriptor.Name && FontSnapIn.utahFontToolbar != null)
                {
                    FontSnapIn.utahFontToolbar.Refresh();
                }
            }
        }

        private void PropDescriptor_AttributeChanged(object sender, AttributeChangedEventArgs e)
        {
            if (e == null || sender == null)
                return;

            PropertyDescriptor descriptor = sender as PropertyDescriptor;
            if (descriptor == null)
                return;

            // The refresh happens at most once: it follows the first attribute in the property's
            // listed attributes whose TypeId equals that of the changed attribute.
            foreach (Attribute attribute in PropertyNames.GetPropertyHandle(descriptor.Name).PropertyAttributes)
            {
                if (attribute.TypeId == e.Attribute.TypeId)
                {
                    if (FontSnapIn.utahFontToolbar != null)
                        FontSnapIn.utahFontToolbar.Refresh();
                    return;
                }
            }
        }
    }
}
