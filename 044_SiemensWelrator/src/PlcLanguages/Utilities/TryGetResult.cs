namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// The two ends of a TryGet method: the value found and true, or the type's default and false.
    /// </summary>
    public static class TryGetResult
    {
        public static bool Success<T>(T result, out T value)
        {
            value = result;
            return true;
        }

        public static bool Failure<T>(out T value)
        {
            value = default(T);
            return false;
        }
    }
}
