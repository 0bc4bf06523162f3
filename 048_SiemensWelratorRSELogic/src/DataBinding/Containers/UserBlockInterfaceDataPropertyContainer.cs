/*
 * Represents one parameter of a user block interface as a property container, identified by an
 * integer within the user block data collection of the instance data. Init may run only once. It
 * stores the parameter data, identifier and instance data, then adds adapters for the argument's
 * mapping, description, name, type and comment, plus enable and network-fault adapters. It also
 * subscribes to CallUserBlockChanged on the settings proxy, so each such change is raised again as
 * an object change. Position swaps are handed to the user block data collection by identifier.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.DataBinding.Containers;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Logic.DataBinding.Adapters;
using System;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Containers
{
    public class UserBlockInterfaceDataPropertyContainer : PropertyContainerBase, IUserBlockInterfaceDataPropertyContainer
    {
        #region members

        private IRseInstanceData m_InstanceData;
        /// <summary>
        /// Identifies this element to ChangePosition on the collection. It has no meaning until
        /// Init sets it.
        /// </summary>
        private int m_Identifier;
        private bool m_InitCalled = false;
        private SingleUserBlockParameterData m_SingleParameterData;

        #endregion

        #region constructors

        internal UserBlockInterfaceDataPropertyContainer()
        {
        }

        #endregion

        #region IUserBlockInterfaceDataPropertyContainer implementation

        public int UserBlockInterfaceDataIdentifier
        {
            get
            {
                return m_Identifier;
            }
        }

        public SingleUserBlockParameterData SingleParameterData
        {
            get
            {
                return m_SingleParameterData;
            }
        }

        /// <summary>
        /// Reads the collection flag on every access, so it follows later changes. Init must have
        /// run first, because m_InstanceData is null until then.
        /// </summary>
        public bool IsPositionChangePossible
        {
            get
            {
                return m_InstanceData.UserBlockDataCollection.ConfigurationForNotExistingBlock;
            }
        }

        public void Init(SingleUserBlockParameterData parameterData, int identifier, IRseInstanceData instanceData)
        {
            if (parameterData == null)
            {
                throw new ArgumentNullException("parameterData");
            }

            if (instanceData == null)
            {
                throw new ArgumentNullException("instanceData");
            }

            if (m_InitCalled)
            {
                throw new System.InvalidOperationException("Allready initalised. Reinit not supported.");
            }

            m_InitCalled = true;
                     
            m_SingleParameterData = parameterData;
            m_InstanceData = instanceData;          
            m_Identifier = identifier;

            Add(new InterfaceArgumentMappingRequiredAdapter(instanceData, this, this));
            Add(new InterfaceArgumentDescriptionAdapter(this, instanceData, this));
            Add(new InterfaceArgumentNameAdapter(this, instanceData, this));
            Add(new InterfaceArgumentTypAdapter(this, this, instanceData));
            Add(new InterfaceArgumentCommentAdapter(this, instanceData, this));
            Add(new EnableRseAdapter(this, instanceData));
            Add(new NetworkFaultsAsMaintenanceAdapter(this, instanceData));

            // Subscribed after the adapters are added. The handler does not check which setting
            // changed and forwards every event.
            instanceData.SettingsProxy.CallUserBlockChanged += new EventHandler<RseSettingChangedEventArgs>(SettingsProxy_CallUserBlockChanged);
        }

        void SettingsProxy_CallUserBlockChanged(object sender, RseSettingChangedEventArgs e)
        {
            OnObjectChanged(e);
        }

        /// <summary>
        /// Changes the position of this element with the given one.
        /// </summary>
        /// <param name="userBlockInterfaceDataIdentifier">The identifier of the element to swap positions with.</param>
        public void ChangeThePositionWith(int userBlockInterfaceDataIdentifier)
        {
            // Passes the other identifier first and this one second, and the collection performs
            // the swap. Like the other members that use m_InstanceData, this requires Init to have
            // run.
            m_InstanceData.UserBlockDataCollection.ChangePosition(userBlockInterfaceDataIdentifier, m_Identifier);
        }

        #endregion

        #region serviceprovider interface
        public object GetService(Type serviceType)
        {
            // Answers both IBrowsable and IPropertyContainer queries with this instance, while the
            // other containers answer only IPropertyContainer. Any other type, or a null type,
            // returns null.
            return (serviceType != null &&
                    (serviceType.Equals(typeof(IBrowsable)) ||
                    serviceType.Equals(typeof(Siemens.Automation.Basics.DataBinding.IPropertyContainer)))
                    ) ? this :
                null;
        }

        #endregion
    }
}
