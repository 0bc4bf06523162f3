namespace Siemens.Welrator.Hmi.Utah.Framework
{
    /// <summary>
    /// enum ServiceStartupManagerTypes is used for identifying the service list
    /// </summary>
    internal enum ServiceStartupManagerTypes
    {
        /// <summary>
        /// Global entries come before local ones, and for each scope managers come before snap-ins.
        /// </summary>
        GlobalManagerServices,
        GlobalManagers,
        GlobalSnapInServices,
        GlobalSnapIns,
        LocalManagerServices,
        LocalManagers,
        LocalSnapInServices,
        LocalSnapIns
    }

    /// <summary> 
    /// Allows services to communicate their state change.    
    /// </summary>
    public enum ServiceStates
    {
        /// <summary> 
        /// Service does not seem to have any state
        /// </summary>
        None,
        /// <summary> 
        /// Service has been just attached to the environment 
        /// </summary>
        Attached,
        /// <summary> 
        /// Service processing attaching of all services (is within Service.PostAttach funciton)
        /// </summary>
        PostAttaching,
        /// <summary> 
        /// Service has finished attaching, is fully initialized
        /// </summary>
        PostAttached,
        /// <summary> 
        /// Service is prepared for detaching, detaching will be succeed
        /// </summary>
        PreDetachedTrue,
        /// <summary> 
        /// Service is prepared for detaching, detaching will be not succeed
        /// </summary>
        PreDetachedFalse,
        /// <summary> 
        /// Service has been completelly detached
        /// </summary>
        Detached
    }
}
