namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Openness
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;

    /// <summary>
    /// Gives the engineering interface (Openness) the user management objects of an OPC UA
    /// submodule: the factory of its users and the container that holds them.
    /// </summary>
    internal interface IOpcUaUserManagementFacade
    {
        IOpcUaUserFactory GetOpennessOpcUaUserFactory(IConfigBase opcUaSubmodule);

        /// <summary>The container of the submodule's users, loaded from the submodule and written back to it on each change.</summary>
        IUserContainer GetUserContainer(IConfigBase opcUaSubmodule, IOpcUaUserFactory opcUaUserFactory);
    }
}
