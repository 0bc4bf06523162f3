namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess
{
    /// <summary>
    /// Defines the contract for the factory object
    /// used for creating <see cref="IOMSCommunicationRole" />-objects.
    /// </summary>
    /// <typeparam name="T">Role type.</typeparam>
    internal interface IRoleFactory<T>
    {
        /// <summary>
        /// Creates and returns a Role.
        /// </summary>
        T CreateRole();
    }
}
