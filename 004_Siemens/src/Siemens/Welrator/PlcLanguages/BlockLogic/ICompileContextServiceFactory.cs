namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Service to provide instances of services to <see cref="ICompileContext"/>.
    /// </summary>
    public interface ICompileContextServiceFactory
    {
        /// <summary>
        /// Creates instance of array element number information service.
        /// </summary>
        /// <returns>Instance of array element number information service.</returns>
        IArrayElementNumberInfoService CreateArrayElementNumberInfoService();

    }//end interface
}
