namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// Represents the object, which is returned, when the result is available.
    /// </summary>
    internal struct InvocationResult<TResult>
    {
        /// <summary>
        /// True, if a service action is invoked.
        /// </summary>
        public bool IsInvoked { get; }

        /// <summary>
        /// This is required when the result of the service action is available.
        /// </summary>
        public TResult FuncResult { get; }

        /// <summary>
        /// Initializes an instance of <see cref="InvocationResult{TResult}"/>.
        /// </summary>
        /// <param name="isInvoked">
        /// Flag, which is used to know whether a service action is invoked or not.
        /// </param>
        /// <param name="result">
        /// This is set when the result of a service action is available.
        /// </param>
        public InvocationResult(bool isInvoked, TResult result)
        {
            this.IsInvoked = isInvoked;
            this.FuncResult = result;
        }

        /// <summary>
        /// Gets an invalid invocation result.
        /// </summary>
        public static InvocationResult<TResult> NotInvoked
        {
            get
            {
                // FuncResult is default(TResult) here, which is null for reference types, so check
                // IsInvoked before reading it. default(InvocationResult<TResult>) equals this
                // value.
                return new InvocationResult<TResult>(false, default(TResult));
            }
        }
    }
}
