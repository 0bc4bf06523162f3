/*
 * Invalidates the version control interface fingerprint of code blocks, system data types,
 * function block templates and general block sources when any of six observed properties changes.
 * Startup subscribes OnObjectChanged through the IECPL object notification service, using a
 * descriptor that lists those properties. Shutdown closes every open subscription. The handler
 * filters each changed object's property changes against m_ObservedAttributes before touching its
 * fingerprint container.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation
{
    /// <summary>
    /// Invalidates the version control interface fingerprint.
    /// </summary>
    internal sealed class VCIFingerprintInvalidator : IFingerprintInvalidator
    {
        /// <summary>
        /// A null notification service throws ArgumentNullException here.
        /// </summary>
        internal VCIFingerprintInvalidator(IIecplObjectNotificationService iecplObjectNotificationService)
        {
            m_IecplNotificationService = iecplObjectNotificationService ?? throw new ArgumentNullException(nameof(iecplObjectNotificationService), "The parameter must not be NULL!");
            // This list must name the same properties that CreateCompleteDescriptor adds; a
            // property added only to the descriptor would be delivered but never pass
            // IsRelevantAttributeChange.
            m_ObservedAttributes = new IPropertyDescription[] {
                                                                    (IPropertyDescription)IecplProperty.Name,
                                                                    (IPropertyDescription)IecplProperty.LoadRelevantModified,
                                                                    (IPropertyDescription)IecplProperty.Language,
                                                                    (IPropertyDescription)IecplProperty.Address,
                                                                    (IPropertyDescription)IecplProperty.AutoNumber,
                                                                    (IPropertyDescription)IecplProperty.OnlySymbolicAccess
            };
        }

        void IFingerprintInvalidator.Startup()
        {
            this.InitializeFromNotificationService();
        }
        void IFingerprintInvalidator.Shutdown()
        {
            this.Unsubscribe();
        }

        private void InitializeFromNotificationService()
        {
            // Closing earlier subscriptions first keeps repeated Startup calls from leaving
            // several handlers active.
            this.Unsubscribe();

            if (m_IecplNotificationService != null)
            {
                INotificationDescriptor _descriptor = this.CreateCompleteDescriptor(NotificationType.Model);
                m_ObjectSubscribtions.Add(m_IecplNotificationService.Subscribe(_descriptor, TypeIDsToSubscribeTo, this.OnObjectChanged));
            }
        }

        private static TypeId[] TypeIDsToSubscribeTo
        {
            get
            {
                // Builds a new array on every read.
                return new TypeId[] { CodeBlockData.TypeId, SystemDatatypeData.TypeId, FunctionBlockTemplateData.TypeId, GeneralBlockSourceData.TypeId };
            }
        }

        private void Unsubscribe()
        {
            // Closed subscriptions are removed from the list, so a later Unsubscribe does not
            // close them again.
            foreach (ISubscription subscription in m_ObjectSubscribtions)
            {
                subscription.Close();
            }
            m_ObjectSubscribtions.Clear();
        }

        /// <summary>
        /// Each changed object is checked on its own, so one notification can invalidate several
        /// objects.
        /// </summary>
        private void OnObjectChanged(IObjectChanges<IIECPLObject> obj)
        {
            foreach (IObjectChange<IIECPLObject> objectChange in obj.GetObjectChanges())
            {
                IIECPLObject changedObject = objectChange.ChangedObject;

                // #SIM-16255 limit invalidation to changes in VCI-Related Attributes
                if (this.IsRelevantAttributeChange(obj.GetChangedProperties(changedObject)))
                {
                    // Objects without a core object or a fingerprint container are skipped.
                    changedObject.CoreObject?.GetService<IFingerprintContainer>()?.InvalidateFingerprint(m_FingerprintToInvalidate);
                }
            }
        }

        private bool IsRelevantAttributeChange(IEnumerable<IObjectPropertyChange<IIECPLObject>> allAttributeChanges)
        {
            foreach (IObjectPropertyChange<IIECPLObject> attributeChange in allAttributeChanges)
            {
                // Compares by PropertyId only; for example, a Name change returns true, while a
                // change to any property outside the six is ignored.
                int attributeID = attributeChange.ChangedProperty.PropertyId;
                if (m_ObservedAttributes.Any(attr => attr.PropertyId == attributeID))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Describes which property changes the notifications should carry, and must stay in step
        /// with m_ObservedAttributes.
        /// </summary>
        private INotificationDescriptor CreateCompleteDescriptor(NotificationType type)
        {
            return m_IecplNotificationService.Create(type)
                                             .AddProperty(IecplProperty.Name)
                                             .AddProperty(IecplProperty.LoadRelevantModified)
                                             .AddProperty(IecplProperty.Language)
                                             .AddProperty(IecplProperty.Address)
                                             .AddProperty(IecplProperty.AutoNumber)
                                             .AddProperty(IecplProperty.OnlySymbolicAccess);
        }

        private readonly IPropertyDescription[] m_ObservedAttributes;

        private readonly FingerprintId m_FingerprintToInvalidate = FingerprintId.VersionControlInterface;
        /// <summary>
        /// Open subscriptions; filled in InitializeFromNotificationService and emptied by
        /// Unsubscribe.
        /// </summary>
        private readonly List<ISubscription> m_ObjectSubscribtions = new List<ISubscription>();
        private readonly IIecplObjectNotificationService m_IecplNotificationService;
    }
}
