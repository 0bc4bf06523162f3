/*
 * Wraps one attribute of an organization-block event data object as a hidden, writable property
 * adapter. The attribute is named by a dotted "AttributeSet.Attribute" path. Writes through
 * PropertyValue are handed to the command processor together with this adapter.
 * SetValueWithoutCommand sets the attribute generically and then stamps LastModified with the
 * current UTC time, the value PropertyAdapterEventModifiedTimeStamp watches. Reading returns null,
 * and attaching change handlers is not supported.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class PropertyAdapterOBEvents : IPropertyAdapter, IServiceProvider
    {
        private readonly ICoreObject m_CoreEventObject;

        private readonly string m_AttributeSet;

        private readonly string m_AttributeName;

        public PropertyAdapterOBEvents(ICoreObject eventObject, string attribute)
        {
            // Only event data objects are accepted. Any other object throws BlockLogicException
            // naming its actual type and this class.
            if (!eventObject.IsTypeOf(OrganizationBlockEventData.FullName))
            {
                throw new BlockLogicException(string.Format("Type {0} is not supported in class {1}", eventObject.GetObjectType().FullName, GetType().Name));
            }

            m_CoreEventObject = eventObject;
            // Splits at the last dot, so "A.B.C" gives set "A.B" and name "C". A path without a
            // dot makes Substring(0, -1) throw ArgumentOutOfRangeException.
            int lastDotIndex = attribute.LastIndexOf('.');
            m_AttributeSet = attribute.Substring(0, lastDotIndex);
            m_AttributeName = attribute.Substring(lastDotIndex + 1, attribute.Length - lastDotIndex - 1);
        }

        object IPropertyAdapter.PropertyValue
        {
            get
            {
                return null;
            }

            set
            {
                // Writes are refused once the object is deleted, is being deleted, or IsTRef is
                // set.
                if (m_CoreEventObject.IsDeleted || m_CoreEventObject.IsDeleting || m_CoreEventObject.IsTRef)
                {
                    throw new BlockLogicException("Event object has been deleted. Writing attribute value isn't allowed.");
                }

                m_CoreEventObject.GetCommonService<ICommandProcessor>().ExecuteSetPropertyCommand(this, value, null);
            }
        }

        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            // The attribute set is found by name in the metadata of the object's own context, then
            // opened generically so the attribute can be set by name.
            IAttributeSetInfo attributeSet = m_CoreEventObject.Context.Meta.GetAttributeSet(m_AttributeSet);
            ((IGenericAttributeSet)(object)m_CoreEventObject.GetAttributeSet(attributeSet, (GenericInterfaceMode)1, (GenericAccessMode)1)).SetAttribute(m_AttributeName, value);
            // Every direct write also refreshes LastModified, so timestamp listeners on this event
            // object are notified.
            m_CoreEventObject.GetAttributeSet<IOrganizationBlockEventDataAttributes>().LastModified = DateTimeExtensions.EnhancedUtcNow;
        }

        TypeConverter IPropertyAdapter.TypeConverter
        {
            get
            {
                return null;
            }
        }

        object IPropertyAdapter.TypeEditor
        {
            get
            {
                return null;
            }
        }

        bool IPropertyAdapter.ReadOnly
        {
            get
            {
                return false;
            }
        }

        bool IPropertyAdapter.Browsable
        {
            get
            {
                return false;
            }
        }

        bool IPropertyAdapter.Enable
        {
            get
            {
                return true;
            }
        }

        string IPropertyAdapter.PropertyName
        {
            get
            {
                // Rebuilds the same dotted path that was passed to the constructor.
                return string.Format("{0}.{1}", m_AttributeSet, m_AttributeName);
            }
        }

        object IPropertyAdapter.PropertyOwner
        {
            get
            {
                return m_CoreEventObject;
            }
        }

        Type IPropertyAdapter.PropertyType
        {
            get
            {
                // Resolved from metadata on each call: attribute set by name, then the attribute,
                // then its native data type.
                return m_CoreEventObject.Context.Meta.GetAttributeSet(m_AttributeSet).Attributes[m_AttributeName].DataType.NativeType;
            }
        }

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add
            {
                // Both accessors throw, so callers must not attach handlers to this adapter.
                throw new NotSupportedException();
            }

            remove
            {
                throw new NotSupportedException();
            }
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return null;
        }
    }
}
