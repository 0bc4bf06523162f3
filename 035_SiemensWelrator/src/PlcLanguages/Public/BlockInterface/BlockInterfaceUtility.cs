namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using System;

    using Automation.ObjectFrame;

    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using PublicUse = Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUseAttribute;

    /// <summary>
    /// helper class for finding the blockInterface and other services
    /// </summary>
    [PublicUse]
    public static class BlockInterfaceUtility
    {
        /// <summary>
        /// the related expando attribute
        /// </summary>
        public const string TagErrorExpandoAttribute = "Siemens.Welrator.IECPL.TagErrorReason";

        /// <summary>
        /// define the 'anchor attribute' as well the net index.
        /// </summary>
        public const int DefaultNetID = 0;

        /// <summary>
        /// name of the business logic that provides the block interface.
        /// </summary>
        public const string BlockInterfaceFactoryDlc = "BlockInterface.Factory";

        /// <summary>
        /// get the blockinterface from a coreobject.
        /// </summary>
        /// <param name="coreObject">the object facade.</param>
        /// <returns>blockinterface.</returns>
        [Obsolete("Please use IIECPLObject.BlockInterface instead to got the ICoreObject free way")]
        public static IBLBlockInterface GetBlockInterface(this ICoreObject coreObject)
        {
            // Delegates to the generic overload, so it returns null for null or TRef objects
            // rather than throwing.
            return coreObject.GetBlockInterface<IBLBlockInterface>();
        }

        /// <summary>
        /// get the blockinterface from a coreobject.
        /// </summary>
        /// <param name="coreObject">the coreObject.</param>
        /// <typeparam name="T">the type of the interface to be returned (usally IBlockInterface).</typeparam>
        /// <returns>the blockInterface</returns>
        public static T GetBlockInterface<T>(this ICoreObject coreObject)
            where T : class
        {
            // Returns null instead of throwing for a null object or a TRef object, so callers must
            // check the result.
            if (coreObject == null || coreObject.IsTRef)
            {
                return null;
            }

            // Direct cast; a coreObject that does not implement IBusinessLogicConnector throws
            // InvalidCastException.
            IBusinessLogicObject bl = ((IBusinessLogicConnector)coreObject).GetBusinessLogic(BlockInterfaceFactoryDlc);
            if (bl == null)
            {
                return null;
            }

            // First try a direct cast, this is a bit more efficient
            T result = bl as T;
            if (result == null)
            {
                // Fallback through the service provider. The cast throws if bl is not an
                // IServiceProvider, and a wrong service type throws InvalidCastException.
                result = (T)((IServiceProvider)bl).GetService(typeof(T));
            }

            return result;
        }
        
        /// <summary>
        /// Obtain a named service from block services.
        /// </summary>
        /// <param name="coreObject">object to obtain block interface from.</param>
        /// <param name="serviceType">name of service type to obtain.</param>
        /// <returns>the service or null.</returns>
        [Obsolete("Please use IIECPLObject.BlockInterface.GetSerivce() instead to got the ICoreObject free way")]
        public static object GetService(ICoreObject coreObject, Type serviceType)
        {
            if (coreObject == null)
            {
                // Unlike GetBlockInterface, a null object throws here, but a TRef object or a
                // missing interface still returns null.
                throw new ArgumentNullException("coreObject");
            }

            IBLBlockInterface blockInterface = coreObject.GetBlockInterface<IBLBlockInterface>();
            if (blockInterface == null)
            {
                return null;
            }

            return blockInterface.GetService(serviceType);
        }

        /// <summary>
        /// Extension method on BlockInterface for getting services.
        /// </summary>
        /// <param name="coreObject">SSBFacade object</param>
        /// <typeparam name="T">
        /// Type of the service provider.
        /// </typeparam>
        /// <returns>
        /// Whatever the service provider returns.
        /// </returns>
        [Obsolete("Please use IIECPLObject.BlockInterface.GetSerivce() instead to got the ICoreObject free way")]
        public static T GetBlockInterfaceService<T>(this ICoreObject coreObject)
            where T : class
        {
            // Cast of the untyped service; null passes through, but a service of another type
            // throws InvalidCastException.
            return (T)BlockInterfaceUtility.GetService(coreObject, typeof(T));
        }
    }
}
