/*
 * Builds a converter derived from IecplObjectBaseConverterExternal and configures it from a set of
 * IecplObjectChangeTypes flags. Create turns those flags into the notifyCreation and
 * notifyDeletion switches and the subscribed properties. It also adds relation descriptors for
 * block comment and title text, then hands everything to the base class together with the handler.
 * At run time the overrides map each core object to its IIECPLObject before delegating property
 * and link changes to the base helpers. Creation and deletion events for TRef objects are dropped.
 */
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class IecplObjectNotificationConverterExternal : IecplObjectBaseConverterExternal
    {
        /// <summary>
        /// Kept for ToString, which reports the flags the converter was built from.
        /// </summary>
        private readonly IecplObjectChangeTypes m_ChangeTypes;

        /// <summary>
        /// Private so that instances are only built through Create, which derives every base
        /// argument from the flags.
        /// </summary>
        private IecplObjectNotificationConverterExternal(bool notifyCreation, bool notifyDeletion,
          IDictionary<int, RelationDescriptor> relationDescriptors,
          IDictionary<int, IList<string>> subscriptionProperties,
          IecplObjectAttributeSetConverter attributeSetConverter,
          IecplObjectNotificationHandler notificationHandler,
          IecplObjectChangeTypes changeTypes) :

          base(notifyCreation, notifyDeletion,
            relationDescriptors, subscriptionProperties, attributeSetConverter, notificationHandler)
        {
            m_ChangeTypes = changeTypes;
        }

        public static IecplObjectNotificationConverterExternal Create(IecplObjectAttributeSetConverter
          converter, IecplObjectChangeTypes changeTypes, IecplObjectNotificationHandler notificationHandler)
        {
            var relationDescriptors = new Dictionary<int, RelationDescriptor>();
            // Block comment changes are observed on the relation whose id is
            // GeneralBlockSourceData.BlockComment, through a CoreTextConverterExternal bound to
            // that same id.
            if ((changeTypes & IecplObjectChangeTypes.BlockCommentChanged) != 0)
            {
                var textConverter = new CoreTextConverterExternal(converter, notificationHandler, (int)GeneralBlockSourceData.BlockComment);
                var relDesc = new RelationDescriptor((int)GeneralBlockSourceData.BlockComment,
                    false, true, true, false, textConverter, null, 0);
                relationDescriptors.Add(relDesc.ObservedRelation, relDesc);
            }
            if ((changeTypes & IecplObjectChangeTypes.TitleChanged) != 0)
            {
                // Title changes are observed on the comment relation id supplied by the attribute
                // set converter, through their own text converter.
                var textConverter = new CoreTextConverterExternal(converter, notificationHandler, converter.CoreAttributesCommentRelationId);
                var relDesc = new RelationDescriptor(converter.CoreAttributesCommentRelationId,
                    false, true, true, false, textConverter, null, 0);
                relationDescriptors.Add(relDesc.ObservedRelation, relDesc);
            }

            // The Created and Deleted bits become the first two arguments. For example, the flags
            // Created | TitleChanged give notifyCreation true, notifyDeletion false and a single
            // relation descriptor.
            return new IecplObjectNotificationConverterExternal((changeTypes & IecplObjectChangeTypes.Created) != 0,
                (changeTypes & IecplObjectChangeTypes.Deleted) != 0, relationDescriptors,
                converter.ConvertToProperties(changeTypes), converter, notificationHandler, changeTypes);
        }

        public override string ToString()
        {
            return $"{GetType().Name} ChangeTypes: {m_ChangeTypes}";
        }

        public override void ProcessLinkChange(IecplObjectChanges
          iecplObjectChanges, ICoreObject
          changedObject, ILinkChange linkChange)
        {
            // Link changes on core objects with no IIECPLObject are dropped without recording
            // anything.
            var iecplObject = IecplConverter.GetIecplObject(changedObject);
            if (iecplObject == null)
            {
                return;
            }
            ProcessIecplLinkChange(iecplObjectChanges, iecplObject, linkChange);
        }

        public override void ProcessPropertyChange(IecplObjectChanges
          iecplObjectChanges, ICoreObject
          changedObject, ISafeAttributeChange attributeChange)
        {
            // The same mapping applies to property changes: without an IIECPLObject, nothing
            // reaches the base helper.
            var iecplObject = IecplConverter.GetIecplObject(changedObject);
            if (iecplObject == null)
            {
                return;
            }
            ProcessIecplPropertyChange(iecplObjectChanges, iecplObject, attributeChange);
        }


        #region Overrides of ConverterExternalBase

        public override void ProcessCreation(IecplObjectChanges iecplObjectChanges, ICoreObject
          iecplObject)
        {
            // TRef objects return early, so neither their creation nor their deletion reaches the
            // base class.
            if (iecplObject.IsTRef)
            {
                return;
            }
            base.ProcessCreation(iecplObjectChanges, iecplObject);
        }

        public override void ProcessDeletion(IecplObjectChanges iecplObjectChanges, ICoreObject
          iecplObject)
        {
            if (iecplObject.IsTRef)
            {
                return;
            }
            base.ProcessDeletion(iecplObjectChanges, iecplObject);
        }
        #endregion
    }
}
