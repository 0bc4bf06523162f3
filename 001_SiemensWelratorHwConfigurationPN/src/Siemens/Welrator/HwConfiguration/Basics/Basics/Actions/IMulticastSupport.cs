namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public interface IMulticastSupport
    {
        /// <summary>
        /// The handle of the one call of the caller's method for the object within the current multicast, disposed when
        /// the call ends; null when the method already ran for the object in this multicast.
        /// </summary>
        System.IDisposable CreateSingleCallHandle(object caller, ILeanConfigObject configObject, string methodName, IMethodData methodData);
    }
}
