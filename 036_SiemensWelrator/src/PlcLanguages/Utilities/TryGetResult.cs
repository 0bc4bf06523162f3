namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Ends a Try... method: hands the found value (or the error) to its out parameter and returns
    /// whether the method succeeded.
    /// </summary>
    public static class TryGetResult
    {
        /// <summary>Sets <paramref name="result"/> to the value found and returns true.</summary>
        public static bool Success<T>(T value, out T result)
        {
            result = value;
            return true;
        }

        /// <summary>Sets <paramref name="result"/> to its default and returns false.</summary>
        public static bool Failure<T>(out T result)
        {
            result = default(T);
            return false;
        }

        /// <summary>Sets <paramref name="result"/> to the error and returns false.</summary>
        public static bool Failure<T>(T error, out T result)
        {
            result = error;
            return false;
        }
    }
}
