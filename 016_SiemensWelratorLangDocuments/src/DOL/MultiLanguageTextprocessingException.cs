/*
 * Defines an exception for failures in multi-language text processing that can carry a category
 * alongside the message and an optional inner exception. Callers can branch on ExceptionType
 * instead of parsing message text.
 */
namespace Siemens.Welrator.Lang.Documents.DOL
{
    public class MultiLanguageTextProcessingException : System.Exception
    {
        /// <summary>
        /// Read-only after construction, so the category cannot be changed later; it is the enum's
        /// default value unless a constructor taking the category sets it.
        /// </summary>
        public MultiLanguageTextProcessingExceptionType ExceptionType { get; }

        public MultiLanguageTextProcessingException() : base()
        {
        }

        public MultiLanguageTextProcessingException(string message) : base(message)
        {
        }

        public MultiLanguageTextProcessingException(string message,
                                                    MultiLanguageTextProcessingExceptionType multiLanguageTextProcessingExceptionType)
                 : base(message)
        {
            ExceptionType = multiLanguageTextProcessingExceptionType;
        }

        /// <summary>
        /// Keeps the original error as InnerException while also recording the category.
        /// </summary>
        public MultiLanguageTextProcessingException(string message,
                                                    System.Exception innerException,
                                                    MultiLanguageTextProcessingExceptionType multiLanguageTextProcessingExceptionType)
                 : base(message, innerException)
        {
            ExceptionType = multiLanguageTextProcessingExceptionType;
        }

        /// <summary>
        /// Wraps an inner exception without a category, so ExceptionType stays at its default.
        /// </summary>
        public MultiLanguageTextProcessingException(string message,
                                                    System.Exception innerException)
                 : base(message, innerException)
        {
        }
    }
}
