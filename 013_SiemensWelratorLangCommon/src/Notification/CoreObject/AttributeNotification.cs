/*
 * Copies the attribute set info, attribute info and attribute name out of an IAttributeChange into
 * an immutable IAttributeNotification, which CoreObjectMetaNotification builds for each matching
 * attribute change.
 */
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Common.Notification.CoreObject
{
    internal class AttributeNotification : IAttributeNotification
    {
        /// <summary>
        /// Private, so instances come only from Create. The three values are stored as given, with
        /// no null checks.
        /// </summary>
        private AttributeNotification(IAttributeSetInfo attributeSetInfo,
                                IAttributeInfo attributeInfo,
                                string attributeName)
        {
            this.AttributeSetInfo = attributeSetInfo;
            this.AttributeInfo = attributeInfo;
            this.AttributeName = attributeName;
        }

        public IAttributeSetInfo AttributeSetInfo { get; }
        public IAttributeInfo AttributeInfo { get; }
        public string AttributeName { get; }

        /// <summary>
        /// Reads attributeChange directly, so a null argument throws NullReferenceException rather
        /// than ArgumentNullException.
        /// </summary>
        public static AttributeNotification Create(IAttributeChange attributeChange)
        {
            return new AttributeNotification(attributeChange.AttributeSetInfo,
                                             attributeChange.AttributeInfo,
                                             attributeChange.AttributeName);
        }
    }
}
