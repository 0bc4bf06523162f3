namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// Represents the object, which is returned to know if an action is invoked or not.
    /// </summary>
    internal struct InvocationResult
    {
        /// <summary>
        /// True, if the action is invoked else false.
        /// </summary>
        public bool IsInvoked { get; }

        /// <summary>
        /// Initializes an instance of <see cref="InvocationResult"/>.
        /// </summary>
        /// <param name="isInvoked">
        /// tell the action is invoked or not.
        /// </param>
        public InvocationResult(bool isInvoked)
        {
            this.IsInvoked = isInvoked;
        }

        /// <summary>
        /// Implicit conversion for knowing if an action is invoked or not.
        /// </summary>
        public static implicit operator bool(InvocationResult result)
        {
            // Lets callers test the result directly in a condition. default(InvocationResult)
            // converts to false.
            return result.IsInvoked;
        }
    }
}
