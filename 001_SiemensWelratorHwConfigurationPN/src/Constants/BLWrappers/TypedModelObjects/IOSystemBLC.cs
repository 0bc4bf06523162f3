namespace Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers.TypedModelObjects
{
    /// <summary>Results of the checks of the business-logic properties of an IO system.</summary>
    public static class IOSystemBLC
    {
        /// <summary>Result of checking the IO system name.</summary>
        public enum NameBLPCheck
        {
            OK,
            TooLong,
            IoSystemNameExceededMaxLength,
            DnsConvertedIoSystemNameExceededMaxLength,
            RelativeNameWeb
        }

        /// <summary>Result of checking the position number.</summary>
        public enum PositionNumberCheck
        {
            OK,
            InvalidValue,
            DuplicateValue,
            DuplicatedPositionNumber,
            PositionNumberFree = OK
        }

        /// <summary>Result of checking the WLAN setting.</summary>
        public enum WlanBLPCheck
        {
            OK,
            InvalidValue,
            OutOfBorders
        }
    }
}
