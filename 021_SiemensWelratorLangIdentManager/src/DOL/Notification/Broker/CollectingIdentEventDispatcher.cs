/*
 * Fires collected ident events only while the owning ident manager has event dispatching switched
 * on. All other dispatching work comes from the base dispatcher. The post-step hooks it overrides
 * for changed idents, merged idents and appended dispatchers are left empty, so adding changes or
 * appending another dispatcher triggers no extra step here.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.Exceptions;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Pairable;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Exceptions;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker
{
    internal class CollectingIdentEventDispatcher : IdentEventDispatcher
    {
        /// <summary>
        /// Hands the subscription handler straight to the base dispatcher; this class keeps no
        /// state of its own.
        /// </summary>
        internal CollectingIdentEventDispatcher(ISubscriptionHandler identManagerEventsInternal)
            : base(identManagerEventsInternal)
        {
        }

        public override void Fire()
        {
            // Reads the dispatching switch through the concrete Workflow.IdentManager type, so the
            // container must return that type or the cast throws InvalidCastException.
            if (((Workflow.IdentManager)m_SubscriptionContainer.GetIdentManager()).EventDispatchingActive)
            {
                // When the switch is off, Fire returns without calling DoFire, so nothing is
                // dispatched by this call.
                DoFire();
            }
        }

        /// <summary>
        /// Not used for CollectingIdentEventDispatcher
        /// </summary>
        protected override void AddChangedIdentPostStep(IIdent ident, IdentChangeTypes identChangeType)
        {
        }

        /// <summary>
        /// Not used for CollectingIdentEventDispatcher
        /// </summary>
        protected override void AddChangedIdentPostStep(IIdent ident, ExtendedIdentChangeTypes identChangeType)
        {
        }

        /// <summary>
        /// Not used for CollectingIdentEventDispatcher
        /// </summary>
        protected override void AddMergedIdentPostStep(IIdent deletedIdent, IIdent targetIdent)
        {
        }

        /// <summary>
        /// Not used for CollectingIdentEventDispatcher
        /// </summary>
        protected override void AppendEventsPostStep(IIdentEventDispatcher dispatcher)
        {
        }
    }
}
