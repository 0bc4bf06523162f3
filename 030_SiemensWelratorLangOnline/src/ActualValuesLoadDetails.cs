namespace Siemens.Welrator.Lang.Online
{
    /// <summary>
    /// The result of loading values to the actual values of a data block in the PLC: the error that stopped it, or Ok.
    /// </summary>
    public class ActualValuesLoadDetails
    {
        /// <summary>A load that succeeded.</summary>
        public ActualValuesLoadDetails()
            : this(ActualValuesLoadErrors.Ok)
        {
        }

        public ActualValuesLoadDetails(ActualValuesLoadErrors errorCode)
        {
            ErrorCode = errorCode;
        }

        public ActualValuesLoadErrors ErrorCode { get; }
    }
}
