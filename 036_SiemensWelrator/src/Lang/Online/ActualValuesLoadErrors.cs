namespace Siemens.Welrator.Lang.Online
{
    /// <summary>
    /// The values are explicit, so they stay stable when members are reordered; NoError is 0 and is
    /// the default.
    /// </summary>
    public enum ActualValuesLoadErrors
    {
        NoError = 0,
        InstanceDbHasNoSourceDeclaration = 1,
        OnlineBinaryCantProvided = 2,
        OnlineBinaryIsNull = 3,
        /// <summary>
        /// Reported when confirmation was requested but not given; see the askForConfirmation
        /// parameter of IActualValuesLoader.
        /// </summary>
        ConfirmationWasNotGiven = 4,
        WrongOnlineState = 5,
        OnlineTokenForSoftwareDownloadCantBeAquired = 6,
        RemoteDataWritingError = 7,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ControllerNotOnline = 8,
        FromUser = 9,
        MissingSourceBlock = 10,
        NoOnlineBinary = 11,
        NoStartValues = 12,
        Ok = 13,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        NoConnection = 14,
    }
}
