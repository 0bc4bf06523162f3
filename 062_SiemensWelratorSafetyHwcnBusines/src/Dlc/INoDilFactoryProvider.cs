namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Dlc
{
    /// <summary>
    /// Provider class for NoDIl factories.
    /// </summary>
    internal interface INoDilFactoryProvider
    {
        /// <summary>
        /// Gets the factory instance for specified type.
        /// </summary>
        /// <typeparam name="T">The type of factory instance</typeparam>
        /// <returns>A concrete factory instance</returns>
        T GetFactory<T>()
            where T : class, INoDilFactoryBase;
    }
}
