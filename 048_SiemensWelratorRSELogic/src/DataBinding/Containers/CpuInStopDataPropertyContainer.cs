/*
 * Exposes the data-binding properties for one CPU-in-stop error source. Init may be called only
 * once. It creates a title adapter from the resource id and picks one of four stop-setting
 * adapters by that same id, which it wraps in CpuInStopWrapperAdapter. Enable and network-fault
 * adapters are added for every id, and GetService answers only IPropertyContainer queries with
 * this instance.
 */
using System;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.DataBinding.Containers;
using Siemens.Welrator.Rse.Logic.DataBinding.Adapters;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Containers
{
    public class CpuInStopDataPropertyContainer : PropertyContainerBase, ICpuInStopDataPropertyContainer
    {
        #region private constants

        /// <summary>
        /// The switch in Init compares against these exact strings. Their values match the ids in
        /// CpuInStopDataPropertyCollection, even though the constant names here leave out
        /// "Handler".
        /// </summary>
        private const String c_CpuInStopForChannelErrorResourceId = "CpuInStopForChannelErrorTitle";
        private const String c_CpuInStopForComponentErrorResourceId = "CpuInStopForComponentErrorHandlerTitle";
        private const String c_CpuInStopForSubComponentErrorResourceId = "CpuInStopForSubComponentErrorHandlerTitle";
        private const String c_CpuInStopForRackErrorResourceId = "CpuInStopForRackErrorHandlerTitle";

        #endregion

        #region private members
        /// <summary>
        /// Set before any adapter is created, so a failure later in Init still blocks a retry.
        /// </summary>
        private bool m_InitCalled = false;

        #endregion

        #region constructors

        internal CpuInStopDataPropertyContainer()
        { 
        }

        #endregion

        #region ICpuInStopDataPropertyContainer implementation

        /// <summary>
        /// Inits the instance data.
        /// </summary>
        /// <param name="instanceData">The instance data.</param>
        /// <param name="errorClassPropertyNameResourceId">The error class property name resource id.</param>
        public void Init(IRseInstanceData instanceData, string errorClassPropertyNameResourceId)
        {
            if (instanceData == null)
            {
                throw new ArgumentNullException("instanceData");
            }

            if (errorClassPropertyNameResourceId == null)
            {
                throw new ArgumentNullException("errorClassPropertyNameResourceId");
            }

            // Only null and empty ids are rejected. An unknown non-empty id passes and falls to
            // the default branch of the switch.
            if (errorClassPropertyNameResourceId.Length == 0)
            {
                throw new RseException("No valid resource id given.");
            }

            if (m_InitCalled)
            {
                throw new System.InvalidOperationException("Allready initalised. Reinit not supported.");
            }

            m_InitCalled = true;

            // Created before the switch, so every known id shares this title adapter. The default
            // branch throws it away.
            Siemens.Automation.Basics.DataBinding.IPropertyAdapter titleAdapter = new CpuInStopTitleAdapter(errorClassPropertyNameResourceId, this, instanceData);

            SettingsPropertyAdapterBase settingsAdapter;
            switch (errorClassPropertyNameResourceId)
            {
                case c_CpuInStopForChannelErrorResourceId:
                    settingsAdapter = new CpuInStopByChannelErrorAdapter(this, instanceData);
                    break;
                case c_CpuInStopForComponentErrorResourceId:
                    settingsAdapter = new CpuInStopByComponentErrorAdapter(this, instanceData);
                    break;
                case c_CpuInStopForRackErrorResourceId:
                    settingsAdapter = new CpuInStopByRackErrorAdapter(this, instanceData);
                    break;
                case c_CpuInStopForSubComponentErrorResourceId:
                    settingsAdapter = new CpuInStopBySubComponentErrorAdapter(this, instanceData);
                    break;
                // For an unknown id both adapters are set to null, so neither a title nor a stop
                // setting is exposed.
                default:
                    settingsAdapter = null;
                    titleAdapter = null;
                    break;
            }

            if (titleAdapter != null && settingsAdapter != null)
            {
                Add(titleAdapter);
                // Only the wrapper is added to the container, not the settings adapter itself.
                Add(new CpuInStopWrapperAdapter(settingsAdapter));
            }
            // Added for every id, whether known or not.
            Add(new EnableRseAdapter(this, instanceData));
            Add(new NetworkFaultsAsMaintenanceAdapter(this, instanceData));
        }

        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">An other instance.</param>
        /// <returns>
        /// A value indicating whether both instances are equal. Is dedicated for selection part support.
        /// </returns>
        public bool Equals(ICpuInStopDataPropertyContainer other)
        {
            return base.Equals(other);
        }

        #endregion

        #region IServiceProvider implementation

        /// <summary>
        /// Returns this only for the exact IPropertyContainer type. A null type or any other type
        /// returns null.
        /// </summary>
        public Object GetService(Type serviceType)
        {
            return (serviceType != null && serviceType.Equals(typeof(Siemens.Automation.Basics.DataBinding.IPropertyContainer))) ? this : null;
        }
        #endregion
    }
}
