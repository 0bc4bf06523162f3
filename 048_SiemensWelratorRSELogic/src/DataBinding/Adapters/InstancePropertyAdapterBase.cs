using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// Adds strict argument checks and keeps the instance data that the base only uses to fetch the
    /// settings proxy.
    /// </summary>
    public abstract class InstancePropertyAdapterBase : SettingsPropertyAdapterBase
    {
        #region Fields

        /// <summary>
        /// Backingfield for property InstanceData.
        /// </summary>
        private IRseInstanceData m_InstanceData;
        
        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the instance data.
        /// </summary>
        protected IRseInstanceData InstanceData
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.m_InstanceData; }
        }

        #endregion Properties

        /// <summary>
        /// Creates a new instance of the adapter based on the given instance data and container. 
        /// Tries to retrieve component <see cref="IRseSettingsProxy"/> for the adapter to work on.
        /// </summary>
        /// <param name="instanceData">Instance data for accessing the setings of RSE and the core objects.</param>
        /// <param name="container">container for which this adapter shall be registered (usually the <see cref="SettingsCareTaker"/> or <see cref="SettingsDirector"/>).</param>
        protected InstancePropertyAdapterBase(IRseInstanceData instanceData, IPropertyContainer container)
            : base(container, instanceData)
        {
            // The base constructor has already run with the null provider by this point; the
            // checks only stop construction from completing.
            if (instanceData == null)
            {
                throw new ArgumentNullException("instanceData");
            }

            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            // A missing settings proxy is reported against instanceData because it is a part of
            // that argument.
            if (instanceData.SettingsProxy == null)
            {
                throw new ArgumentNullException("instanceData");
            }

            // Only stored after all checks pass.
            this.m_InstanceData = instanceData;
        }
    }
}
