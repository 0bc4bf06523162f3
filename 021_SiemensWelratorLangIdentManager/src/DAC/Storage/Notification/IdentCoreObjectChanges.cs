/*
 * Holds the attribute and link changes reported for one ident core object; instances are created
 * only through Create, and ContainsChanges tells whether either list has entries.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification
{
    using System.Collections.Generic;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.ObjectFrame.Notification;

    internal class IdentCoreObjectChanges
    {
        private IdentCoreObjectChanges()
        {
        }

        public static IdentCoreObjectChanges Create(IEnumerable<IAttributeChange> changedAttributes, IEnumerable<ILinkChange> changedLinks)
        {
            return new IdentCoreObjectChanges { ChangedAttributes = changedAttributes, ChangedLinks = changedLinks };
        }

        public IEnumerable<IAttributeChange> ChangedAttributes { get; private set; }
        public IEnumerable<ILinkChange> ChangedLinks { get; private set; }

        /// <summary>
        /// A null list counts the same as an empty one, so either argument to Create may be null.
        /// </summary>
        public bool ContainsChanges()
        {
            return !ChangedAttributes.IsNullOrEmpty() || !ChangedLinks.IsNullOrEmpty();
        }
    }
}
