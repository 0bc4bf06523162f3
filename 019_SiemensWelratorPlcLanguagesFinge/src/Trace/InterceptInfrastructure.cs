/*
 * Routes instances through an optional interceptor held in a static field; with none set,
 * telemetry reports disabled and instances pass through unchanged, as they also do when the
 * interceptor returns null.
 */
namespace Siemens.Welrator.PlcLanguages.FingerprintService.Trace
{
    static class InterceptInfrastructure
    {
        internal static IInterceptor s_Interceptor;

        public static bool TelemetryEnabled => s_Interceptor != null;

        public static T InterceptInstance<T>(T instanceToIntercept, InterceptContextBase contextObject = null)
            where T : class
        {
            return s_Interceptor?.Intercept(instanceToIntercept, contextObject) ?? instanceToIntercept;
        }
    }
}
