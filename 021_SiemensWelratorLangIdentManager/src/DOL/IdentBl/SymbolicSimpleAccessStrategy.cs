using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Represents tag lookup result. Used when looking up for tag in structured tag tables.
    /// </summary>
    internal struct StructuredTagLookUpResult
    {
        /// <summary>
        /// Found tag
        /// </summary>
        internal IImTag Tag { get; set; }

        /// <summary>
        /// Lookup result returned by <see cref="IBlockInterfaceManager.Lookup"/>
        /// </summary>
        internal AccessResult? BlockInterfaceLookUpResult { get; set; }
    }

    internal class SymbolicSimpleAccessStrategy : ISimpleAccessStrategy
    {
        /// <summary>
        /// fields
        /// </summary>
        protected SimpleAccess m_SimpleAccess;

        /// <summary>
        /// Holds whatever Init stored; it is null until Init has been called, so AdaptAddress needs
        /// Init first.
        /// </summary>
        protected SimpleAccess TheIdent
        {
            get { return m_SimpleAccess; }
        }

        /// <summary>
        /// Initializes access strategy.
        /// </summary>
        /// <param name="simpleAccess">the access</param>
        /// <exception cref="ArgumentNullException">simpleAccess is null</exception>
        public void Init(SimpleAccess simpleAccess)
        {
            // Checked here so that TheIdent, used by AdaptAddress, is never set to null through
            // Init.
            if (simpleAccess == null)
            {
                throw new ArgumentNullException("simpleAccess");
            }
            m_SimpleAccess = simpleAccess;
        }

        public virtual bool LinkToTagCanBeAdded(ICoreObject tagCoreObject)
        {
            // Links to tags are always permitted by this strategy, whatever the tag object.
            return true;
        }

        public virtual bool LinkToTagCanBeAdded(IdentStates tagState)
        {
            return true;
        }

        public virtual IdentChangeTypes ValidateTagLink(IImTag blTag)
        {
            // Zero means no change flags set; this strategy never reports a change to the tag
            // link.
            IdentChangeTypes changes = 0;
            return changes;
        }

        [SuppressMessage("Microsoft.Style", "IDE0060:Remove unused parameter", Justification = "5190446 - Assessment to regulary remove these unused parameters")]
        public virtual IdentChangeTypes ValidateTagLink(IImTag blTag, IList<NotificationChangeTypes> changes, bool addressChanged, bool tryToFindTag)
        {
            // All arguments are ignored, so the result is the same zero set of flags whatever
            // changes or flags are passed in.
            IdentChangeTypes identChanges = 0;
            return identChanges;
        }

        /// <summary>
        /// Updates the link to the tag after modification or if address has changed.
        /// </summary>
        /// <param name="eventDispatcher">optional parameter, lockable</param>
        /// <returns>a result telling whether the link has been modified</returns>
        public virtual LinkTagResult RelinkToTag(IIdentEventDispatcher eventDispatcher)
        {
            // This strategy never relinks: GotNewLink is always false and no merged identifier
            // reference is reported.
            return new LinkTagResult { GotNewLink = false, MergedIdentRefId = 0 };
        }


        #region overrides
        /// <summary>
        /// updated address of ident
        /// </summary>
        /// <param name="blTag"> the tag</param>
        public virtual void AdaptAddress(IImTag blTag)
        {
            // The tag's current address is copied onto the identifier; blTag must not be null,
            // since its Address is read before anything else.
            TheIdent.SetAddress(blTag.Address);
            // OR-ing keeps any change flags already set on the identifier; only AddressChanged is
            // added, nothing is cleared.
            TheIdent.ChangeTypes |= IdentChangeTypes.AddressChanged;
        }
        #endregion
    }
}
