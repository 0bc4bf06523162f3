using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Encapsulates the methods needed to execute cross layer callbacks.
    /// </summary>
    public interface IBlToViewIntermediary
    {
        /// <summary>
        /// Registers a delegate.
        /// </summary>
        /// <param name="callback">
        /// The delegate.
        /// </param>
        void RegisterCallback(BlToViewDelegate callback);

        /// <summary>
        /// Resets the callback.
        /// </summary>
        void UnRegisterCallback();
        
        /// <summary>
        /// Invokes the provided delegate. If no delegate exists null is returned.
        /// Otherwise the result of the call is returned.
        /// </summary>
        /// <param name="d">
        /// The delegate to invoke.
        /// </param>
        /// <param name="args">
        /// The arguments the delegate expects.
        /// </param>
        /// <returns>
        /// The result of delegate call. A delegate can not return a value of null, in this case the
        /// method returns <code>new Null()</code> to indicate that a value was returned.
        /// </returns>
        object CallViewCtxCallback(Delegate d, object[] args);

        /// <summary>
        /// Returns whether a valid callback is registered.
        /// </summary>
        /// <returns>
        /// true: if callback is registered and alive;
        /// false: if no callback is registered or callback was collected by GC.
        /// </returns>
        bool HasValidCallback();
    }
}
