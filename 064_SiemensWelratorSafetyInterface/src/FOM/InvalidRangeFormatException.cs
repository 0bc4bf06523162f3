/*
 * Reports a range string that does not follow the lowerBound-upperBound form, and keeps the
 * rejected text in InvalidRangeFormatString.
 */
namespace Siemens.Welrator.Safety.Interface.FOM
{
    using System;

    public class InvalidRangeFormatException : FomException
    {
        private const string CorrectFormatString = "lowerBound-upperBound";

        private const string ExceptionMessageTemplateString = "Format of '{0}' is wrong. It should be '{1}'";

        public string InvalidRangeFormatString
        {
            get;
        }

        public InvalidRangeFormatException(string invalidRangeString)
            : this(invalidRangeString, null)
        {
               
        }

        /// <summary>
        /// Builds the message from the template. For example, "5..10" gives "Format of '5..10' is
        /// wrong. It should be 'lowerBound-upperBound'". The public constructor always passes a
        /// null inner exception.
        /// </summary>
        private InvalidRangeFormatException(string invalidRangeString, Exception innerException)
            : base(string.Format(ExceptionMessageTemplateString, invalidRangeString, CorrectFormatString), innerException)
        {
            this.InvalidRangeFormatString = invalidRangeString;
        }
    }
}
