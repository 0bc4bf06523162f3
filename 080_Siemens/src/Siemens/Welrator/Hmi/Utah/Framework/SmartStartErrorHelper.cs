namespace Siemens.Welrator.Hmi.Utah.Framework;

#pragma warning disable CA1863 // Use 'CompositeFormat'
public class SmartStartErrorHelper
{
    /// <summary>
    /// Default constructor.
    /// </summary>
    public SmartStartErrorHelper()
    {
    }

    /// <summary>
    /// Check if it was correct, if we received the exception.
    /// By default we would not want to receive OutOfMemoryExceptions, because we can't solve these.
    /// </summary>
    /// <param name="ex">The exception.</param>
    public static void CheckRethrowGlobalExceptions(Exception ex)
    {
        // throw ex resets the stack trace; the caller only learns the exception type.
        if (ex is OutOfMemoryException)
        {
            // OK, Application really has to terminate.
            throw ex;
        }

        if (ex is StackOverflowException)
        {
            // OK, Application really has to terminate.
            throw ex;
        }
    }
}
