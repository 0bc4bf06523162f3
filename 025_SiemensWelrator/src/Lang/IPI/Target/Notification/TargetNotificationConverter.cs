/*
 * Maps meta-level attribute changes onto IpiTargetAttributes values and back again. Each attribute
 * property builds an AttributeDescriptor on demand, with no caching, by looking the attribute up
 * by name in an attribute set from the project meta information. Both conversion methods compare
 * against or return those descriptors. TargetNotification relies on ToIecplObjectAttribute to
 * decide whether an attribute change is recorded: it skips the change on None and keeps every
 * other value.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.IPI.Target.Model;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// Converts to and from ACPL specific attributes.
    /// </summary>
    internal class TargetNotificationConverter
    {
        /// <summary>
        /// Meta Information.
        /// </summary>
        private readonly IMetaInfo m_Meta;

        /// <summary>
        /// Create a TargetNotificationConverter from meta information.
        /// </summary>
        /// <param name="metaInfo">Meta Information of current project.</param>
        public TargetNotificationConverter(IMetaInfo metaInfo)
        {
            m_Meta = metaInfo;
        }

        #region Attribute descriptions

        /// <summary>
        /// AttributeDescriptor for Name.
        /// </summary>
        private AttributeDescriptor Name
        {
            // Name is the only descriptor read from the common ICoreAttributes set; the remaining
            // ones come from the IIpiTargetInstance set, and every string key has to match an
            // attribute name declared in the meta information.
            get { return AttributeDescriptor.Create(GetAttributeSet<ICoreAttributes>().Attributes[ "Name" ]); }
        }

        /// <summary>
        /// AttributeDescriptor for Number.
        /// </summary>
        private AttributeDescriptor Number
        {
            get { return AttributeDescriptor.Create(GetAttributeSet<IIpiTargetInstance>().Attributes[ "Number" ]); }
        }

        /// <summary>
        /// AttributeDescriptor for RId.
        /// </summary>
        private AttributeDescriptor RId
        {
            get { return AttributeDescriptor.Create(GetAttributeSet<IIpiTargetInstance>().Attributes[ "RId" ]); }
        }

        /// <summary>
        /// AttributeDescriptor for InstanceType.
        /// </summary>
        private AttributeDescriptor InstanceType
        {
            get { return AttributeDescriptor.Create(GetAttributeSet<IIpiTargetInstance>().Attributes[ "InstanceType" ]); }
        }

        /// <summary>
        /// AttributeDescriptor for IpiTypeId.
        /// </summary>
        private AttributeDescriptor IpiTypeId
        {
            get { return AttributeDescriptor.Create(GetAttributeSet<IIpiTargetInstance>().Attributes[ "IpiTypeId" ]); }
        }

        /// <summary>
        /// AttributeDescriptor for IpiInstanceId.
        /// </summary>
        private AttributeDescriptor IpiInstanceId
        {
            get { return AttributeDescriptor.Create(GetAttributeSet<IIpiTargetInstance>().Attributes[ "IpiInstanceId" ]); }
        }

        /// <summary>
        /// AttributeDescriptor for InterfaceModified.
        /// </summary>
        private AttributeDescriptor InterfaceModified
        {
            get { return AttributeDescriptor.Create(GetAttributeSet<IIpiTargetInstance>().Attributes[ "InterfaceModified" ]); }
        }

        /// <summary>
        /// AttributeDescriptor for Modified.
        /// </summary>
        private AttributeDescriptor Modified
        {
            get { return AttributeDescriptor.Create(GetAttributeSet<IIpiTargetInstance>().Attributes[ "Modified" ]); }
        }

        #endregion

        /// <summary>
        /// List of Valid TypeIds.
        /// </summary>
        public static IEnumerable<TypeId> ValidTypes
        {
            get
            {
                // Each read returns a new single-element array, and only the target instance type
                // is listed here, not the target type.
                return new[]
                    {
                        IpiTargetInstance.TypeId
                    };
            }
        }

        /// <summary>
        /// Convert an AttributeChange to a IpiTargetAttribute.
        /// </summary>
        /// <param name="attributeChange">Attribute change to convert.</param>
        /// <returns>Returns the IpiTargetAttribute.</returns>
        public IpiTargetAttributes ToIecplObjectAttribute(IAttributeChange attributeChange)
        {
            //Check if an attribute exists.
            if (attributeChange == null)
            {
                // A null change maps to None, which TargetNotification treats as nothing to
                // record.
                return IpiTargetAttributes.None;
            }

            // The change is wrapped in a descriptor and compared against each known descriptor in
            // turn. Every property read queries the meta information again, so a change that
            // matches nothing costs eight attribute-set lookups.
            AttributeDescriptor changedAttributeDescriptor = AttributeDescriptor.Create(attributeChange);
            if (Name.Equals(changedAttributeDescriptor))
            {
                return IpiTargetAttributes.Name;
            }
            else if (Number.Equals(changedAttributeDescriptor))
            {
                return IpiTargetAttributes.Number;
            }
            else if (RId.Equals(changedAttributeDescriptor))
            {
                return IpiTargetAttributes.RId;
            }
            else if (InstanceType.Equals(changedAttributeDescriptor))
            {
                return IpiTargetAttributes.InstanceType;
            }
            else if (IpiTypeId.Equals(changedAttributeDescriptor))
            {
                return IpiTargetAttributes.IpiTypeId;
            }
            else if (IpiInstanceId.Equals(changedAttributeDescriptor))
            {
                return IpiTargetAttributes.IpiInstanceId;
            }
            else if (InterfaceModified.Equals(changedAttributeDescriptor))
            {
                return IpiTargetAttributes.InterfaceModified;
            }
            else if (Modified.Equals(changedAttributeDescriptor))
            {
                return IpiTargetAttributes.Modified;
            }
            
            // A change that matches none of the descriptors above yields Any rather than None, so
            // it is still recorded. One example is a change to the Comment attribute of
            // ICoreAttributes, which has no descriptor in this class.
            return IpiTargetAttributes.Any;
        }

        /// <summary>
        /// Convert an IpiTargetAttribute to an AttributeDescriptor.
        /// </summary>
        /// <param name="ipiTargetAttribute">IpiTargetAttribute.</param>
        /// <returns>Returns the Attributedescriptor.</returns>
        public AttributeDescriptor ToAttributeDescriptor(IpiTargetAttributes ipiTargetAttribute)
        {
            switch (ipiTargetAttribute)
            {
                case IpiTargetAttributes.None:
                    // None stands for the absence of an attribute and has no descriptor, so asking
                    // for one is treated as a caller error.
                    throw new InvalidOperationException("a meaningful IpiTargetAttributes has to be provided.");
                case IpiTargetAttributes.Name:
                    return Name;
                case IpiTargetAttributes.Number:
                    return Number;
                case IpiTargetAttributes.RId:
                    return RId;
                case IpiTargetAttributes.InstanceType:
                    return InstanceType;
                case IpiTargetAttributes.IpiTypeId:
                    return IpiTypeId;
                case IpiTargetAttributes.IpiInstanceId:
                    return IpiInstanceId;
                case IpiTargetAttributes.InterfaceModified:
                    return InterfaceModified;
                case IpiTargetAttributes.Modified:
                    return Modified;
                case IpiTargetAttributes.Any:
                    // Any maps to the wildcard descriptor, the counterpart of the Any result that
                    // ToIecplObjectAttribute produces for unmatched changes.
                    return AttributeDescriptor.AnyOfAny;
                default:
                    // Values that are not among the enum members handled above end up in this
                    // branch.
                    throw new ArgumentOutOfRangeException("ipiTargetAttribute", ipiTargetAttribute, null);
            }
        }

        /// <summary>
        /// Gets the attribute set information from the type.
        /// </summary>
        /// <typeparam name="T">Interface-Type.</typeparam>
        /// <returns>AttributeSet.</returns>
        private IAttributeSetInfo GetAttributeSet<T>()
        {
            // The attribute set is looked up by the full name of the type argument, so T has to be
            // an interface registered in the meta information under exactly that name.
            return m_Meta.GetAttributeSet(typeof(T).FullName);
        }
    }
}
