namespace Siemens.Welrator.PlcLanguages.FingerprintService.Trace
{
    /// <summary>
    /// Interface to add an interceptor
    /// </summary>
    internal interface IInterceptor
    {
        /// <summary>
        /// Create and return an interceptor
        /// </summary>
        /// <param name="instanceToIntercept"></param>
        /// <param name="interceptContext"></param>
        /// <returns></returns>
         T Intercept<T>(T instanceToIntercept, InterceptContextBase interceptContext = null) where T : class;
    }
}
