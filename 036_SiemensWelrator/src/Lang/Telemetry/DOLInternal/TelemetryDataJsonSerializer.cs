using Newtonsoft.Json;

namespace Siemens.Welrator.Lang.Telemetry.DOLInternal
{
    /// <summary>
    /// This class provides methods for serializing SPL telemetry objects to json
    /// </summary>
    public static class TelemetryDataJsonSerializer
    {
        /// <summary>
        /// Serializes an object of <typeparamref name="T"/> to a json string. If some property cannot
        /// be serialized (NotImplementedException), then
        /// <see langword="null"/> is returned
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns>json string or <see langword="null"/></returns>
        public static string SerializeObject<T>(T data)
        {
            try
            {
                // Null properties are left out of the JSON, and the error handler marks each
                // serialization error as handled, so a failing member is skipped rather than
                // aborting the whole object.
                var serializerSettings = new JsonSerializerSettings
                                             {
                                                 NullValueHandling = NullValueHandling.Ignore,
                                                 Error = (o, args) =>
                                                             {
                                                                 // disable exception throwing
                                                                 args.ErrorContext.Handled = true;
                                                             }
                                             };
                // Because errors are handled in the settings, a member that throws while being
                // read is usually missing from the output rather than turning the result into
                // null.
                return JsonConvert.SerializeObject(data, serializerSettings);
            }
            catch (JsonException)
            {
                // Any JsonException that still escapes gives null, so callers must handle a null
                // result.
                return null;
            }
        }
    }
}
