/*
 * Holds a DLC storage's behavior and doubles as the fluent options object that Register returns to
 * the caller.
 */
using System;

namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
    internal class DlcStorageSetup : IDlcRegistrationOptions, IDlcStorageSetup
    {
        /// <summary>
        /// Constructor initializing <see cref="IDlcStorageSetup.DlcStorageBehavior"/>
        /// </summary>
        /// <param name="dlcStorageBehavior">Initialization value for <see cref="IDlcStorageSetup"/>
        /// </param>
        internal DlcStorageSetup(IDlcStorageBehavior dlcStorageBehavior)
        {
            if (dlcStorageBehavior == null)
            {
                throw new ArgumentNullException(nameof(dlcStorageBehavior));
            }

            // The reference is kept as given, so one behavior object can be shared by several
            // storages, and a change through it is seen by all of them.
            DlcStorageBehavior = dlcStorageBehavior;
        }

        #region IDlcStorageSetup
        /// <inheritdoc cref="IDlcStorageSetup.DlcStorageBehavior"/>
        public IDlcStorageBehavior DlcStorageBehavior { get; }
        #endregion IDlcStorageSetup

        #region IEventRisingComponent
        /// <inheritdoc cref="IEventRisingComponent.ParametersChangedEvent"/>
        public event EventHandler ParametersChangedEvent;

        #region HelperMethods
        private void InvokeParametersChangedEvent()
        {
            ParametersChangedEvent?.Invoke(this, EventArgs.Empty);
        }
        #endregion HelperMethods

        #endregion IEventRisingComponent

        #region IDlcRegistrationOptions
        /// <inheritdoc cref="IDlcRegistrationOptions.AllowServiceNotPresent"/>
        public IDlcRegistrationOptions AllowServiceNotPresent()
        {
            // Sets the flag on the shared behavior, raises ParametersChangedEvent so a subscribed
            // DlcStorage drops its cached DLC, and returns itself for chaining; the flag is only
            // ever set to true here.
            DlcStorageBehavior.ServiceNotPresentAllowed = true;
            InvokeParametersChangedEvent();
            return this;
        }

        #endregion IDlcRegistrationOptions
    }
}
