/*
 * Builds the Openness user objects of an OPC UA submodule: a factory bound to the submodule, and a
 * UserContainer initialized with the submodule, that factory and an adapter that reads and writes
 * the submodule's user blob attribute.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Openness
{
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;

    /// <summary>
    /// The user management objects of an OPC UA submodule for the engineering interface (Openness):
    /// its users are kept in the submodule's "OpcUaUserContainer" attribute.
    /// </summary>
    internal class OpcUaUserManagementFacade : IOpcUaUserManagementFacade
    {
        /// <summary>
        /// The adapter's reads and writes both use this one name, which is also its PropertyName.
        /// </summary>
        private const string c_UserContainerAttribute = "OpcUaUserContainer";

        public IOpcUaUserFactory GetOpennessOpcUaUserFactory(IConfigBase opcUaSubmodule)
        {
            return new OpennessOpcUaUserFactory(opcUaSubmodule);
        }

        public IUserContainer GetUserContainer(IConfigBase opcUaSubmodule, IOpcUaUserFactory opcUaUserFactory)
        {
            // Each call makes a new container and adapter, so two calls give two containers over
            // the same attribute.
            IUserContainer userContainer = new UserContainer();
            userContainer.InitializeContainer(opcUaSubmodule, new UserContainerAttributeAdapter(opcUaSubmodule), opcUaUserFactory);
            return userContainer;
        }

        /// <summary>The adapter of the submodule's user container attribute (the users as a blob).</summary>
        private sealed class UserContainerAttributeAdapter : PropertyAdapterBase
        {
            private readonly IConfigBase m_OpcUaSubmodule;

            /// <summary>
            /// The base gets the submodule's core object and CoreBlob as the value type;
            /// PropertyName is set here so the adapter is known by the attribute's name.
            /// </summary>
            internal UserContainerAttributeAdapter(IConfigBase opcUaSubmodule)
                : base(null, opcUaSubmodule?.CoreObject, typeof(CoreBlob), true)
            {
                m_OpcUaSubmodule = opcUaSubmodule;
                PropertyName = c_UserContainerAttribute;
            }

            public override object PropertyValue
            {
                // Reads the attribute as a CoreBlob, with a new AttributeAccessCode on each read.
                get => m_OpcUaSubmodule.AttributeAccess.GetAnyAttribute<CoreBlob>(c_UserContainerAttribute, new AttributeAccessCode(), null);
                set
                {
                    // Because of the as cast, a value that is not a CoreBlob is written as null.
                    m_OpcUaSubmodule.AttributeAccess.SetAnyAttribute(c_UserContainerAttribute, value as CoreBlob);
                    // The event is raised after the write, so handlers see the new value.
                    OnPropertyChanged(new PropertyAdapterUpdateEventArgs(PropertyChangedReason.ValueChanged, true, false));
                }
            }
        }
    }
}
